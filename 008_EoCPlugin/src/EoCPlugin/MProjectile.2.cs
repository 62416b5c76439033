using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using BelraLor;
using DortaLor;
using LSFrameworkPluginCSharp;
using AlnoTix;
using ls;

namespace EoCPlugin
{
    [DisplayName("Projectile")]
    public unsafe partial class MProjectile : MEoCGameObjectTemplate
    {
        public MProjectile(AlnoTix.EntityController controller, eoc.ProjectileTemplate* _template)
            : base(controller, (ls.GameObjectTemplate*)_template, 0L)
        {
        }

        [DisplayName("Preview Path Effect ID")]
        [DefaultValue("")]
        [Category("Projectile Path Preview")]
        [Description("The effect resource id used to preview the projectile path.\nResources can be managed in the Resource Manager.\nEffects can be managed in the QuaroDex Effect Editor.")]
        public string PreviewPathImpactFX
        {
            get
            {
                var proj = this.GetClientProjectileTemplate();
                return new string(proj->PreviewPathImpactFX);
            }
        }

        /// <summary>
        /// Fade, opacity and see-through settings are hidden in the grid, and values assigned to
        /// them are dropped.
        /// </summary>
        [Browsable(false)]
        public override bool Fadeable
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
            }
        }
        [Browsable(false)]
        public override string FadeGroup
        {
            set
            {
            }
        }
        [Browsable(false)]
        public override bool FadeIn
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
            }
        }
        [Browsable(false)]
        public override float Opacity
        {
            set
            {
            }
        }
        [Browsable(false)]
        public override bool SeeThrough
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
            }
        }
        [Browsable(false)]
        public override int ImageIndex
        {
            get
            {
                return 9;
            }
        }
        [Browsable(false)]
        public override string TypeId
        {
            get
            {
                return "projectile";
            }
        }

        /// <summary>
        /// Every projectile field is copied only when the source is also a projectile; other
        /// template types get just the base copy.
        /// </summary>
        public override void CopyFrom(MGameObjectTemplate temp)
        {
            base.CopyFrom(temp);
            MProjectile template1 = temp as MProjectile;
            if (null != template1)
            {
                this.LifeTime = template1.LifeTime;
                this.Speed = template1.Speed;
                this.Acceleration = template1.Acceleration;
                this.CastBone = template1.CastBone;
                this.ImpactFX = template1.ImpactFX;
                this.RotateImpact = template1.RotateImpact;
                this.IgnoreRoof = template1.IgnoreRoof;
                this.ImpactFXSize = template1.ImpactFXSize;
                this.TrailFX = template1.TrailFX;
                this.BeamFX = template1.BeamFX;
                this.DetachBeam = template1.DetachBeam;
                this.PlayArrowImpactSFX = template1.PlayArrowImpactSFX;
                this.PreviewPathMaterial = template1.PreviewPathMaterial;
                this.PreviewPathImpactFX = template1.PreviewPathImpactFX;
                this.PreviewPathLineRadius = template1.PreviewPathLineRadius;
                this.Path = template1.Path;
                this.PathRadius = template1.PathRadius;
                this.PathOffset = template1.PathOffset;
                this.PathRepeat = template1.PathRepeat;
            }
        }

        public override void ListDependencies(List<string> dependencies)
        {
            base.ListDependencies(dependencies);
            // Each effect or material set on this projectile adds one readable line to the list;
            // an empty or null ID adds nothing. The four effect IDs are checked one at a time, so
            // the same ID set in two fields is listed twice.
            if (!string.IsNullOrEmpty(BeamFX))
            {
                dependencies.Add("The template \"" + Name + "\", has a dependency on the effect resource \"" + BeamFX + "\"");
            }
            if (!string.IsNullOrEmpty(ImpactFX))
            {
                dependencies.Add("The template \"" + Name + "\", has a dependency on the effect resource \"" + ImpactFX + "\"");
            }
            if (!string.IsNullOrEmpty(TrailFX))
            {
                dependencies.Add("The template \"" + Name + "\", has a dependency on the effect resource \"" + TrailFX + "\"");
            }
            if (!string.IsNullOrEmpty(PreviewPathImpactFX))
            {
                dependencies.Add("The template \"" + Name + "\", has a dependency on the effect resource \"" + PreviewPathImpactFX + "\"");
            }
            if (!string.IsNullOrEmpty(PreviewPathMaterial))
            {
                dependencies.Add("The template \"" + Name + "\", has a dependency on the material resource \"" + PreviewPathMaterial + "\"");
            }
        }

        /// <summary>
        /// Resource fields hold GUID strings, so a match is an exact comparison with the resource's
        /// GUID text. One matching field adds one report, so a resource used by several fields is
        /// reported once per field.
        /// </summary>
        public override void FindResourceReferences( AlnoTix.IResource resource,ref  System.Collections.Generic.List<AlnoTix.IReference> references)
        {
            if (!string.IsNullOrEmpty(BeamFX))
            {
                if (BeamFX == ((EditableObject)resource).GUID.ToString())
                {
                    ReportResourceDependency(ref references);
                }
            }
            if (!string.IsNullOrEmpty(ImpactFX))
            {
                if (ImpactFX == ((EditableObject)resource).GUID.ToString())
                {
                    ReportResourceDependency(ref references);
                }
            }
            if (!string.IsNullOrEmpty(TrailFX))
            {
                if (TrailFX == ((EditableObject)resource).GUID.ToString())
                {
                    ReportResourceDependency(ref references);
                }
            }
            if (!string.IsNullOrEmpty(PreviewPathImpactFX))
            {
                if (this.PreviewPathImpactFX == ((EditableObject)resource).GUID.ToString())
                {
                    ReportResourceDependency(ref references);
                }
            }
            if (!string.IsNullOrEmpty(PreviewPathMaterial))
            {
                if (this.PreviewPathMaterial == ((EditableObject)resource).GUID.ToString())
                {
                    ReportResourceDependency(ref references);
                }
            }
            // The base search runs after the projectile's own fields and adds to the same list.
            base.FindResourceReferences(resource, ref references);
        }

        public eoc.ProjectileTemplate* GetClientProjectileTemplate()
        {
            return (eoc.ProjectileTemplate*)base.GetClientTemplate();
        }

        /// <summary>
        /// The base release sits in a finally block, so it runs even if the projectile's own
        /// cleanup throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeProjectile();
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

        private void DisposeProjectile()
        {
        }
    }
}
