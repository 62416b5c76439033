/*
 * Exposes the native projectile template's fields as grid properties of MProjectile, grouped under
 * the Projectile, Projectile Path and Projectile Path Preview categories. Each getter reads
 * straight from the struct that GetProjectileTemplate reinterprets, so nothing is cached and the
 * grid shows the current native state. Each setter reads the old value through its own getter,
 * writes the native field, then calls NotifyPropertyChanged with that old value, even when the new
 * value equals it. PathOffset alone converts units, showing a stored fraction as a whole percent.
 * CopyFrom in the other part of the class copies a template through these setters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Runtime.InteropServices;
using AlnoTix;
using DortaLor;
using System.ComponentModel.DataAnnotations;
using System.Security.AccessControl;

namespace EoCPlugin
{
    public partial class MProjectile : MEoCGameObjectTemplate
    {

        [DefaultValue("")]
        [Category("Projectile")]
        public unsafe float LifeTime
        {
            get
            {
                // The native field is read on every access, so a change made on the native side
                // shows up on the next read.
                float result = GetProjectileTemplate()->LifeTime;
                return result;
            }
            set
            {
                // Reads the current value before overwriting the native field, because
                // NotifyPropertyChanged receives the previous value and would get the new one if
                // this ran after the write.
                float lifeTime = LifeTime;
                // Writes through the raw pointer, so GetProjectileTemplate must point at a live
                // native template whenever any property here is used.
                GetProjectileTemplate()->LifeTime = value;
                NotifyPropertyChanged("LifeTime", lifeTime);
            }
        }

        [DefaultValue("")]
        [Category("Projectile")]
        public unsafe float Speed
        {
            get
            {
                float result = GetProjectileTemplate()->Speed;
                return result;
            }
            set
            {
                float speed = Speed;
                GetProjectileTemplate()->Speed = value;
                NotifyPropertyChanged("Speed", speed);
            }
        }

        [DefaultValue("")]
        [Category("Projectile")]
        public unsafe float Acceleration
        {
            get
            {
                float result = GetProjectileTemplate()->Acceleration;
                return result;
            }
            set
            {
                float acceleration = Acceleration;
                GetProjectileTemplate()->Acceleration = value;
                NotifyPropertyChanged("Acceleration", acceleration);
            }
        }

        [DefaultValue("")]
        [Category("Projectile")]
        public unsafe string CastBone
        {
            get
            {
                // Builds a new managed string from the native characters on each read; the
                // returned string keeps no link to the native buffer.
                return (new string((GetProjectileTemplate())->CastBone.c_str()));
            }
            set
            {
                sbyte* context = null;
                string castBone = CastBone;
                 // Converts the managed string into a char pointer that Assign copies into the
                 // native string.
                 context = new MStringConverter(value).GetChar();
                (GetProjectileTemplate())->CastBone.Assign(context);
                NotifyPropertyChanged("CastBone", castBone);
            }
        }

        [DefaultValue("")]
        [Category("Projectile")]
        public unsafe string ImpactFX
        {
            get
            {
                // This text is what ListDependencies and FindResourceReferences test with
                // IsNullOrEmpty and compare against a resource GUID string.
                return new string((GetProjectileTemplate())->ImpactFX.Str);
            }
            set
            {
                // ImpactFX, TrailFX, BeamFX and PreviewPathMaterial share one shape: read the old
                // text, hand the managed string to the native field's Set, then notify. Unlike
                // CastBone, no converter pointer is built first.
                string oldValue = ImpactFX;
                (GetProjectileTemplate())->ImpactFX.Set(value);
                NotifyPropertyChanged("ImpactFX", oldValue);
            }
        }

        [DefaultValue("")]
        [Category("Projectile")]
        public unsafe string TrailFX
        {
            get
            {
                return new string((GetProjectileTemplate())->TrailFX.Str);
            }
            set
            {
                string oldValue = TrailFX;
                (GetProjectileTemplate())->TrailFX.Set(value);
                NotifyPropertyChanged("TrailFX", oldValue);
            }
        }

        [DefaultValue("")]
        [Category("Projectile")]
        public unsafe string BeamFX
        {
            get
            {
                return new string((GetProjectileTemplate())->BeamFX.Str);
            }
            set
            {
                string oldValue = BeamFX;
                (GetProjectileTemplate())->BeamFX.Set(value);
                NotifyPropertyChanged("BeamFX", oldValue);
            }
        }

        [DefaultValue("")]
        [Category("Projectile Path Preview")]
        public unsafe string PreviewPathMaterial
        {
            get
            {
                return new string((GetProjectileTemplate())->PreviewPathMaterial.Str);
            }
            set
            {
                string oldValue = PreviewPathMaterial;
                (GetProjectileTemplate())->PreviewPathMaterial.Set(value);
                NotifyPropertyChanged("PreviewPathMaterial", oldValue);
            }
        }

        [Category("Projectile")]
        public unsafe bool RotateImpact
        {
            get
            {
                return GetProjectileTemplate()->RotateImpact;
            }
            set
            {
                bool oldValue = RotateImpact;
                GetProjectileTemplate()->RotateImpact = value;
                NotifyPropertyChanged("RotateImpact", oldValue);
            }
        }

        [Category("Projectile")]
        public unsafe bool IgnoreRoof
        {
            get
            {
                return GetProjectileTemplate()->IgnoreRoof;
            }
            set
            {
                bool oldValue = IgnoreRoof;
                GetProjectileTemplate()->IgnoreRoof = value;
                NotifyPropertyChanged("IgnoreRoof", oldValue);
            }
        }

        [Category("Projectile")]
        public unsafe bool DetachBeam
        {
            get
            {
                return GetProjectileTemplate()->DetachBeam;
            }
            set
            {
                bool oldValue = DetachBeam;
                GetProjectileTemplate()->DetachBeam = value;
                NotifyPropertyChanged("DetachBeam", oldValue);
            }
        }

        [Category("Projectile")]
        public unsafe bool PlayArrowImpactSFX
        {
            get
            {
                return GetProjectileTemplate()->PlayArrowImpactSFX;
            }
            set
            {
                bool oldValue = PlayArrowImpactSFX;
                GetProjectileTemplate()->PlayArrowImpactSFX = value;
                NotifyPropertyChanged("PlayArrowImpactSFX", oldValue);
            }
        }

        [Category("Projectile")]
        public unsafe float ImpactFXSize
        {
            get
            {
                return GetProjectileTemplate()->ImpactFXSize;
            }
            set
            {
                float oldValue = ImpactFXSize;
                GetProjectileTemplate()->ImpactFXSize = value;
                NotifyPropertyChanged("ImpactFXSize", oldValue);
            }
        }

        [Category("Projectile Path Preview")]
        public unsafe float PreviewPathLineRadius
        {
            get
            {
                return GetProjectileTemplate()->PreviewPathLineRadius;
            }
            set
            {
                float oldValue = PreviewPathLineRadius;
                GetProjectileTemplate()->PreviewPathLineRadius = value;
                NotifyPropertyChanged("PreviewPathLineRadius", oldValue);
            }
        }

        /// <summary>
        /// The grid default is an MProjectilePath member, while the native field holds an
        /// eoc.ProjectilePath.
        /// </summary>
        [DefaultValue(MProjectilePath.Linear)]
        [Category("Projectile Path")]
        public unsafe MProjectilePath Path
        {
            get
            {
                // Casts the native enum to MProjectilePath by numeric value, so each member of the
                // two enums must keep the same underlying number, or the grid shows the wrong path
                // kind and writes back the wrong one.
                return (MProjectilePath)((GetProjectileTemplate())->Path);
            }
            set
            {
                var path = Path;
                ((GetProjectileTemplate())->Path) = ((eoc.ProjectilePath)value);
                NotifyPropertyChanged("Path", path);
            }
        }

        /// <summary>
        /// Unlike PathOffset, the radius passes to and from the native field with no scaling.
        /// </summary>
        [DefaultValue(1f)]
        [Category("Projectile Path")]
        public unsafe float PathRadius
        {
            get
            {
                float result = ((GetProjectileTemplate())->PathRadius);
                return result;
            }
            set
            {
                var path = PathRadius;
                ((GetProjectileTemplate())->PathRadius) = (value);
                NotifyPropertyChanged("PathRadius", path);
            }
        }

        /// <summary>
        /// The grid shows and edits a whole percent while the native field keeps a fraction; a
        /// percent round-trips, e.g. 37 stores 0.37 and reads back as 37 after the rounding below.
        /// </summary>
        [DisplayName("Path Offset (in %)")]
        [Range(0, 100)]
        [DefaultValue(50)]
        [Category("Projectile Path")]
        public unsafe int PathOffset
        {
            get
            {
                // Multiplies the stored fraction by 100.0 in double precision before narrowing to
                // float, e.g. a stored 0.5 gives 50.
                float percent = (float)(((GetProjectileTemplate())->PathOffset) * 100.0);
                // Rounds half away from zero, so a stored fraction of 0.125 gives 12.5 and shows
                // as 13, and -0.125 shows as -13. Plain truncation would turn 0.999 into 99
                // instead of 100.
                var result = (percent > 0.0f ? (int)(percent + 0.5) : (int)(percent - 0.5));
                return result;
            }
            // Divides by 100.0 rather than 100 so the int is not cut by integer division: 50
            // stores 0.5, where 50 / 100 would store 0. The setter does no range check, so 150
            // stores 1.5 and reads back as 150.
            set
            {
                // The old value is read before the write so the change notice carries the value
                // being replaced.
                int path = PathOffset;
                ((GetProjectileTemplate())->PathOffset) = ((float)(value / 100.0));
                NotifyPropertyChanged("PathOffset", path);
            }
        }

        /// <summary>
        /// Range(1, 100) is metadata only; the setter itself writes any int, including 0 or
        /// negatives, straight to the native field.
        /// </summary>
        [Range(1, 100)]
        [DefaultValue(1)]
        [Category("Projectile Path")]
        public unsafe int PathRepeat
        {
            get
            {
                var result = ((GetProjectileTemplate())->PathRepeat);
                return result;
            }
            set
            {
                int path = PathRepeat;
                ((GetProjectileTemplate())->PathRepeat) = (value);
                NotifyPropertyChanged("PathRepeat", path);
            }
        }

        /// <summary>
        /// Reinterprets the base template pointer, which is valid because the constructor is always
        /// given a ProjectileTemplate pointer.
        /// </summary>
        public unsafe eoc.ProjectileTemplate* GetProjectileTemplate()
        {
            // Unlike GetClientProjectileTemplate, which wraps GetClientTemplate, every property in
            // this part reaches its field through GetTemplate.
            return (eoc.ProjectileTemplate*)GetTemplate();
        }
    }
}
