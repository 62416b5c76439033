using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BelraLor.Containers;
using BelraLor.IO;
using DortaLor;
using AlnoTix;
using File = BelraLor.IO.File;

namespace RootTemplateSelectorPlugin
{
    /// <summary>
    /// Manages root templates used recently or marked as favourite.
    /// The singleton pattern is used in order to access information about last used root templates in case the tool's user interface is not opened.
    /// </summary>
    internal class QuickAccessPanelRootTemplatesProvider
    {
        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static QuickAccessPanelRootTemplatesProvider instance;

        /// <summary>
        /// The maximal number of entries in <see cref="LastUsedRootTemplated"/> and <see cref="FavouriteRootTemplates"/>.
        /// </summary>
        private const int limitedListMemory = 12;

        /// <summary>
        /// Name of the xml config root node.
        /// </summary>
        private const string rootTag = "Root";

        /// <summary>
        /// Name of the tag with last used root templates.
        /// </summary>
        private const string lastUsedTag = "LastUsed";

        /// <summary>
        /// Name of the tag with favourite root templates.
        /// </summary>
        private const string favouriteTag = "Favourite";

        /// <summary>
        /// Name of the root template tag.
        /// </summary>
        private const string rootTemplateTag = "RootTemplate";

        /// <summary>
        /// Name of the ID attribute.
        /// </summary>
        private const string idTag = "Id";

        /// <summary>
        /// Private constructor to have a singleton pattern.
        /// </summary>
        private QuickAccessPanelRootTemplatesProvider() { }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static QuickAccessPanelRootTemplatesProvider Instance => instance ?? (instance = new QuickAccessPanelRootTemplatesProvider());

        /// <summary>
        /// Root templates used recently.
        /// </summary>
        public LimitedList<Entity> LastUsedRootTemplated { get; } = new LimitedList<Entity>(limitedListMemory);

        /// <summary>
        /// Root templates marked as favourite.
        /// </summary>
        public LimitedList<Entity> FavouriteRootTemplates { get; } = new LimitedList<Entity>(limitedListMemory);

        /// <summary>
        /// Path of the xml config.
        /// </summary>
        private string ConfigFile { get; set; }

        /// <summary>
        /// Is called when <see cref="LastUsedRootTemplated"/> or <see cref="FavouriteRootTemplates"/> updated.
        /// </summary>
        public event EventHandler RootTemplatesUpdated;

        /// <summary>
        /// Registers usage of the root template.
        /// </summary>
        /// <param name="entity">Used root template.</param>
        public void RegisterUsage(Entity entity)
        {
            // The update event fires on every call, whether or not the list changed; LimitedList
            // decides what happens with duplicates and with the entry beyond the 12-item limit.
            LastUsedRootTemplated.Add(entity);
            RootTemplatesUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Marks the root template as favourite.
        /// </summary>
        /// <param name="entity">Root template to favour.</param>
        public void MakeFavourite(Entity entity)
        {
            FavouriteRootTemplates.Add(entity);
            RootTemplatesUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes the root template from the favourite list.
        /// </summary>
        /// <param name="entity">Root template to remove form the favourite list.</param>
        public void RemoveFromFavourite(Entity entity)
        {
            // Listeners are only notified when the entity was actually in the favourite list.
            if (FavouriteRootTemplates.Remove(entity))
            {
                RootTemplatesUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Saves information about last used and favourite root templates in an xml config.
        /// </summary>
        public void Save()
        {
            try
            {
                // FileMode.Create truncates any existing config as soon as it is opened, before
                // the new XML is built and written.
                using (System.IO.FileStream fileStream = BelraLor.IO.File.Open(ConfigFile, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    // Converting IDs of root templates to an xml elements.
                    var lastUsedElements = LastUsedRootTemplated.ToList().Select(item => new XElement(rootTemplateTag, new XAttribute(idTag, item.GUID))).ToArray();
                    // Only GUIDs are persisted, never the entities themselves, so Load must look
                    // them up again in the template manager.
                    var favouriteElements = FavouriteRootTemplates.ToList().Select(item => new XElement(rootTemplateTag, new XAttribute(idTag, item.GUID))).ToArray();

                    // The resulting layout is Root > LastUsed and Favourite > RootTemplate
                    // elements, each with an Id attribute holding the GUID. Load expects exactly
                    // this layout.
                    XElement root = new XElement(rootTag,
                        new XElement(lastUsedTag, lastUsedElements),
                        new XElement(favouriteTag, favouriteElements)
                    );

                    // Saving the xml config.
                    root.Save(fileStream);
                }
            }
            catch (Exception exception)
            {
                // Failures are reported, not rethrown, and the lists are left as they were. If
                // MessageService is null, the failure goes unreported.
                AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage($"[RootTemplateSelector] Can not save information about recent and favorite resources. Detailed error message: {exception.Message}.\nStack trace:\n{exception.StackTrace}");
            }
        }

        /// <summary>
        /// Loads information about last used and favourite root templates from an xml config.
        /// </summary>
        public void Load()
        {
            try
            {
                // A missing config is not an error: the lists keep whatever they already held.
                if (BelraLor.IO.File.Exists(ConfigFile))
                {
                    using (System.IO.FileStream fileStream = BelraLor.IO.File.Open(ConfigFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        // Loading the xml config.
                        var root = XDocument.Load(fileStream).Element(rootTag);
                        // Load appends to the current lists rather than replacing them, so call
                        // Clear first if a fresh state is wanted.
                        if (root != null)
                        {
                            // Converting xml elements to the IDs of root templates.
                            var lastUsed = root.Element(lastUsedTag);
                            if (lastUsed != null)
                            {
                                lastUsed.Elements(rootTemplateTag).Reverse().ToList().ForEach(element =>
                                {
                                    // Entries with a missing or malformed Id, or a GUID no longer
                                    // known to the template manager, are silently skipped. Valid
                                    // entries are added last to first, since each Add puts its
                                    // entry in front, so the saved order comes back.
                                    if (Guid.TryParse(element?.Attribute(idTag)?.Value.ToString(), out Guid id) && FrameworkPlugin.TemplateManager.Objects.ContainsKey(id))
                                    {
                                        LastUsedRootTemplated.Add(FrameworkPlugin.TemplateManager.Objects[id]);
                                    }
                                });
                            }

                            var favourite = root.Element(favouriteTag);
                            if (favourite != null)
                            {
                                favourite.Elements(rootTemplateTag).Reverse().ToList().ForEach(element =>
                                {
                                    // Same rules as for the last-used entries.
                                    if (Guid.TryParse(element?.Attribute(idTag)?.Value.ToString(), out Guid id) && FrameworkPlugin.TemplateManager.Objects.ContainsKey(id))
                                    {
                                        FavouriteRootTemplates.Add(FrameworkPlugin.TemplateManager.Objects[id]);
                                    }
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure discards everything, including entries added before the failure and
                // any held before Load was called.
                AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage($"[ResourceSelector] Can not load information about recent and favorite resources. Detailed error message: {exception.Message}.\nStack trace:\n{exception.StackTrace}");
                LastUsedRootTemplated.Clear();
                FavouriteRootTemplates.Clear();
            }
        }

        /// <summary>
        /// Sets path of the xml config.
        /// </summary>
        /// <param name="path">Path of the xml config.</param>
        public void SetConfigPath(string path)
        {
            // The path is only stored here. It must be set before Save or Load, which are the only
            // places that open it.
            ConfigFile = path;
        }

        /// <summary>
        /// Clears all lists.
        /// </summary>
        public void Clear()
        {
            // Unlike the add and remove methods, this does not raise RootTemplatesUpdated.
            LastUsedRootTemplated.Clear();
            FavouriteRootTemplates.Clear();
        }
    }
}
