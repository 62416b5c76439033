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
    public class MProjectile : MEoCGameObjectTemplate
    {
        /// <summary>
        /// Wraps a native projectile template. All properties read and write through this pointer,
        /// so the native object must outlive this wrapper.
        /// </summary>
        public unsafe MProjectile(EntityController controller, eoc.ProjectileTemplate* _template)
            : base(controller, (GameObjects.GameObjectTemplate*)(_template))
        {
        }

        [DefaultValue("")]
        [Category("Projectile")]
        public unsafe float LifeTime
        {
            get
            {
                float result = GetProjectileTemplate()->LifeTime;
                return result;
            }
            set
            {
                // Reads the current value before overwriting the native field, because
                // NotifyPropertyChanged receives the previous value and would get the new one if
                // this ran after the write.
                float lifeTime = LifeTime;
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
                return (new string((sbyte*)((GetProjectileTemplate())->CastBone.c_str())));
            }
            set
            {
                sbyte* context = null;
                string castBone = CastBone;
                 // Converts the managed string into a char pointer that Assign copies into the
                 // native string.
                 context = (sbyte*)new MStringConverter(value).GetChar();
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
                return new string((sbyte*)((GetProjectileTemplate())->ImpactFX.Str));
            }
        }

        [DefaultValue("")]
        [Category("Projectile")]
        public unsafe string TrailFX
        {
            get
            {
                return new string((sbyte*)((GetProjectileTemplate())->TrailFX.Str));
            }
        }

        [DefaultValue(MProjectilePath.Linear)]
        [Category("Projectile Path")]
        public unsafe MProjectilePath Path
        {
            get
            {
                return (MProjectilePath)((GetProjectileTemplate())->Path);
            }
            set
            {
                var path = Path;
                ((GetProjectileTemplate())->Path) = ((eoc.ProjectilePath)value);
                NotifyPropertyChanged("Path", path);
            }
        }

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

        [DisplayName("Path Offset (in %)")]
        [Range(0, 100)]
        [DefaultValue(50)]
        [Category("Projectile Path")]
        public unsafe int PathOffset
        {
            get
            {
                float percent = (float)(((GetProjectileTemplate())->PathOffset) * 100.0);
                // Rounds half away from zero, so a stored fraction of 0.125 gives 12.5 and shows
                // as 13, and -0.125 shows as -13. Plain truncation would turn 0.999 into 99
                // instead of 100.
                var result = (percent > 0.0f ? (int)(percent + 0.5) : (int)(percent - 0.5));
                return result;
            }
            set
            {
                // The old value is read before the write so the change notice carries the value
                // being replaced.
                uint path = (uint)PathOffset;
                ((GetProjectileTemplate())->PathOffset) = ((float)(value / 100.0));
                NotifyPropertyChanged("PathOffset", path);
            }
        }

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
                uint path = (uint)PathRepeat;
                ((GetProjectileTemplate())->PathRepeat) = (value);
                NotifyPropertyChanged("PathRepeat", path);
            }
        }

        /// <summary>
        /// Hidden from the grid. The setter ignores assignments, so fade and opacity settings have
        /// no effect on projectiles. The same applies to the overrides below.
        /// </summary>
        [Browsable(false)]
        public override bool Fadeable
        {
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
            set
            {

            }
        }

        /// <summary>
        /// Fixed icon index for projectile templates in image lists.
        /// </summary>
        [Browsable(false)]
        public override int ImageIndex
        {
            get { return 32; }
        }

        public override unsafe void CopyFrom(MGameObjectTemplate temp)
        {
            base.CopyFrom(temp);
            // When temp is not a projectile, only the base template data is copied.
            var t = temp as MProjectile;
            if (t != null)
            {
                // Goes through the property setters, so each copied value also raises its change
                // notice.
                LifeTime = t.LifeTime;
                Speed = t.Speed;
                // The effect fields are copied as native values straight between templates, since
                // ImpactFX and TrailFX have no setters here. Acceleration, CastBone and the path
                // settings are not copied by this method.
                GetProjectileTemplate()->ImpactFX = t.GetProjectileTemplate()->ImpactFX;
                GetProjectileTemplate()->TrailFX = t.GetProjectileTemplate()->TrailFX;
            }
        }

        public override void ListDependencies(List<String> dependencyList)
        {
            base.ListDependencies(dependencyList);
            // Empty or null effect names are skipped, so a template with no effect adds no entry.
            if (!string.IsNullOrEmpty(ImpactFX))
            {
                dependencyList.Add("The template \"" + Name + "\", has a dependency on the effect resource \"" + ImpactFX + "\"");
            }
            if (!string.IsNullOrEmpty(TrailFX))
            {
                dependencyList.Add("The template \"" + Name + "\", has a dependency on the effect resource \"" + TrailFX + "\"");
            }
        }

        /// <summary>
        /// Reinterprets the base template pointer, which is valid because the constructor is always
        /// given a ProjectileTemplate pointer.
        /// </summary>
        public unsafe eoc.ProjectileTemplate* GetProjectileTemplate()
        {
            return (eoc.ProjectileTemplate*)GetTemplate();
        }

        /// <summary>
        /// Both paths hand the disposing flag to the base class. The marshal attribute keeps the
        /// flag as a one-byte bool.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {

                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
    }
}
