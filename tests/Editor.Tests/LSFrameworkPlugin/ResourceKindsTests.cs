/*
 * Builds its own service manager with panel, toolbar, preview and plugin services, creates and
 * loads a module, starts the template, resource and script plugins, and imports one resource of
 * each kind into a package under a fresh temporary data path. Each test then drives the Resources
 * dialog opened through the toolbar button, the content browser's list and the shared preview
 * panel, using reflection to reach private fields and handlers. Dispose closes the dialogs the
 * tests open, removes the plugins, stops the preview, puts back the ToolFramework state captured
 * by the field initializers, deletes the folder and reloads the bank. The xUnit collection keeps
 * these tests from running in parallel with others that use the same singletons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using AlnoTix;
using WeifenLuo.WinFormsUI.Docking;
using DortaLor;
using EoCPlugin;
using GalroTec.ResourceUsagePanel.MVVM.ViewModels;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// A package holding one resource of each kind, imported through the resource manager: the
    /// toolbar's Resources dialog shows the registered content browser, where each kind opens in
    /// its editor, a sound plays and stops, the chosen resource shows in the docked preview, and
    /// resource usage finds a material.
    /// </summary>
    [Collection("AlnoTix framework")]
    public unsafe partial class ResourceKindsTests : IDisposable
    {
        /// <summary>
        /// One folder per test instance: the "N" format gives 32 hex digits with no hyphens, so no
        /// two runs share files, and Dispose deletes it.
        /// </summary>
        private readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "kinds-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A fresh package name, so packages already in the shared resource bank never clash with
        /// this one; the same name also names the package folder and its .lsb file.
        /// </summary>
        private readonly string m_Package = "Kinds" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Field initializers run before the constructor body, so these four fields hold the
        /// ToolFramework state from before this test replaces the service manager; Dispose puts
        /// each one back.
        /// </summary>
        private readonly ServiceManager m_OldServices = ToolFramework.Instance.ServiceManagerInstance;
        private readonly DockPanel m_OldDockPanel = ToolFramework.Instance.MainDockPanel;
        private readonly Form m_OldRenderForm = ToolFramework.Instance.RenderForm;
        private readonly ViewportPanel m_OldViewport = ToolFramework.Instance.Viewport;
        /// <summary>
        /// Hosts the main dock panel that the constructor creates; it is shown only after every
        /// import is done.
        /// </summary>
        private readonly Form m_Window = new Form();
        private readonly PluginService m_Plugins = new PluginService();
        private readonly ToolBarService m_ToolBar = new ToolBarService();
        private readonly RootTemplatePlugin m_Templates = new RootTemplatePlugin();
        private readonly ResourceManagerPlugin m_Resources = new ResourceManagerPlugin();
        /// <summary>
        /// Assigned in the constructor rather than here, so the script plugin is created only after
        /// the template and resource plugins have started.
        /// </summary>
        private readonly ScriptPlugin m_Scripts;
        private readonly string m_Script;

        /// <summary>
        /// The order of steps follows the start: services first, then the module, then the plugins,
        /// then the files and imports. The plugins' Start calls rely on the services and the loaded
        /// module already being in place.
        /// </summary>
        public ResourceKindsTests()
        {
            // The services and plug-ins the resource jobs go through, in the start's order.
            ServiceManager services = new ServiceManager();
            // Becomes the instance before any service is added, so every later GetService call,
            // including those in Browser and Dispose, reaches this manager.
            ToolFramework.Instance.ServiceManagerInstance = services;
            services.AddService(ToolFramework.Instance.MessageService);
            services.AddService(m_Plugins);
            services.AddService(new PanelService());
            // The toolbar is initialized before it is registered, and the dock panel lives inside
            // m_Window.
            m_Window.Controls.Add(Glasses.GlassesStart.CreateMainDockPanel());
            m_ToolBar.Initialize();
            services.AddService(m_ToolBar);
            services.AddService(new SideBarService());
            services.AddService(new TickService());
            services.AddService(new FileEventService());
            services.AddService(Glasses.GlassesStart.CreatePreviewService());
            // A game object is created only when none is set yet; the new instance is not kept in
            // a field.
            if (ToolFramework.Instance.Game == null)
                new EoCPluginClass();

            Directory.CreateDirectory(m_DataPath);
            // Set with a trailing separator, for example "/tmp/kinds-<guid>/".
            ToolFramework.Instance.GameDataPath = m_DataPath + Path.DirectorySeparatorChar;
            m_Plugins.AddPlugin(new FrameworkPlugin());
            string guid = Guid.NewGuid().ToString();
            // The module gets a fresh GUID and is loaded by that same GUID; a failed load fails
            // the test during construction.
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, "Main", "Adventure", guid);
            Assert.True(ls.Globals.LoadModule(FrameworkPlugin.ModManager, guid));

            // Each plugin is added to the plugin service before it starts, and each Start result
            // is asserted.
            m_Plugins.AddPlugin(m_Templates);
            Assert.True(m_Templates.Start());
            m_Plugins.AddPlugin(m_Resources);
            Assert.True(m_Resources.Start());
            m_Scripts = new ScriptPlugin();
            m_Plugins.AddPlugin(m_Scripts);
            Assert.True(m_Scripts.Start());

            // The package folder lives under Public/Main/Content/Assets and is named "[PAK]_" plus
            // the package name. It holds an empty .lsb file with the package's name.
            string folder = Path.Combine(m_DataPath, "Public", "Main", "Content", "Assets", "[PAK]_" + m_Package);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, m_Package + ".lsb"), new byte[0]);
            // The only source file written here. Its two lines are enough for the script dialog
            // that opens "Guard", and the test checks the editor's panels by this path.
            m_Script = Path.Combine(m_DataPath, "Guard.charScript");
            File.WriteAllText(m_Script, "INIT\nEVENTS\n");

            // Imported as the import wizard does, one of each kind.
            ResourceManager manager = ResourceManager.Instance;
            // The manager is initialized and flagged as updated before any import.
            manager.Init();
            manager.FlagResourcesUpdated();
            // These calls name files that are not written here, apart from the script. One test
            // writes Rock.gr2 itself before it edits the visual.
            manager.AddVisual(Path.Combine(m_DataPath, "Rock.gr2"), m_Package, "Rock", false);
            manager.AddMaterial(Path.Combine(m_DataPath, "Rock.lsm"), m_Package, "RockMaterial", false);
            manager.AddTexture(Path.Combine(m_DataPath, "Rock.dds"), m_Package, "RockTexture", new ImportResourceExtraData(), false);
            manager.AddAnimation(Path.Combine(m_DataPath, "Walk.gr2"), m_Package, "Walk", false);
            manager.AddPhysics(Path.Combine(m_DataPath, "Rock.bullet"), m_Package, "RockPhysics", new ImportResourceExtraData(), false);
            manager.AddScript(m_Script, m_Package, "Guard", false);
            // The sound and the effect take no name argument; the browser lists them as "Footstep"
            // and "Glow", after their file names.
            manager.AddSound(Path.Combine(m_DataPath, "Footstep.wem"), m_Package, false);
            manager.AddEffect(Path.Combine(m_DataPath, "Glow.lsfx"), m_Package, false);
            m_Window.Show();
        }

        /// <summary>
        /// Teardown runs in roughly the reverse order of setup. The browser must be disposed while
        /// this test's service manager is still the instance, because Browser looks the panel up
        /// through it.
        /// </summary>
        public void Dispose()
        {
            // ToList takes a snapshot first, because closing a form changes Application.OpenForms
            // while it is being enumerated.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form is ResourceDialog || form is SoundControl || form is EditVisualResourceDialog || form is MaterialResourceEditorPanel || form is ScriptDialog)
                    form.Close();
            }
            // The plugins are removed in the order they were added.
            m_Plugins.RemovePlugin(m_Templates);
            m_Plugins.RemovePlugin(m_Resources);
            m_Plugins.RemovePlugin(m_Scripts);
            SelectionManager.Instance.DeselectAll(null, false);
            // The preview service is fetched through this test's manager, before the old one is
            // restored.
            ToolFramework.Instance.ServiceManagerInstance.GetService<PreviewService>().Stop();
            Browser.Dispose();
            m_Window.Dispose();
            ToolFramework.Instance.ServiceManagerInstance = m_OldServices;
            ToolFramework.Instance.MainDockPanel = m_OldDockPanel;
            ToolFramework.Instance.RenderForm = m_OldRenderForm;
            ToolFramework.Instance.Viewport = m_OldViewport;
            // A folder that is still locked is left in place rather than failing teardown.
            try { Directory.Delete(m_DataPath, true); } catch (IOException) { }
            // The bank is reloaded after the folder is deleted, so the tests that follow see the
            // bank as it is read again.
            ResourceManager.Instance.ResourceBank.Load();
        }

        /// <summary>
        /// Read fresh on every use through the current service manager's panel named
        /// "ContentBrowserPanel"; the dialog's Browser is expected to be this same instance.
        /// </summary>
        private static ContentBrowser Browser
        {
            get { return (ContentBrowser)ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel("ContentBrowserPanel"); }
        }

        /// <summary>
        /// The resource list is the only ListView in the second panel of the browser's only
        /// SplitContainer. Single throws if the layout holds anything else.
        /// </summary>
        private static ListView List(ContentBrowser browser)
        {
            return browser.Controls.OfType<SplitContainer>().Single().Panel2.Controls.OfType<ListView>().Single();
        }

        /// <summary>
        /// The toolbar's Resources button.
        /// </summary>
        private ResourceDialog OpenResourcesDialog()
        {
            // The toolbar's strips are private, so the "Tools" strip is found by reflection. Its
            // button is matched by tooltip text. Exactly one ResourceDialog must be open
            // afterwards.
            Dictionary<string, ToolStrip> bars = (Dictionary<string, ToolStrip>)typeof(ToolBarService).GetField("m_ToolStrips", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_ToolBar);
            bars["Tools"].Items.Cast<ToolStripItem>().Single(item => item.ToolTipText == "Create and view resources").PerformClick();
            return Application.OpenForms.OfType<ResourceDialog>().Single();
        }

        /// <summary>
        /// Double-clicks the resource of that name in the shown package.
        /// </summary>
        private void Open(ContentBrowser browser, string name)
        {
            // Any earlier selection is cleared first, so the private double-click handler acts on
            // exactly one item. A missing name, or two items with the same name, throws.
            ListView list = List(browser);
            list.SelectedItems.Clear();
            list.Items.Cast<ListViewItem>().Single(item => item.Text == name).Selected = true;
            // The handler is private, so it is invoked by reflection with the list as sender.
            typeof(ContentBrowser).GetMethod("OnResourceDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(browser, new object[] { list, EventArgs.Empty });
            // Runs pending window messages, so any form the double-click opened is shown before
            // the caller looks in OpenForms.
            Application.DoEvents();
        }

        /// <summary>
        /// Mono's reflection misreads pointer fields, so the field is read by a small method of its
        /// own.
        /// </summary>
        private static IntPtr PointerField(object owner, string name)
        {
            // Finds the private instance field on the owner's runtime type, so the read works for
            // derived types as well.
            FieldInfo field = owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            // A static method attached to the owner's type, with skipVisibility set to true, so
            // its IL may read the private field. The method takes the owner as object and returns
            // the field as IntPtr.
            DynamicMethod read = new DynamicMethod("Read", typeof(IntPtr), new[] { typeof(object) }, owner.GetType(), true);
            ILGenerator il = read.GetILGenerator();
            // The IL loads the argument, casts it to the owner's type, loads the field and returns
            // it.
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Castclass, owner.GetType());
            il.Emit(OpCodes.Ldfld, field);
            il.Emit(OpCodes.Ret);
            // Invoked with a null target because the dynamic method is static.
            return (IntPtr)read.Invoke(null, new[] { owner });
        }

        [Fact]
        public void EachKindOpensInItsEditorFromTheResourcesDialog()
        {
            ResourceDialog dialog = OpenResourcesDialog();
            ContentBrowser browser = Browser;
            Assert.Same(browser, dialog.Browser);
            Assert.True(browser.Visible);

            browser.SelectPackage(m_Package);
            // One entry per import, eight in all. Each is the kind column (subitem 1) followed by
            // the name, sorted so the list's own order does not matter.
            Assert.Equal(
                new[] { "AnimationResource Walk", "EffectResource Glow", "MaterialResource RockMaterial", "PhysicsResource RockPhysics", "ScriptResource Guard", "SoundResource Footstep", "TextureResource RockTexture", "VisualResource Rock" },
                List(browser).Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text + " " + item.Text).OrderBy(s => s).ToArray());

            // An effect, a visual too, is left to its previewer.
            Open(browser, "Glow");
            // Opening the effect shows no visual editor, while opening the visual shows one that
            // is visible.
            Assert.Empty(Application.OpenForms.OfType<EditVisualResourceDialog>());
            Open(browser, "Rock");
            Assert.Contains(Application.OpenForms.OfType<EditVisualResourceDialog>(), form => form.Visible);
            // The material editor closes once the material is named; the name stays with the
            // resource when the bank reloads.
            Open(browser, "RockMaterial");
            MaterialResourceEditorPanel material = Application.OpenForms.OfType<MaterialResourceEditorPanel>().Single();
            // The material is renamed in the editor's text box, and OK is clicked.
            material.Controls.Find("materialNameTextBox", true).Single().Text = "Stone";
            ((Button)material.Controls.Find("okButton", true).Single()).PerformClick();
            // Asserting IsDisposed proves OK closed the editor.
            Assert.True(material.IsDisposed);
            // Flagging the resources as updated reloads the bank, so the reopened editor must read
            // "Stone" from the stored resource.
            ResourceManager.Instance.FlagResourcesUpdated();
            Open(browser, "RockMaterial");
            material = Application.OpenForms.OfType<MaterialResourceEditorPanel>().Single();
            Assert.Equal("Stone", material.Controls.Find("materialNameTextBox", true).Single().Text);
            Open(browser, "Guard");
            // The script editor keys its panels by the script's full path, so opening "Guard"
            // leaves exactly m_Script there.
            Assert.Equal(new[] { m_Script }, MScriptManager.ScriptEditor.GetScriptPanels().Keys.ToArray());

            // A chosen animation or texture is the editor's selection, which the visual's and the
            // material's editors assign from.
            Open(browser, "Walk");
            // An animation becomes the editor's selection, while a texture becomes the resource
            // manager's selected resource.
            Assert.IsType<AnimationResource>(SelectionManager.Instance.CurrentSelection.Single());
            Open(browser, "RockTexture");
            Assert.IsType<TextureResource>(ResourceManager.Instance.SelectedResources.Single());

            // Closing the dialog leaves the registered browser to the next one.
            dialog.Close();
            Application.DoEvents();
            // The browser outlives the closed dialog; the second dialog gets the same browser,
            // with the package still active.
            Assert.False(browser.IsDisposed);
            ResourceDialog reopened = OpenResourcesDialog();
            Assert.NotSame(dialog, reopened);
            Assert.Same(browser, reopened.Browser);
            Assert.Equal(m_Package, browser.FirstActivePackage);
        }

        [Fact]
        public void SoundPlaysAndStops()
        {
            OpenResourcesDialog();
            ContentBrowser browser = Browser;
            browser.SelectPackage(m_Package);
            Open(browser, "Footstep");

            // The sound control's events box shows the sound's name.
            SoundControl control = Application.OpenForms.OfType<SoundControl>().Single();
            Assert.Equal("Footstep", control.Controls.Find("txt_SoundEvents", true).Single().Text);
            ((Button)control.Controls.Find("btn_Play", true).Single()).PerformClick();
            // The native sound object is read through PointerField. Playing sets mPlaying and
            // loads the event.
            ls.SoundObject* sound = (ls.SoundObject*)PointerField(control, "m_SoundObject");
            Assert.True(sound->mPlaying);
            Assert.True(sound->mEvent->mLoaded);

            ((Button)control.Controls.Find("btn_Stop", true).Single()).PerformClick();
            // Stop clears mPlaying, and the same pointer is read again afterwards.
            Assert.False(sound->mPlaying);

            // A sound no longer chosen lets go of its event, which is not preloaded.
            Open(browser, "Rock");
            // Opening a different resource unloads the sound's event.
            Assert.False(sound->mEvent->mLoaded);
        }

        /// <summary>
        /// Chooses the resource of that name in the shown package, alone or beside those chosen, as
        /// a click or a control-click in the list does.
        /// </summary>
        private static void Choose(ContentBrowser browser, string name, bool alone = true)
        {
            // A plain click clears the selection first; a control-click keeps what is chosen and
            // adds this item.
            ListView list = List(browser);
            if (alone)
                list.SelectedItems.Clear();
            list.Items.Cast<ListViewItem>().Single(item => item.Text == name).Selected = true;
            // Runs pending messages, so the selection change reaches the preview before the caller
            // checks it.
            Application.DoEvents();
        }

        private static EPreviewType Shown(PreviewPanelBasic preview)
        {
            // The preview's current type is a private field, read by ordinary reflection because
            // it is not a pointer.
            return (EPreviewType)typeof(PreviewPanelBasic).GetField("m_PreviewType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preview);
        }

        [Fact]
        public void TheDockButtonsDockTheOnePreviewPanel()
        {
            PreviewPanelBasic preview = ToolFramework.Instance.ServiceManagerInstance.GetService<PreviewService>().PreviewPanel;
            // The preview panel exists before any dialog and starts out hidden.
            Assert.False(preview.Visible);
            ResourceDialog dialog = OpenResourcesDialog();
            // The dialog's "Dock preview" button docks the one preview panel on the right of the
            // main dock panel.
            dialog.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(item => item.Text == "Dock preview").PerformClick();
            Assert.Same(ToolFramework.Instance.MainDockPanel, preview.DockPanel);
            Assert.Equal(DockState.DockRight, preview.DockHandler.DockState);
            Assert.True(preview.Visible);

            // Closed by its pane's close button, it hides; the root template panel's button docks
            // it again, with the side bar (whose form SideBarService.Start makes; the service's
            // other panel hosts WPF, which Mono can't load).
            preview.DockHandler.Pane.CloseActiveContent();
            Assert.False(preview.Visible);
            SideBarForm sideBar = new SideBarForm();
            // The service's private side bar form is set by reflection, so the root template
            // panel's handler has a side bar to show.
            typeof(SideBarService).GetField("m_SideBarForm", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ToolFramework.Instance.ServiceManagerInstance.GetService<SideBarService>(), sideBar);
            RootTemplatePanel templates = (RootTemplatePanel)ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel("RootTemplatePanel");
            templates.btn_DockPreviewClicked(null, EventArgs.Empty);
            Assert.False(preview.IsDisposed);
            Assert.Same(ToolFramework.Instance.MainDockPanel, preview.DockPanel);
            Assert.True(preview.Visible);
            Assert.True(sideBar.Visible);
            // The test disposes the side bar it made, since Dispose does not.
            sideBar.Dispose();
        }

        [Fact]
        public void TheDockedPreviewShowsTheOneChosenResource()
        {
            ResourceDialog dialog = OpenResourcesDialog();
            dialog.Browser.SelectPackage(m_Package);
            PreviewPanelBasic preview = ToolFramework.Instance.ServiceManagerInstance.GetService<PreviewService>().PreviewPanel;
            // Docks the preview directly, without the toolbar button.
            dialog.DockPreviewWindow();

            Choose(dialog.Browser, "RockMaterial");
            Assert.Equal(EPreviewType.ePreviewType_MaterialResource, Shown(preview));
            Choose(dialog.Browser, "RockPhysics");
            Assert.Equal(EPreviewType.ePreviewType_PhysicsResource, Shown(preview));
            Choose(dialog.Browser, "Rock");
            Assert.Equal(EPreviewType.ePreviewType_VisualResource, Shown(preview));
            // Showing a visual gives the preview a non-null active visual.
            Assert.NotEqual(IntPtr.Zero, PointerField(preview, "m_ActiveVisuals"));

            // An animation is loaded for the preview to play.
            Resource walk = ResourceManager.Instance.ResourceBank.GetPackage(m_Package).GetResources().Single(resource => resource.Name == "Walk");
            // The flag is read before and after choosing "Walk", which shows the choice itself
            // loads the animation.
            ls.DeferredLoadableResource* loadable = (ls.DeferredLoadableResource*)((byte*)PointerField(walk, "m_Resource") - 4);
            Assert.False(loadable->mLoaded);
            Choose(dialog.Browser, "Walk");
            Assert.True(loadable->mLoaded);

            // A second resource chosen beside the texture changes nothing; deselecting clears it.
            Choose(dialog.Browser, "RockTexture");
            Assert.Equal(EPreviewType.ePreviewType_TextureResource, Shown(preview));
            IntPtr texture = PointerField(preview, "m_TextureVisual");
            Assert.NotEqual(IntPtr.Zero, texture);
            // With a second resource chosen, the selection holds 2 items. The preview keeps the
            // texture visual it already had and makes no material visual.
            Choose(dialog.Browser, "RockMaterial", false);
            Assert.Equal(2, SelectionManager.Instance.CurrentSelection.Count);
            Assert.Equal(texture, PointerField(preview, "m_TextureVisual"));
            Assert.Equal(IntPtr.Zero, PointerField(preview, "m_MaterialVisual"));
            SelectionManager.Instance.DeselectAll(null, true);
            // Deselecting everything clears the preview's texture visual.
            Assert.Equal(IntPtr.Zero, PointerField(preview, "m_TextureVisual"));
        }

        [Fact]
        public void MaterialUsageSelectsTheMaterialInTheResourcesDialog()
        {
            Resource material = ResourceManager.Instance.ResourceBank.GetPackage(m_Package).GetResources().Single(resource => resource.Name == "RockMaterial");
            MaterialsUsageViewModel materials = new MaterialsUsageViewModel();
            // The usage data is refreshed before its items are read, and the item is matched by
            // the material GUID's string form.
            materials.RefreshData(null);
            materials.SelectedItem = materials.Items.Single(item => item.Id == material.GUID.ToString());

            // Expected to open a visible ResourceDialog with this package active and exactly this
            // material selected.
            materials.SelectRelatedVisualsInResMan(null);

            ResourceDialog dialog = Application.OpenForms.OfType<ResourceDialog>().Single();
            Assert.True(dialog.Visible);
            Assert.Equal(m_Package, dialog.Browser.FirstActivePackage);
            Assert.Equal(new[] { material.GUID }, dialog.Browser.SelectedObjects.Cast<Resource>().Select(resource => resource.GUID).ToArray());
        }

        [Fact]
        public void TheMaterialEditorsOk_KeepsATextureThatTheBankDoesNotHold()
        {
            MaterialResource rock = (MaterialResource)Imported("RockMaterial");
            // A fresh GUID that no resource in the bank has.
            string elsewhere = Guid.NewGuid().ToString();
            rock.Texture2DParameters.Add(new MaterialTexture2DParameter("Diffuse", "", elsewhere));
            ResourceDialog dialog = OpenResourcesDialog();
            dialog.Browser.SelectPackage(m_Package);
            Open(dialog.Browser, "RockMaterial");
            MaterialResourceEditorPanel material = Application.OpenForms.OfType<MaterialResourceEditorPanel>().Single();
            material.Controls.Find("materialNameTextBox", true).Single().Text = "Stone";
            ((Button)material.Controls.Find("okButton", true).Single()).PerformClick();

            // OK leaves the parameter's texture UUID as it was, even though the bank holds no such
            // texture.
            Assert.Equal(elsewhere, rock.Texture2DParameters.Single().TextureResourceUUID);
        }

        [Fact]
        public void TheMaterialEditorsOk_AppliesAFractionalVectorUnderACommaDecimalCulture()
        {
            MaterialResource rock = (MaterialResource)Imported("RockMaterial");
            // The X component, 0.5, has a fraction, so it is written with the culture's decimal
            // separator.
            MaterialVectorParameter tint = new MaterialVectorParameter("Tint", "", new Vector4(0.5f, 1f, 0f, 1f));
            rock.VectorParameters.Add(tint);
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // In de-DE the decimal separator is a comma, so 0.5 appears as "0,5". The culture is
            // put back in the finally block even if a step throws.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                ResourceDialog dialog = OpenResourcesDialog();
                dialog.Browser.SelectPackage(m_Package);
                Open(dialog.Browser, "RockMaterial");
                MaterialResourceEditorPanel material = Application.OpenForms.OfType<MaterialResourceEditorPanel>().Single();
                material.Controls.Find("materialNameTextBox", true).Single().Text = "Stone";
                ((DataGridView)material.Controls.Find("dgvVectorParameters", true).Single()).Rows[0].Cells["vecOverrideCol"].Value = true;
                ((Button)material.Controls.Find("okButton", true).Single()).PerformClick();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            Assert.True(tint.Enabled);
        }

        private Resource Imported(string name)
        {
            return ResourceManager.Instance.ResourceBank.GetPackage(m_Package).GetResources().Single(resource => resource.Name == name);
        }

        /// <summary>
        /// The per-LOD editors are a private list, read by reflection.
        /// </summary>
        private static List<LODEditor> LodEditors(EditVisualResourceDialog editor)
        {
            return (List<LODEditor>)typeof(EditVisualResourceDialog).GetField("m_LODEditors", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
        }

        [Fact]
        public void TheImportedResourcesAndTheirEdits_ComeBackInANewProcess()
        {
            // The visual's editor writes only into a visual whose model file is there.
            File.WriteAllBytes(Path.Combine(m_DataPath, "Rock.gr2"), new byte[0]);
            Guid rock = Imported("Rock").GUID;
            ((VisualResource)Imported("Rock")).LODDistances = new List<float> { 10f, 20f };
            ResourceDialog dialog = OpenResourcesDialog();
            dialog.Browser.SelectPackage(m_Package);
            string[] listed = List(dialog.Browser).Items.Cast<ListViewItem>().Select(item => item.Text).OrderBy(s => s).ToArray();
            Open(dialog.Browser, "Rock");
            using (EditVisualResourceDialog editor = Application.OpenForms.OfType<EditVisualResourceDialog>().Single())
            {
                LODEditor second = LodEditors(editor)[1];
                second.SetLODDistance(35f);
                // The private Validating handler is called with a fresh CancelEventArgs before the
                // private Apply handler, as the control's own events would do. The using block
                // disposes the editor afterwards.
                typeof(EditVisualResourceDialog).GetMethod("numericUpDownLODDistance_Validating", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(editor, new object[] { second.GetNumericUpDownLODDistance(), new System.ComponentModel.CancelEventArgs() });
                typeof(EditVisualResourceDialog).GetMethod("btnApply_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { editor, EventArgs.Empty });
            }
            Open(dialog.Browser, "RockMaterial");
            MaterialResourceEditorPanel material = Application.OpenForms.OfType<MaterialResourceEditorPanel>().Single();
            material.Controls.Find("materialNameTextBox", true).Single().Text = "Stone";
            ((Button)material.Controls.Find("okButton", true).Single()).PerformClick();
            dialog.Close();

            // A new process: the engine keeps no resource, and the module's load reads the banks.
            SelectionManager.Instance.DeselectAll(null, false);
            ResourceManager.Instance.SelectedResources = null;
            ((System.Collections.IList)typeof(ls.Globals).GetField("s_Resources", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            m_Resources.OnModuleLoaded(null, EventArgs.Empty);

            dialog = OpenResourcesDialog();
            dialog.Browser.SelectPackage(m_Package);
            // The sorted names listed before the reload must equal those listed after it.
            Assert.Equal(listed, List(dialog.Browser).Items.Cast<ListViewItem>().Select(item => item.Text).OrderBy(s => s).ToArray());
            Assert.Equal(rock, Imported("Rock").GUID);
            Open(dialog.Browser, "Rock");
            EditVisualResourceDialog reopened = Application.OpenForms.OfType<EditVisualResourceDialog>().Single();
            // The first distance is kept, and the second is the 35 applied in the editor.
            Assert.Equal(new[] { 10f, 35f }, LodEditors(reopened).Select(lod => lod.GetLODDistance()));
            Open(dialog.Browser, "RockMaterial");
            Assert.Equal("Stone", Application.OpenForms.OfType<MaterialResourceEditorPanel>().Single().Controls.Find("materialNameTextBox", true).Single().Text);
        }

        [Fact]
        public void TheDockedPreviewListsTheVisualsLods_AndAPickShowsThatLod()
        {
            ((VisualResource)Imported("Rock")).LODDistances = new List<float> { 10f, 20f, 40f };
            ResourceDialog dialog = OpenResourcesDialog();
            dialog.Browser.SelectPackage(m_Package);
            PreviewPanelBasic preview = ToolFramework.Instance.ServiceManagerInstance.GetService<PreviewService>().PreviewPanel;
            dialog.DockPreviewWindow();
            Choose(dialog.Browser, "Rock");

            ToolStripComboBox lods = preview.ToolStrip.Items.OfType<ToolStripComboBox>().Single();
            Assert.Equal(new[] { "LOD 0 (10)", "LOD 1 (20)", "LOD 2 (40)" }, lods.Items.Cast<string>());
            lods.SelectedIndex = 2;
            Assert.Equal(2, ((ls.Visual*)PointerField(preview, "m_ActiveVisuals"))->mForcedLOD);

            // The pick stays with the next visual shown, within its LODs,
            ((VisualResource)Imported("Rock")).LODDistances = new List<float> { 10f, 20f };
            // Choosing another resource and then Rock shows the visual again, and the combo is
            // rebuilt from the new list.
            Choose(dialog.Browser, "RockMaterial");
            Choose(dialog.Browser, "Rock");
            Assert.Equal(new[] { "LOD 0 (10)", "LOD 1 (20)" }, lods.Items.Cast<string>());
            // With two LODs, the kept pick of 2 is held to the highest index, 1, and the combo
            // lists two entries.
            Assert.Equal(1, ((ls.Visual*)PointerField(preview, "m_ActiveVisuals"))->mForcedLOD);
            // and comes back with a visual that has it again.
            ((VisualResource)Imported("Rock")).LODDistances = new List<float> { 10f, 20f, 40f };
            Choose(dialog.Browser, "RockMaterial");
            Choose(dialog.Browser, "Rock");
            // Once the visual has three LODs again, the kept pick of 2 applies again.
            Assert.Equal(2, ((ls.Visual*)PointerField(preview, "m_ActiveVisuals"))->mForcedLOD);
        }

        [Fact]
        public void RotateTurnsTheShownVisualOverTicks_AndTheArrowsWhileHeld()
        {
            PreviewService service = ToolFramework.Instance.ServiceManagerInstance.GetService<PreviewService>();
            // As the start's StartServices starts it.
            Assert.True(service.Start());
            PreviewPanelBasic preview = service.PreviewPanel;
            ResourceDialog dialog = OpenResourcesDialog();
            dialog.Browser.SelectPackage(m_Package);
            dialog.DockPreviewWindow();
            Choose(dialog.Browser, "Rock");
            // The preview camera is a native CameraController, read through PointerField.
            IntPtr camera = PointerField(preview, "m_Camera");
            // The camera, a metre in front of the visual, turns around it.
            Func<double> turned = () => Math.Round(Math.Atan2(((ls.CameraController*)camera)->mPosition.x, -((ls.CameraController*)camera)->mPosition.z), 3);
            Func<string, ToolStripItem> button = text => preview.ToolStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == text);
            // A ToolStripItem's OnMouseDown and OnMouseUp are protected, so they are called by
            // reflection with a left-button event, as if the button were held and released.
            Action<string, string> mouse = (text, what) => typeof(ToolStripItem).GetMethod(what, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(button(text), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });

            button("Rotate").PerformClick();
            BuildCMDTests.Tick(0.5f);
            BuildCMDTests.Tick(0.5f);
            // Two ticks of 0.5 give 1.0 radian while rotating. After Rotate is clicked again,
            // another 0.5 tick leaves the angle at 1.0.
            Assert.Equal(1.0, turned());
            button("Rotate").PerformClick();
            BuildCMDTests.Tick(0.5f);
            Assert.Equal(1.0, turned());

            mouse("<<", "OnMouseDown");
            BuildCMDTests.Tick(0.25f);
            // While "<<" is held, a 0.25 tick raises the angle from 1.0 to 1.25. After release, a
            // further tick changes nothing.
            Assert.Equal(1.25, turned());
            mouse("<<", "OnMouseUp");
            BuildCMDTests.Tick(0.25f);
            Assert.Equal(1.25, turned());
            mouse(">>", "OnMouseDown");
            BuildCMDTests.Tick(0.75f);
            // While ">>" is held, a 0.75 tick lowers the angle from 1.25 to 0.5. After release, it
            // stays at 0.5.
            Assert.Equal(0.5, turned());
            mouse(">>", "OnMouseUp");
            BuildCMDTests.Tick(0.75f);
            Assert.Equal(0.5, turned());

            // Showing nothing, the panel is not updated.
            button("Rotate").PerformClick();
            // Rotate is switched back on and the selection is cleared. With nothing shown, the
            // next tick leaves the angle at 0.5.
            SelectionManager.Instance.DeselectAll(null, true);
            BuildCMDTests.Tick(0.5f);
            Assert.Equal(0.5, turned());
        }
    }
}
