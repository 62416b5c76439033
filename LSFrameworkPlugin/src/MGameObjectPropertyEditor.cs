/*
 * Lets a property grid edit entity fields through choosers picked by property name: template
 * fields open a template dialog, light and resource fields open a drop-down, and any other name
 * keeps its value. GetEditStyle offers the modal button only for writable properties of a real
 * instance, and EditValue first finds the entity behind the selection before branching on the
 * name.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using AlnoTix;

namespace DortaLor
{
    public class MGameObjectPropertyEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle
            GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null &&
                !context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return UITypeEditorEditStyle.None;
        }

        /// <summary>
        /// Asks the grid to re-read every displayed property after an edit returns.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue(
            ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, a provider or an instance, the base editor's behaviour is used,
            // which returns the value unchanged.
            if (context != null && provider != null && context.Instance != null)
            {
                Entity entity = null;
                string propertyName = context.PropertyDescriptor.Name;

                // With several objects selected, the grid hands over an object array; the first
                // element that is an Entity is used, and entity stays null if none is.
                if (context.Instance.GetType() == typeof(object[]))
                {
                    object[] values = context.Instance as object[];
                    if (values != null)
                    {
                        for (int i = 0; i < values.Length; i++)
                        {
                            entity = values[i] as Entity;
                            if (entity != null)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    entity = context.Instance as Entity;
                }
                // Template fields go to the template manager's handler, whose result becomes the
                // new value; the entity passed may be null here.
                if (propertyName == "RootTemplate" ||
                    propertyName == "TemplateAfterDestruction")
                {
                    //open up the dialog
                    return ITemplateManager.TemplateIDHandler(entity);
                }
                else if (propertyName == "LightID")
                {
                    IWindowsFormsEditorService service =
                        (IWindowsFormsEditorService)
                        provider.GetService(typeof(IWindowsFormsEditorService));

                    if (service != null)
                    {
                        LightIDTypeEditor resource =
                            new LightIDTypeEditor(service);
                        // DropDownControl returns only once the drop-down closes, so ResourceID is
                        // read after the user has chosen.
                        service.DropDownControl(resource);

                        return resource.ResourceID;
                    }
                }
                else if (propertyName == "VisualResourceID" ||
                    propertyName == "PhysicsResourceID" ||
                    propertyName == "SoundResource" ||
                    propertyName == "RoofMaterialResourceID" ||
                    propertyName == "MusicResource" ||
                    propertyName == "AmbientResource" ||
                    propertyName == "DropSound" ||
                    propertyName == "PickupSound" ||
                    propertyName == "UseSound" ||
                    propertyName == "LoopSound" ||
                    propertyName == "VisualOnDestruction" ||
                    propertyName == "SelectionMaterial" ||
                    propertyName == "BurnMaterial" ||
                    propertyName == "ImpactFX" ||
                    propertyName == "TrailFX" ||
                    propertyName == "HitFX" ||
                    propertyName == "MovementTrailFX" ||
                    propertyName == "DeathVisual" ||
                    propertyName == "IconVisual" ||
                    propertyName == "Tech1Material" ||
                    propertyName == "Tech2Material" ||
                    propertyName == "Tech3Material")
                {
                    IWindowsFormsEditorService service =
                        (IWindowsFormsEditorService)
                        provider.GetService(typeof(IWindowsFormsEditorService));

                    if (service != null)
                    {
                        // The current value is cast to string, so these properties must hold a
                        // string or null; the property name is passed along with it.
                        ResourceIDTypeEditor resource =
                            new ResourceIDTypeEditor((string)value,
                            propertyName, service);
                        service.DropDownControl(resource);

                        return resource.ResourceID;
                    }
                }
                else if (propertyName == "TileSet")
                {
                    // TileSet is not edited here: the entity is only told that it changed, and the
                    // old value is returned.
                    entity.NotifyPropertyChanged("TileSet", null);
                }

                // Unhandled property names, and a missing editor service, keep the current
                // value.
                return value;
            }

            return base.EditValue(context, provider, value);
        }
    }
}
