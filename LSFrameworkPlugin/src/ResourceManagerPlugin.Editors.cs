using AlnoTix;

namespace DortaLor
{
    public partial class ResourceManagerPlugin
    {
        /// <summary>
        /// A resource opened in the content browser goes to the editor of its type: visuals (with
        /// their LODs, cloth and animations), materials, animation sets and visual sets; sounds
        /// to the sound control that plays them. Other types are left to the plugins that edit
        /// them; an effect, a visual too, to its previewer.
        /// </summary>
        private void OnOpenInEditorRequested(object sender, OpenInEditorRequestedEventArgs e)
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();

            VisualResource visual = e.Resource as VisualResource;
            if (visual != null && !(visual is EffectResource))
            {
                new EditVisualResourceDialog(visual).Show();
                return;
            }

            MaterialResource material = e.Resource as MaterialResource;
            if (material != null)
            {
                MaterialResourceEditorPanel editor = new MaterialResourceEditorPanel();
                editor.SetMaterialResource(material);
                editor.Show();
                return;
            }

            AnimationSetResource animationSet = e.Resource as AnimationSetResource;
            if (animationSet != null && panelService != null)
            {
                AnimationSetResourceEditor editor = new AnimationSetResourceEditor(animationSet, null, animationSet.GUID.ToString());
                panelService.AddNonUniquePanel(editor, EDockState.Float);
                panelService.Show(editor);
                return;
            }

            if (e.Resource is SoundResource)
            {
                ShowSoundControl();
                return;
            }

            VisualSetResource visualSet = e.Resource as VisualSetResource;
            if (visualSet != null && panelService != null)
            {
                VisualSetEditorDialog editor = new VisualSetEditorDialog(true, false, visualSet.GUID.ToString());
                editor.SetData(new VisualSetEditorDialogData(visualSet, false));
                panelService.AddNonUniquePanel(editor, EDockState.Float);
                panelService.Show(editor);
            }
        }
    }
}
