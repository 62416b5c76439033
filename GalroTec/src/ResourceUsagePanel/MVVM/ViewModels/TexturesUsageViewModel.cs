/*
 * Presents the resource manager's texture statistics as a searchable list, with commands that act
 * on the selected texture or on the whole list. RefreshData fills Items and sums TotalMemoryBytes
 * from each entry's FileSize. Search builds a filtered copy in m_FoundItems, and the Items getter
 * switches to it while SearchString is non-empty. Clipboard and file export share one text format:
 * GetFormatedStringMessage writes one texture record, and GetResourceStats joins the records for
 * the currently exposed Items and adds the memory total.
 */
namespace GalroTec.ResourceUsagePanel.MVVM.ViewModels
{
  using DortaLor;
  using AlnoTix;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Text;
  using System.Windows;
  using System.Windows.Input;
  using UiLibrary;

  using DelegateCommand = global::BelraLor.Commands.DelegateCommand;

  internal class TexturesUsageViewModel : ResourceUsageBaseItemViewModel
  {
    // Private Members
    private ObservableCollection<MTextureInfo> m_Items;
    /// <summary>
    /// Filled only by Search; OnItemsChange resets it to empty whenever a new source list is
    /// assigned.
    /// </summary>
    private ObservableCollection<MTextureInfo> m_FoundItems;
    private MTextureInfo m_SelectedItem;

    // Public Members
    public ICommand SelectFirstRelatedVisualsCommand => new DelegateCommand(SelectFirstRelatedVisualsForTexture);
    public ICommand SelectRelatedVisualsCommand => new DelegateCommand(SelectRelatedVisualsInResMan);
    public ICommand ListAllRelatedVisualsCommand => new DelegateCommand(ListAllRelatedVisualsForTexture);

    public ICommand CopySelectedRowStatsToClipboardCommand => new DelegateCommand(CopySelectedRowStatsToClipboard);
    public ICommand CopyStatsToClipboardCommand => new DelegateCommand(CopyStatsToClipboard);
    public ICommand SaveAllStatsToFileCommand => new DelegateCommand(SaveAllStatsToFile);

    public ObservableCollection<MTextureInfo> Items
    {
      // Callers always see the filtered list during a search, so every method that enumerates
      // Items works on the search result.
      get => string.IsNullOrEmpty(SearchString) ? m_Items : m_FoundItems;

      set
      {
        m_Items = value;
        OnItemsChange();
        OnPropertyChanged();
      }
    }
    public override bool IsSearchAvailable => (Items?.Count ?? 0) > 0;
    public override bool IsSaveDataAvailable => (Items?.Count ?? 0) > 0;

    public MTextureInfo SelectedItem
    {
      get => m_SelectedItem;
      set
      {
        // Skips the change notification when the same instance is assigned again.
        if (m_SelectedItem == value)
          return;

        m_SelectedItem = value;
        OnPropertyChanged();
      }
    }

    public TexturesUsageViewModel() : base("Textures") { }

    // Public Methods
    public override void RefreshData(object obj)
    {
      // The Items setter resets the search, so the new snapshot is shown unfiltered.
      Items = new ObservableCollection<MTextureInfo>(ResourceManager.CollectTextureStats());

      // TotalMemoryBytes is the sum of FileSize values, not ByteSize; for example, files of 1,024
      // and 2,048 bytes give 3,072.
      TotalMemoryBytes = 0;
      foreach (var item in Items)
      {
        TotalMemoryBytes += item.FileSize;
      }
    }

    public void SelectFirstRelatedVisualsForTexture(object obj)
    {
      ResourceUsageHelper.GetRelatedVisualsForTexture(SelectedItem.Name, false);
    }

    public void SelectRelatedVisualsInResMan(object obj)
    {
      ResourceBank resourceBank = ResourceManager.Instance.ResourceBank;
      IMessageService messageService = ToolFramework.Instance.MessageService;

      // The resource manager panel is created before the panel service is looked up, so a
      // ContentBrowser can exist to be found.
      MacrosHelper.GetPlugin<ResourceManagerPlugin>().CreatePanel(this);
      PanelService panelService = MacrosHelper.GetService<PanelService>();

      ContentBrowser contentBrowser = null;
      if (panelService != null)
      {
        contentBrowser = panelService.GetPanel<ContentBrowser>();
      }
      else
      {
        messageService.PostErrorMessage("Panel Service must not be a null!");
      }

      if (contentBrowser != null)
      {
        List<TextureResource> textures = resourceBank.GetResources().Values.OfType<TextureResource>().ToList();

        foreach (var texture in textures)
        {
          // Names are compared with exact, case-sensitive equality, and only the first matching
          // texture is selected.
          if (texture.Name.Equals(SelectedItem.Name))
          {
            // The package is selected first so that the resource lookup that follows happens
            // inside that package.
            contentBrowser.SelectPackage(texture.PackageName);
            contentBrowser.SelectResource(texture.Name);
            return;
          }
        }

        // Reached only when no loaded texture resource has the selected name.
        messageService.PostWarningMessage($"Visual for {SelectedItem.Name} was not found at Resource Manager");
      }
      else
      {
        messageService.PostErrorMessage("Content Browser must not be a null!");
      }
    }

    public void ListAllRelatedVisualsForTexture(object obj)
    {
      ResourceUsageHelper.GetRelatedVisualsForTexture(SelectedItem.Name, true);
    }

    protected override void Search(string searchString)
    {
      // A fresh collection is built on every search rather than refining the previous result.
      m_FoundItems = new();
      // Repeated or trailing spaces produce empty keywords, which match every path because
      // Contains with an empty string is true.
      var keyWords = searchString.Split(' ');
      foreach (var item in m_Items)
      {
        // A texture matches only if every keyword occurs in its path, ignoring case; "wood albedo"
        // matches "Textures/Wood_Albedo.dds" but not "Textures/Wood_Normal.dds".
        if (keyWords.All(kw => item.Path.ToLower().Contains(kw.ToLower())))
        {
          m_FoundItems.Add(item);
        }
      }

      // Items now yields m_FoundItems when SearchString is non-empty, so the total covers only the
      // matches.
      TotalMemoryBytes = 0;
      foreach (var item in Items)
      {
        TotalMemoryBytes += item.FileSize;
      }

      // Both notifications are raised explicitly because the Items setter is bypassed here.
      OnPropertyChanged(nameof(Items));
      OnPropertyChanged(nameof(TotalMemoryBytes));
    }

    protected override void CopySelectedRowStatsToClipboard(object obj)
    {
      string clipboardContent = GetFormatedStringMessage(SelectedItem);

      // The clipboard is cleared before new text is placed on it.
      Clipboard.Clear();
      Clipboard.SetText(clipboardContent);
    }

    protected override void CopyStatsToClipboard(object obj)
    {
      string clipboardContent = GetResourceStats();

      Clipboard.Clear();
      Clipboard.SetText(clipboardContent);
    }

    protected string GetFormatedStringMessage(MTextureInfo statObject)
    {
      StringBuilder statInformationInText = new();

      statInformationInText.AppendLine($"Name = {statObject.Name}");
      statInformationInText.AppendLine($"Path = {statObject.Path}");
      statInformationInText.AppendLine($"ID = {statObject.Id}");
      statInformationInText.AppendLine($"Count = {statObject.RefCount:N0}");
      statInformationInText.AppendLine($"Width = {statObject.Width:N0}");
      statInformationInText.AppendLine($"Height = {statObject.Height:N0}");
      statInformationInText.AppendLine($"FileSize = {statObject.FileSize:N0}");
      statInformationInText.AppendLine($"Size = {statObject.ByteSize:N0}");
      // The separator ends every record, so records joined by GetResourceStats stay visually
      // apart.
      statInformationInText.AppendLine($"========================================");

      return statInformationInText.ToString();
    }

    protected override string GetResourceStats()
    {
      StringBuilder statInformationInText = new();

      foreach (MTextureInfo obj in Items)
      {
        statInformationInText.Append(GetFormatedStringMessage(obj));
      }

      // The total line follows the last record and uses the same TotalMemoryBytes value shown in
      // the panel.
      statInformationInText.AppendLine($"Total memory count = {TotalMemoryBytes:N0} bytes");

      return statInformationInText.ToString();
    }

    protected override void SaveAllStatsToFile(object obj)
    {
      string statInformationInText = GetResourceStats();

      SaveToFile(statInformationInText);
    }

    private void OnItemsChange()
    {
      m_FoundItems = new();
      // Clearing the search makes the Items getter return the newly assigned list.
      SearchString = string.Empty;
      OnPropertyChanged(nameof(IsSearchAvailable));
      OnPropertyChanged(nameof(IsSaveDataAvailable));
    }
  }
}
