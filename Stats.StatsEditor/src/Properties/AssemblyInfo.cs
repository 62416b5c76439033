// The editor tests reach the document manager and the settings, both internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Editor.Tests")]
