using System.Windows;

// The control templates of the selector and the quick-access panel are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

// The favourites tests reach the quick-access provider.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Editor.Tests")]
