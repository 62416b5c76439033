/*
 * Editor-side scenery template built over a pair of client and server item templates, which it
 * exposes as generic game object templates and can cast back. It shows fade settings in the
 * property grid and hides Global and ImageIndex. When values are refreshed from a root template or
 * copied from another scenery template, eleven passability, blocker and sound properties are
 * assigned again so their setters run. It also reports the visual, effect, physics and sound
 * resources it points to, and picks a physics or base selection overlay depending on IsBlocker. It
 * can convert itself into an item and lists MScenery and MItem as its available template types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlnoTix;
using DortaLor;
using VisualHint.SmartPropertyGrid;

namespace EoCPlugin
{
    public class MScenery : MEoCGameObjectTemplate, ITemplateTypeProvider
    {
        /// <summary>
        /// The item template pointers are handed to the base as generic game object templates, and
        /// GetClientItemTemplate and GetServerItemTemplate cast them back to item templates.
        /// </summary>
        public unsafe MScenery(AlnoTix.EntityController controller, eoc.ItemTemplate* clientTemplate, eoc.ItemTemplate* serverTemplate)
            : base(controller, (ls.GameObjectTemplate*)clientTemplate, (ls.GameObjectTemplate*)serverTemplate)
        {
        }

        /// <summary>
        /// Scenery templates always report false here, and the property is hidden from the grid.
        /// </summary>
        [Browsable(false)]
        public override bool Global
        {
            get { return false; }
        }

        #region Fade

        /// <summary>
        /// The fade overrides only re-declare the base getters so they can carry grid attributes,
        /// and every value still comes from the base class.
        /// </summary>
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [Category("Fade")]
        [Description("Whether or not object can fade in/out.\nF.e. when a character walks under a roof.")]
        [PropertyFeel("checkbox")]
        public override bool Fadeable
        {
            get { return base.Fadeable; }
        }

        [Category("Fade")]
        [Description("Custom group name.\nAll objects in the same fade group will fade together when at least one of them starts fading.")]
        [DisplayName("Fade Group")]
        public override string FadeGroup
        {
            get { return base.FadeGroup; }
        }

        [Description("Whether or not to allow a fade in effect.")]
        [DisplayName("Fade In")]
        [PropertyFeel("checkbox")]
        [Category("Fade")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        public override bool FadeIn
        {
            get { return base.FadeIn; }
        }

        [Category("Fade")]
        [Description("The target opacity when fading.")]
        public override float Opacity
        {
            get { return base.Opacity; }
        }

        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        [Category("Fade")]
        [DisplayName("See Through")]
        [Description("Whether or not the player can see through this object.\nF.e. when a character walks behind a wall, a small area around the character in the wall becomes seethrough.")]
        public override bool SeeThrough
        {
            get { return base.SeeThrough; }
        }

        #endregion

        [Browsable(false)]
        public override int ImageIndex
        {
            get { return 11; }
        }

        /// <summary>
        /// A fixed type identifier, the same string for every scenery instance.
        /// </summary>
        public override string ActualTypeId
        {
            get { return "scenery"; }
        }


        /// <summary>
        /// Each of the eleven values is compared before and after the base update, and only those
        /// that changed are assigned again. For example, if the root template turns CanWalkThrough
        /// from false to true, walkThroughBefore is false and the new value is true, so
        /// CanWalkThrough is set to true again. Values that did not change never have their setters
        /// run.
        /// </summary>
        public override void UpdateFromRootTemplate(bool forceReset)
        {
            // The snapshot has to be taken before base.UpdateFromRootTemplate, because that call
            // overwrites these values and the comparison would then see no change.
            bool seeThroughBefore = CanSeeThrough;
            bool shootThroughBefore = CanShootThrough;
            bool clickThroughBefore = CanClickThrough;
            bool walkThroughBefore = CanWalkThrough;
            bool walkOnBefore = WalkOn;
            bool wadeableBefore = Wadable;
            short soundAttenuationBefore = SoundAttenuation;
            string loopSoundBefore = LoopSound;
            string soundInitEventBefore = SoundInitEvent;
            bool isBlockerBefore = IsBlocker;
            bool isPointerBlockerBefore = IsPointerBlocker;

            base.UpdateFromRootTemplate(forceReset);

            if (seeThroughBefore != CanSeeThrough)
            {
                CanSeeThrough = CanSeeThrough; // Fixes the refresh of physics
            }


            if (shootThroughBefore != CanShootThrough)
            {
                CanShootThrough = CanShootThrough; // Fixes the refresh of physics
            }

            if (clickThroughBefore != CanClickThrough)
            {
                CanClickThrough = CanClickThrough; // Fixes the refresh of physics
            }

            if (walkThroughBefore != CanWalkThrough)
            {
                CanWalkThrough = CanWalkThrough; // Fixes the refresh of physics
            }

            if (walkOnBefore != WalkOn)
            {
                WalkOn = WalkOn; // Fixes the refresh of physics
            }

            if (wadeableBefore != Wadable)
            {
                Wadable = Wadable; // Fixes the refresh of physics
            }

            if (soundAttenuationBefore != SoundAttenuation)
            {
                SoundAttenuation = SoundAttenuation; // Fixes the refresh of physics
            }

            if (loopSoundBefore != LoopSound)
            {
                LoopSound = LoopSound; // Fixes the refresh of physics
            }

            if (soundInitEventBefore != SoundInitEvent)
            {
                SoundInitEvent = SoundInitEvent; // Fixes the refresh of physics
            }

            if (isBlockerBefore != IsBlocker)
            {
                IsBlocker = IsBlocker; // Fixes the refresh of physics
            }

            if (isPointerBlockerBefore != IsPointerBlocker)
            {
                IsPointerBlocker = IsPointerBlocker; // Fixes the refresh of physics
            }
        }

        /// <summary>
        /// The base copy runs first, and the eleven scenery properties are assigned afterwards, so
        /// their setters run and these become the final values. If the source is not an MScenery,
        /// only the base copy happens.
        /// </summary>
        public override void CopyFrom(MGameObjectTemplate temp)
        {
            base.CopyFrom(temp);

            MScenery sourceScenery = temp as MScenery;
            if (sourceScenery != null)
            {
                CanSeeThrough = sourceScenery.CanSeeThrough;
                CanShootThrough = sourceScenery.CanShootThrough;
                CanClickThrough = sourceScenery.CanClickThrough;
                CanWalkThrough = sourceScenery.CanWalkThrough;
                WalkOn = sourceScenery.WalkOn;
                Wadable = sourceScenery.Wadable;
                SoundAttenuation = sourceScenery.SoundAttenuation;
                LoopSound = sourceScenery.LoopSound;
                SoundInitEvent = sourceScenery.SoundInitEvent;
                IsBlocker = sourceScenery.IsBlocker;
                IsPointerBlocker = sourceScenery.IsPointerBlocker;
            }
        }

        /// <summary>
        /// Resource types are matched with GetType() == typeof, so a subclass of these resource
        /// types matches no branch. The GUID is compared as a string against the stored IDs. Visual
        /// and effect resources are both checked against VisualResourceID. A sound match is
        /// reported once even when both LoopSound and SoundInitEvent hold the GUID. The base search
        /// always runs afterwards and adds its own references.
        /// </summary>
        public override void FindResourceReferences(IResource resource, ref List<IReference> references)
		{
            if (resource.GetType() == typeof(VisualResource) || resource.GetType() == typeof(EffectResource))
			{
				string resGUID = resource.GUID.ToString();

				if (VisualResourceID == resGUID)
				{
					ReportResourceDependency(ref references);
				}
			}
			else if (resource.GetType() == typeof(PhysicsResource))
			{
				string resGUID = resource.GUID.ToString();

				if (PhysicsResourceID == resGUID)
				{
					ReportResourceDependency(ref references);
				}
			}
			else if (resource.GetType() == typeof(SoundResource))
			{
				string resGUID = resource.GUID.ToString();
				if (LoopSound == resGUID || SoundInitEvent == resGUID)
				{
					ReportResourceDependency(ref references);
				}
			}

            base.FindResourceReferences(resource, ref references);
		}

        /// <summary>
        /// A blocker's selection is shown through its physics shape instead of the base overlay,
        /// and HideSelectionOverlay makes the same IsBlocker choice to undo it.
        /// </summary>
        public override void ShowSelectionOverlay()
        {
            if (IsBlocker)
            {
                ShowSelectionPhysics(true);
            }
            else
            {
                base.ShowSelectionOverlay();
            }
        }

        public override void HideSelectionOverlay()
        {
            if (IsBlocker)
            {
                HideSelectionPhysics();
            }
            else
            {
                base.HideSelectionOverlay();
            }
        }


        public unsafe eoc.ItemTemplate* GetClientItemTemplate()
        {
            return (eoc.ItemTemplate*)GetClientTemplate();
        }
        
        public unsafe eoc.ItemTemplate* GetServerItemTemplate() 
        {
            return (eoc.ItemTemplate*)GetServerTemplate();
        }


        /// <summary>
        /// The null check makes repeated calls harmless. The gizmo is removed from the manager
        /// before it is hidden and destroyed, and the field is then cleared so later calls do
        /// nothing.
        /// </summary>
        public void DestroyGizmo()
        {
            MEntityGizmo gizmo = m_Gizmo;
            if (gizmo != null)
            {
                MGizmoManager.Instance.RemoveGizmo(gizmo);
                m_Gizmo.Hide();
                m_Gizmo.Destroy();
                m_Gizmo = null;
            }
        }

        /// <summary>
        /// Conversion is delegated to the MItemManager singleton, which receives this template and
        /// returns the resulting entity.
        /// </summary>
        public Entity MakeItem()
        {
            MItemManager mgr = MItemManager.Instance;
            return mgr.ConvertToItem(this);
        }

        #region ITemplateTypeProvider Members

        /// <summary>
        /// Each call builds a new list, so callers can change it without affecting later calls.
        /// </summary>
        public virtual List<Type> GetAvailableTemplateTypes()
        {
            List<Type> t = new List<Type>();
            t.Add(typeof(MScenery));
            t.Add(typeof(MItem));
            return t;
        }

        #endregion
    }
}
