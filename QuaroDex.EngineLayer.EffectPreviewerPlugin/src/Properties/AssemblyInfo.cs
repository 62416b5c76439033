// The tests reach the previewer's document manager, its effect and its commands.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Editor.Tests")]
