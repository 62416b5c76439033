using System.Drawing;

namespace RootTemplateSelectorPlugin.MVVM.Controls
{
    using System.Windows;
    using System.Windows.Forms.Integration;
    using DortaLor;
    using AlnoTix;
    using WeifenLuo.WinFormsUI.Docking;
    using Color = System.Windows.Media.Color;

    /// <summary>
    /// Provides a mechanism to preview an <see cref="Entity"/> using a <see cref="PreviewPanelBasic"/>.
    /// </summary>
    public sealed class RootTemplateSelectorPreviewer : WindowsFormsHost
    {
        // A unique DependencyProperty registration: "PreviewerRootTemplate"
        public static readonly DependencyProperty PreviewerRootTemplateProperty = DependencyProperty.Register(nameof(PreviewerRootTemplate), typeof(Entity), typeof(RootTemplateSelectorPreviewer), new PropertyMetadata(null, (sender, args) => PreviewerRootTemplatePropertyOnChangedCallback(sender, args)));

        // Shared previewing panel and its dock panel
        public static PreviewPanelBasic PreviewPanel { get; private set; }
        /// <summary>
        /// Static and shared: every previewer instance hosts this same dock panel, so changing the
        /// template on one instance changes the shared preview for all of them.
        /// </summary>
        public static DockPanel PreviewerDockPanel { get; private set; }

        // DependencyProperty Callback responsible for changing the Root Template in the preview panel.
        private static void PreviewerRootTemplatePropertyOnChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Clear the selection when no Root Template is set
            PreviewPanel.ChangeSelection(args.NewValue == null ? null : new SelectionSet(new[] { args.NewValue as Entity }));
        }

        // C# Getter and Setter for the DependencyProperty.
        public Entity PreviewerRootTemplate
        {
            // Setting null clears the preview selection rather than keeping the last template
            // shown.
            get => (Entity)GetValue(PreviewerRootTemplateProperty);
            set => SetValue(PreviewerRootTemplateProperty, value);
        }

        // Create preview resources.
        public static void Start()
        {
            // Replaces any previous panels without disposing them, so Start is meant to run once
            // per Stop.
            PreviewerDockPanel = new DockPanel()
            {
                Theme = new VS2015LightTheme(),
                DocumentStyle = DocumentStyle.DockingSdi,
                Dock = System.Windows.Forms.DockStyle.Fill
            };

            // Docking and closing are turned off so the panel stays fixed inside the host.
            PreviewPanel = new PreviewPanelBasic()
            {
                CloseButtonVisible = false,
                AllowEndUserDocking = false,
                CloseButton = false,
                DockPanel = PreviewerDockPanel
            };

            // Strip the ToolStrip from the Preview Panel.
            var toolStrip = PreviewPanel.ToolStrip;
            // Removed from Controls before disposal so the panel holds no reference to a disposed
            // control.
            PreviewPanel.Controls.Remove(toolStrip);
            toolStrip.Dispose();
            // Shown once here; later previewer instances only re-parent the already visible dock
            // panel.
            PreviewPanel.Show();            
        }

        // Setup the Host
        public RootTemplateSelectorPreviewer() => Child = PreviewerDockPanel;
    }
}
