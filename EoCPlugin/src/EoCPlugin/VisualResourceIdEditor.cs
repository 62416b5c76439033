/*
 * Declares property grid editors that tie resource ID properties to specific resource types by
 * closing generic base editors over them; each but the last adds no members. Some carry an
 * EditorPlaceholder attribute naming a placeholder type. The light editor selects root templates
 * of point lights, and the last editor accepts either of two resource types.
 */
using System;
using System.Windows;
using EditorFramework;
using EditorFramework.XceedTypeEditors;
using DortaLor;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using GalroTec.XceedTypeEditors;

namespace EoCPlugin
{
    [EditorPlaceholder(typeof(VisualResourceIdEditorPlaceholder))]
    public class VisualResourceIdEditor : ResourceIdEditor<VisualResource>
    {
    }

    public class VisualSetResourceIdEditor : ResourceIdEditor<VisualSetResource>
    {
    }

    public class EffectResourceIdEditor : ResourceIdEditor<EffectResource>
    {
    }

    /// <summary>
    /// Derives from ResourceNameEditor rather than ResourceIdEditor, unlike the other effect editor
    /// above.
    /// </summary>
    public class EffectResourceNameEditor : ResourceNameEditor<EffectResource>
    {
    }

    [EditorPlaceholder(typeof(PhysicsResourceIdEditorPlaceholder))]
    public class PhysicsResourceIdEditor : ResourceIdEditor<PhysicsResource>
    {
    }

    public class SoundResourceIdEditor : ResourceIdEditor<SoundResource>
    {
    }

    public class MeshProxyResourceIdEditor : ResourceIdEditor<MeshProxyResource>
    {
    }

    [EditorPlaceholder(typeof(MaterialResourceIdEditorPlaceholder))]
    public class MaterialResourceIdEditor : ResourceIdEditor<MaterialResource>
    {
    }

    [EditorPlaceholder(typeof(TextureResourceIdEditorPlaceholder))]
    public class TextureResourceIdEditor : ResourceIdEditor<TextureResource>
    {
    }

    public class LightRootTemplateIdEditor : RootTemplateIdEditor<MPointLight>
    {
    }


    [EditorPlaceholder(typeof(VisualOrEffectResourceIdEditorPlaceholder))]
    public class VisualOrEffectResourceIdEditor : MultiResourceIdEditor
    {
        /// <summary>
        /// Supplies the resource types MultiResourceIdEditor offers, so the property may hold a
        /// visual or an effect resource.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Type> EnumerateResourceTypes()
        {
            return new Type[] { typeof(VisualResource), typeof(EffectResource) };
        }
    }
}
