// The resource usage tests reach the panel's tab view models.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Editor.Tests")]
