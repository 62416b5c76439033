using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Editor.Tests")]
