// LevelService (internal) builds the level tree; the tests build it the same way.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Editor.Tests")]
