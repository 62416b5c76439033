/*
 * Builds an animation preview control for a text key by copying its name, event type and type
 * properties. If the content browser has exactly one selection and it is a sound resource, the
 * control is reworked into a sound event. It then takes the resource's name, its GUID as the sound
 * reference, and the sound's length.
 */
namespace DortaLor
{
    using System;

    public class AnimationTextKeyControlFactory
    {
        public AnimationPreviewTextkeyControl Create(TextKeyBase textKey)
        {
            // The content browser is fetched through the tool framework's panel service on every
            // call, so the result reflects whatever is selected at that moment.
            ContentBrowser service = AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<AlnoTix.PanelService>().GetPanel<ContentBrowser>();
            AnimationPreviewTextkeyControl control = new AnimationPreviewTextkeyControl(null);
            control.Name = textKey.Name;
            control.EventType = textKey.Type;
            control.TypeProperties.Initialize(textKey);
            // With zero or several selections, or a non-sound selection, the control keeps the
            // text key's own name and properties.
            if (service.SelectedObjects.Count == 1)
            {
                SoundResource selectedObject = service.SelectedObjects[0] as SoundResource;
                if (selectedObject != null)
                {
                    unsafe
                    {
                        ls.SoundResource* rawResource = (ls.SoundResource*) selectedObject.GetResource();
                        AnimationSoundEventProperties props = new AnimationSoundEventProperties();
                        // The sound is referenced by its GUID string, and these properties replace
                        // the ones initialized from the text key above.
                        props.SoundResource = selectedObject.GUID.ToString();
                        control.Name = selectedObject.Name;
                        control.TypeProperties = props;
                        float length = rawResource->Length();
                        // A non-positive length falls back to 0.1, so a sound reporting 0 gives a
                        // control of length 0.1, while one reporting 2.5 keeps 2.5.
                        if (length <= 0f)
                        {
                            length = 0.1f;
                        }
                        else
                        {
                            length = rawResource->Length();
                        }
                        control.Length = length;
                    }
                }
            }
            return control;
        }
    }
}
