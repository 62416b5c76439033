using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VisualHint.SmartPropertyGrid;

using AlnoTix;
using AlnoTix.Commands;

namespace EoCPlugin
{
    public class MScenery : MEoCGameObjectTemplate
    {
        /// <summary>
        /// The item templates are passed to the base as generic game object templates;
        /// GetClientItemTemplate and GetServerItemTemplate cast them back.
        /// </summary>
        public unsafe MScenery(EntityController controller, eoc.ItemTemplate* clientTemplate, eoc.ItemTemplate* serverTemplate)
            : base(controller, (ls.GameObjectTemplate*)clientTemplate, (ls.GameObjectTemplate*)serverTemplate)
        {
        }

        #region PROPERTIES

        /// <summary>
        /// Scenery is never global.
        /// </summary>
        [Browsable(false)]
        public override bool Global { get { return false; } }

        [PropertyFeel("checkbox")]
        [VisualHint.SmartPropertyGrid.PropertyLook(typeof(PropertyCheckboxLook))]
        [Category("Fade"),
        Description("Whether or not object can fade in/out.\nF.e. when a character walks under a roof.")]
        public override bool Fadeable { get { return base.Fadeable; } }

        [Category("Fade"),
        DisplayName("Fade Group"),
        Description("Custom group name.\nAll objects in the same fade group will fade together when at least one of them starts fading.")]
        public override string FadeGroup { get { return base.FadeGroup; } }

        [PropertyFeel("checkbox")]
        [VisualHint.SmartPropertyGrid.PropertyLook(typeof(PropertyCheckboxLook))]
        [Category("Fade"),
        DisplayName("Fade In"),
        Description("Whether or not to allow a fade in effect.")]
        public override bool FadeIn { get { return base.FadeIn; } }

        [Category("Fade"),
        Description("The target opacity when fading.")]
        public override float Opacity { get { return base.Opacity; } }

        [PropertyFeel("checkbox")]
        [VisualHint.SmartPropertyGrid.PropertyLook(typeof(PropertyCheckboxLook))]
        [Category("Fade"),
        DisplayName("See Through"),
        Description("Whether or not the player can see through this object.\nF.e. when a character walks behind a wall, a small area around the character in the wall becomes seethrough.")]
        public override bool SeeThrough { get { return base.SeeThrough; } }

        #endregion

        #region ITEMPROPERTIES

        [Browsable(false)]
        public override int ImageIndex
        {
            // Fixed icon index for scenery in the editor's image list.
            get { return 11; }
        }

        public override string ActualTypeId
        {
            // Type key for all scenery objects.
            get { return "scenery"; }
        }

        #endregion

        public unsafe override void UpdateFromRootTemplate(bool forceReset)
        {
            // Snapshot the passability, sound and blocker settings before the base refresh may
            // overwrite them from the root template.
            bool canSeeThroughBackup = CanSeeThrough;
            bool canShootThroughBackup = CanShootThrough;
            bool canClickThroughBackup = CanClickThrough;
            bool canWalkThroughBackup = CanWalkThrough;
            bool walkOnBackup = WalkOn;
            bool wadableBackup = Wadable;
            short soundAttenuationBackup = SoundAttenuation;
            string loopSoundBackup = LoopSound;
            string soundInitBackup = SoundInitEvent;
            bool isBlockerBackup = IsBlocker;
            bool isPointerBlockerBackup = IsPointerBlocker;

            // Must run between the snapshot and the comparisons below; moving it breaks the change
            // detection.
            base.UpdateFromRootTemplate(forceReset);

            // Re-assign a value only when the base refresh changed it; the setter is run with the
            // new value, not the backup, so the template's value is written again through this
            // type's setters.
            if (canSeeThroughBackup != CanSeeThrough)
                CanSeeThrough = CanSeeThrough;
            if (canShootThroughBackup != CanShootThrough)
                CanShootThrough = CanShootThrough;
            if (canClickThroughBackup != CanClickThrough)
                CanClickThrough = CanClickThrough;
            if (canWalkThroughBackup != CanWalkThrough)
                CanWalkThrough = CanWalkThrough;
            if (walkOnBackup != WalkOn)
                WalkOn = WalkOn;
            if (wadableBackup != Wadable)
                Wadable = Wadable;
            if (soundAttenuationBackup != SoundAttenuation)
                SoundAttenuation = SoundAttenuation;
            if (loopSoundBackup != LoopSound)
                LoopSound = LoopSound;
            if (soundInitBackup != SoundInitEvent)
                SoundInitEvent = SoundInitEvent;
            if (isBlockerBackup != IsBlocker)
                IsBlocker = IsBlocker;
            if (isPointerBlockerBackup != IsPointerBlocker)
                IsPointerBlocker = IsPointerBlocker;
        }

        public override void CopyFrom(DortaLor.MGameObjectTemplate temp)
        {
            base.CopyFrom(temp);
            // Any template that is not an MScenery gets only the base copy; the passability and
            // sound fields stay unchanged.
            MScenery scenery = temp as MScenery;
            if (scenery != null)
            {
                CanSeeThrough = scenery.CanSeeThrough;
                CanShootThrough = scenery.CanShootThrough;
                CanClickThrough = scenery.CanClickThrough;
                CanWalkThrough = scenery.CanWalkThrough;
                WalkOn = scenery.WalkOn;
                Wadable = scenery.Wadable;
                SoundAttenuation = scenery.SoundAttenuation;
                LoopSound = scenery.LoopSound;
                SoundInitEvent = scenery.SoundInitEvent;
                IsBlocker = scenery.IsBlocker;
                IsPointerBlocker = scenery.IsPointerBlocker;
            }
        }

        public override void FindResourceReferences(AlnoTix.IResource resource, ref List<AlnoTix.IReference> references)
        {
            // Matching uses the exact runtime type, so subclasses of these resource types never
            // hit these branches.
            if (resource.GetType() == typeof(DortaLor.VisualResource) || resource.GetType() == typeof(DortaLor.EffectResource))
            {
                // IDs are compared as GUID strings, so the stored ID must use the same format as
                // Guid.ToString() to match.
                if (VisualResourceID == ((AlnoTix.EditableObject)resource).GUID.ToString())
                    ReportResourceDependency(ref references);
            }
            else if (resource.GetType() == typeof(DortaLor.PhysicsResource))
            {
                if (PhysicsResourceID == ((AlnoTix.EditableObject)resource).GUID.ToString())
                    ReportResourceDependency(ref references);
            }
            else if (resource.GetType() == typeof(DortaLor.SoundResource))
            {
                // A sound resource counts when it is either the looping sound or the init event.
                if (LoopSound == ((AlnoTix.EditableObject)resource).GUID.ToString() || SoundInitEvent == ((AlnoTix.EditableObject)resource).GUID.ToString())
                    ReportResourceDependency(ref references);
            }

            // The base search always runs after these checks, so a dependency may be reported both
            // here and by the base.
            base.FindResourceReferences(resource, ref references);
        }

        public override void ShowSelectionOverlay()
        {
            // Blockers show their physics shape as the overlay instead of the base overlay.
            if (IsBlocker)
                ShowSelectionPhysics(true);
            else
                base.ShowSelectionOverlay();
        }
        public override void HideSelectionOverlay()
        {
            // Must mirror ShowSelectionOverlay so the overlay that was shown is the one hidden.
            if (IsBlocker)
                HideSelectionPhysics();
            else
                base.HideSelectionOverlay();
        }

        public unsafe eoc.ItemTemplate* GetClientItemTemplate()
        {
            return (eoc.ItemTemplate*)GetClientTemplate();
        }

        public unsafe eoc.ItemTemplate* GetServerItemTemplate()
        {
            return (eoc.ItemTemplate*)GetServerTemplate();
        }

        public void DestroyGizmo()
        {
            // Copy the field so a gizmo that is already removed is skipped; calling this twice
            // does nothing.
            var gizmo = m_Gizmo;
            if (gizmo != null)
            {
                // Unregister from the manager before hiding and destroying, so the manager never
                // holds a destroyed gizmo.
                DortaLor.MGizmoManager.Instance.RemoveGizmo(gizmo);
                m_Gizmo.Hide();
                m_Gizmo.Destroy();
                m_Gizmo = null;
            }
        }

        /// <summary>
        /// The conversion itself is handled by the item manager, which gets this scenery object.
        /// </summary>
        public Entity MakeItem()
        {
            return MItemManager.Instance.ConvertToItem(this);
        }
    }
}
