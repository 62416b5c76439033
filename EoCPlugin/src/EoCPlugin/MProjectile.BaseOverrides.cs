/*
 * Adapts the native projectile template to the editor's property grid and resource tracking. The
 * preview path impact effect is read from and written to the client template, with a notification
 * only when it changes. Dependency listing and resource-reference search check the same five
 * resource ids, four effects and one material. Fade, opacity and see-through setters are hidden
 * and discard their values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using VisualHint.SmartPropertyGrid;
using BelraLor;
using DortaLor;
using AlnoTix;

using eoc;

namespace EoCPlugin
{
    public partial class MProjectile : MEoCGameObjectTemplate
    {
        [Category("Projectile Path Preview")]
        [DisplayName("Preview Path Effect ID")]
        [DefaultValue("")]
        [Description("The effect resource id used to preview the projectile path.\nResources can be managed in the Resource Manager.\nEffects can be managed in the QuaroDex Effect Editor.")]
        public unsafe string PreviewPathImpactFX
        {
            get
            {
                // Only the client template is read and written here; no server copy is touched.
                return new string(ls.ScratchBuffer.c_str(ProjectileTemplate.GetPreviewPathImpactFX(GetClientProjectileTemplate())));
            }
            set
            {
                String oldValue = PreviewPathImpactFX;
                // Skips the native write and the notification when the id is unchanged.
                if (oldValue != value)
                {
                    ProjectileTemplate.SetPreviewPathImpactFX(GetClientProjectileTemplate(), value);
                    NotifyPropertyChanged("PreviewPathImpactFX", oldValue);
                }
            }
        }


        /// <summary>
        /// These setters drop their values and are hidden from the property grid, so projectiles
        /// keep whatever the base getters return.
        /// </summary>
        [Browsable(false)]
        public override bool Fadeable { set { } }

        [Browsable(false)]
        public override string FadeGroup { set { } }

        [Browsable(false)]
        public override bool FadeIn { set { } }

        [Browsable(false)]
        public override float Opacity { set { } }

        [Browsable(false)]
        public override bool SeeThrough { set { } }

        [Browsable(false)]
        public override int ImageIndex { get { return 9; } }

        [Browsable(false)]
        public override string TypeId { get { return "projectile"; } }

        /// <summary>
        /// The native pointer is upcast to the generic game object template for the base
        /// constructor.
        /// </summary>
        public unsafe MProjectile(EntityController controller, eoc.ProjectileTemplate* _template)
            : base(controller, (ls.GameObjectTemplate*)_template, 0)
        { }

        public override void CopyFrom(MGameObjectTemplate temp)
        {
            base.CopyFrom(temp);
            MProjectile proj = temp as MProjectile;
            if (null != proj)
            {
                // Each field is assigned through its setter after the base copy. Fields not listed
                // here keep their current values.
                LifeTime = proj.LifeTime;
                Speed = proj.Speed;
                Acceleration = proj.Acceleration;
                CastBone = proj.CastBone;
                ImpactFX = proj.ImpactFX;
                RotateImpact = proj.RotateImpact;
                IgnoreRoof = proj.IgnoreRoof;
                ImpactFXSize = proj.ImpactFXSize;
                TrailFX = proj.TrailFX;
                BeamFX = proj.BeamFX;
                DetachBeam = proj.DetachBeam;
                PlayArrowImpactSFX = proj.PlayArrowImpactSFX;
                PreviewPathMaterial = proj.PreviewPathMaterial;
                PreviewPathImpactFX = proj.PreviewPathImpactFX;
                PreviewPathLineRadius = proj.PreviewPathLineRadius;
                Path = proj.Path;
                PathRadius = proj.PathRadius;
                PathOffset = proj.PathOffset;
                PathRepeat = proj.PathRepeat;
            }
        }

        public override void ListDependencies(List<string> deps)
        {
            base.ListDependencies(deps);
            // Each non-empty id adds one message naming the template and the resource; empty ids
            // add nothing.
            if (!String.IsNullOrEmpty(BeamFX))
            {
                deps.Add("The template \"" + Name + "\", has a dependency on the effect resource \"" + BeamFX + "\"");
            }
            if (!String.IsNullOrEmpty(ImpactFX))
            {
                deps.Add("The template \"" + Name + "\", has a dependency on the effect resource \"" + ImpactFX + "\"");
            }
            if (!String.IsNullOrEmpty(TrailFX))
            {
                deps.Add("The template \"" + Name + "\", has a dependency on the effect resource \"" + TrailFX + "\"");
            }
            if (!String.IsNullOrEmpty(PreviewPathImpactFX))
            {
                deps.Add("The template \"" + Name + "\", has a dependency on the effect resource \"" + PreviewPathImpactFX + "\"");
            }
            if (!String.IsNullOrEmpty(PreviewPathMaterial))
            {
                deps.Add("The template \"" + Name + "\", has a dependency on the material resource \"" + PreviewPathMaterial + "\"");
            }
        }

        public override void FindResourceReferences(IResource resource, ref List<IReference> references)
        {
            if (!String.IsNullOrEmpty(BeamFX))
            {
                // An id is compared with the resource GUID as a string, so a match needs the exact
                // same text form.
                if (BeamFX == resource.GUID.ToString())
                    ReportResourceDependency(ref references);
            }
            // Each id is checked on its own, so a resource used by two fields is reported twice.
            if (!String.IsNullOrEmpty(ImpactFX))
            {
                if (ImpactFX == resource.GUID.ToString())
                    ReportResourceDependency(ref references);
            }
            if (!String.IsNullOrEmpty(TrailFX))
            {
                if (TrailFX == resource.GUID.ToString())
                    ReportResourceDependency(ref references);
            }
            if (!String.IsNullOrEmpty(PreviewPathImpactFX))
            {
                if (PreviewPathImpactFX == resource.GUID.ToString())
                    ReportResourceDependency(ref references);
            }
            if (!String.IsNullOrEmpty(PreviewPathMaterial))
            {
                if (PreviewPathMaterial == resource.GUID.ToString())
                    ReportResourceDependency(ref references);
            }
            // The base search runs after this class's own checks.
            base.FindResourceReferences(resource, ref references);
        }

        public unsafe eoc.ProjectileTemplate* GetClientProjectileTemplate() { return (eoc.ProjectileTemplate*)GetClientTemplate(); }
        /// <summary>
        /// Explicit disposal runs the unmanaged step and then the base disposal in finally, so the
        /// base still runs if the step throws. The finaliser path goes straight to the base.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    Dispose_Unmanaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        /// <summary>
        /// Releases nothing of its own.
        /// </summary>
        private void Dispose_Unmanaged()
        {
        }

    }
}
