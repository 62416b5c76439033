/*
 * Exposes the trigger's kind-specific settings as grid properties backed by keyed game values on
 * the trigger template. Every setter reads the current value first, then writes the new one with
 * SetGameValue, then raises NotifyPropertyChanged with the old value, so listeners see both
 * values. Changing TriggerType also reloads the gizmo, and changing Team recolours it. Two private
 * helpers keep other editor objects in step with the trigger: one places the camera rotation gizmo
 * on the trigger, the other marks a named point sound trigger's file as modified.
 */
using System;
using System.ComponentModel;
using AlnoTix;
using BelraLor;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The settings of the trigger's type (kill, start, atmosphere, sound, region, camera...).
    /// Each applies to the trigger types named in its category; the grid hides the others. The
    /// type and its settings are game values of the trigger's engine template, as the other
    /// templates' game values are.
    /// </summary>
    public partial class MEoCTrigger
    {
        private bool m_Visible = true;
        /// <summary>
        /// PlaceCameraRotationGizmo does nothing while this field is null.
        /// </summary>
        private MEntityGizmo m_CameraRotateGizmo;

        /// <summary>
        /// Casts the trigger-specific templates to the general game object template type the base
        /// takes; the client template comes first and the server template second.
        /// </summary>
        public unsafe MEoCTrigger(EntityController controller, ls.TriggerTemplate* clientTemplate, ls.TriggerTemplate* serverTemplate)
            : base(controller, (ls.GameObjectTemplate*)clientTemplate, (ls.GameObjectTemplate*)serverTemplate)
        {
        }

        /// <summary>
        /// RefreshProperties.All makes the grid query every property again after a type change, so
        /// EditPropertyInfo runs again and the shown kind-specific settings follow the new type.
        /// </summary>
        [Category("Trigger")]
        [RefreshProperties(RefreshProperties.All)]
        public ETriggerType TriggerType
        {
            // The type is stored as an int under "TriggerType"; with no stored value it reads back
            // as the enum member whose value is 0.
            get { return (ETriggerType)GetInt("TriggerType", 0); }
            set
            {
                // The old value is taken before the write, because reading TriggerType afterwards
                // would already return the new one.
                ETriggerType old = TriggerType;
                SetGameValue("TriggerType", (int)value);
                NotifyPropertyChanged("TriggerType", old);
                // Runs after the write, so the reloaded gizmo is built for the new type.
                ReloadGizmo();
            }
        }

        [Category("TriggerType: Start")]
        public float Damage
        {
            get { return GetFloat("Damage", 0.0f); }
            set
            {
                float old = Damage;
                SetGameValue("Damage", value);
                NotifyPropertyChanged("Damage", old);
            }
        }

        [Category("TriggerType: Kill")]
        public int Player
        {
            get { return GetInt("Player", 0); }
            set
            {
                int old = Player;
                SetGameValue("Player", value);
                NotifyPropertyChanged("Player", old);
            }
        }

        [Category("TriggerType: Atmosphere")]
        public string Atmosphere
        {
            get { return GetString("Atmosphere"); }
            set
            {
                string old = Atmosphere;
                // A null value is stored as an empty string, so this setter never writes null; the
                // other string settings below do the same.
                SetGameValue("Atmosphere", value ?? string.Empty);
                NotifyPropertyChanged("Atmosphere", old);
            }
        }

        [Category("TriggerType: Atmosphere")]
        public float FadeTime
        {
            get { return GetFloat("FadeTime", 0.0f); }
            set
            {
                float old = FadeTime;
                SetGameValue("FadeTime", value);
                NotifyPropertyChanged("FadeTime", old);
            }
        }

        [Category("TriggerType: Event")]
        public string Region
        {
            get { return GetString("Region"); }
            set
            {
                string old = Region;
                SetGameValue("Region", value ?? string.Empty);
                NotifyPropertyChanged("Region", old);
            }
        }

        [Category("TriggerType: SoundVolume")]
        public string PointSound
        {
            get { return GetString("PointSound"); }
            set
            {
                string old = PointSound;
                SetGameValue("PointSound", value ?? string.Empty);
                NotifyPropertyChanged("PointSound", old);
            }
        }

        [Category("TriggerType: PointSoundDummy")]
        public string SoundResource
        {
            get { return GetString("SoundResource"); }
            set
            {
                string old = SoundResource;
                SetGameValue("SoundResource", value ?? string.Empty);
                NotifyPropertyChanged("SoundResource", old);
            }
        }

        [Category("TriggerType: PointSoundDummy")]
        public float AttenuationScale
        {
            get { return GetFloat("AttenuationScale", 0.0f); }
            set
            {
                float old = AttenuationScale;
                SetGameValue("AttenuationScale", value);
                NotifyPropertyChanged("AttenuationScale", old);
            }
        }

        [Category("TriggerType: Region")]
        public string MusicResource
        {
            get { return GetString("MusicResource"); }
            set
            {
                string old = MusicResource;
                SetGameValue("MusicResource", value ?? string.Empty);
                NotifyPropertyChanged("MusicResource", old);
            }
        }

        [Category("TriggerType: Region")]
        public string AmbientResource
        {
            get { return GetString("AmbientResource"); }
            set
            {
                string old = AmbientResource;
                SetGameValue("AmbientResource", value ?? string.Empty);
                NotifyPropertyChanged("AmbientResource", old);
            }
        }

        [Category("TriggerType: Event2")]
        public string EnterEvent
        {
            get { return GetString("EnterEvent"); }
            set
            {
                string old = EnterEvent;
                SetGameValue("EnterEvent", value ?? string.Empty);
                NotifyPropertyChanged("EnterEvent", old);
            }
        }

        [Category("TriggerType: Event2")]
        public string LeaveEvent
        {
            get { return GetString("LeaveEvent"); }
            set
            {
                string old = LeaveEvent;
                SetGameValue("LeaveEvent", value ?? string.Empty);
                NotifyPropertyChanged("LeaveEvent", old);
            }
        }

        [Category("TriggerType: Region")]
        public float Occlusion
        {
            get { return GetFloat("Occlusion", 0.0f); }
            set
            {
                float old = Occlusion;
                SetGameValue("Occlusion", value);
                NotifyPropertyChanged("Occlusion", old);
            }
        }

        [Category("TriggerType: Region")]
        public int AuxBus1
        {
            get { return GetInt("AuxBus1", 0); }
            set
            {
                int old = AuxBus1;
                SetGameValue("AuxBus1", value);
                NotifyPropertyChanged("AuxBus1", old);
            }
        }

        [Category("TriggerType: Region")]
        public int AuxBus2
        {
            get { return GetInt("AuxBus2", 0); }
            set
            {
                int old = AuxBus2;
                SetGameValue("AuxBus2", value);
                NotifyPropertyChanged("AuxBus2", old);
            }
        }

        [Category("TriggerType: Region")]
        public int AuxBus3
        {
            get { return GetInt("AuxBus3", 0); }
            set
            {
                int old = AuxBus3;
                SetGameValue("AuxBus3", value);
                NotifyPropertyChanged("AuxBus3", old);
            }
        }

        [Category("TriggerType: Event")]
        public bool ShroudGen
        {
            get { return GetBool("ShroudGen", false); }
            set
            {
                bool old = ShroudGen;
                SetGameValue("ShroudGen", value);
                NotifyPropertyChanged("ShroudGen", old);
            }
        }

        [Category("TriggerType: Event")]
        public bool CameraLock
        {
            get { return GetBool("CameraLock", false); }
            set
            {
                bool old = CameraLock;
                SetGameValue("CameraLock", value);
                NotifyPropertyChanged("CameraLock", old);
            }
        }

        [Category("TriggerType: Spectator")]
        public float FOV
        {
            get { return GetFloat("FOV", 0.0f); }
            set
            {
                float old = FOV;
                SetGameValue("FOV", value);
                NotifyPropertyChanged("FOV", old);
            }
        }

        [Category("TriggerType: Start")]
        public int Team
        {
            get { return GetInt("Team", 0); }
            set
            {
                int old = Team;
                SetGameValue("Team", value);
                NotifyPropertyChanged("Team", old);
                // Called after the write, so the gizmo colour is picked from the new team.
                UpdateGizmoColor();
            }
        }

        /// <summary>
        /// Teleport triggers show where the camera looks after the teleport: the gizmo sits on
        /// the trigger.
        /// </summary>
        private void PlaceCameraRotationGizmo()
        {
            if (m_CameraRotateGizmo != null)
            {
                // Copies the trigger's position and its rotation from TransformProp.Rotate onto
                // the gizmo.
                m_CameraRotateGizmo.Position = Position;
                m_CameraRotateGizmo.Rotation = TransformProp.Rotate;
            }
        }

        /// <summary>
        /// A sound volume that moves changes the point sound trigger it names: its file is saved
        /// with the volume.
        /// </summary>
        private void RefreshPointSoundTriggerPositions(string pointSound)
        {
            Guid guid;
            // The value must be GUID text; anything else, including an empty string, returns
            // without effect.
            if (!Guid.TryParse(pointSound, out guid))
                return;
            Entity entity;
            // Only an object registered with the trigger manager under that GUID is affected; an
            // unknown GUID changes nothing.
            if (MTriggerManager.Instance.Objects.TryGetValue(guid, out entity))
            {
                MEoCTrigger trigger = entity as MEoCTrigger;
                // Other entity types and the trigger itself are skipped, so only a different
                // MEoCTrigger has its file queued as modified.
                if (trigger != null && trigger != this)
                    MTriggerManager.Instance.AddModifiedFile((Path)trigger.FileName);
            }
        }
    }
}
