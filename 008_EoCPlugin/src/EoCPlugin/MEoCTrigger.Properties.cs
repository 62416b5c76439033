using System;
using System.ComponentModel;
using AlnoTix;
using BelraLor;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The settings of the trigger's type (kill, start, atmosphere, sound, region, camera...).
    /// Each applies to the trigger types named in its category; the grid hides the others.
    /// </summary>
    public partial class MEoCTrigger
    {
        private ETriggerType m_TriggerType;
        private bool m_Visible = true;
        private MEntityGizmo m_CameraRotateGizmo;
        private float m_Damage;
        private int m_Player;
        private string m_Atmosphere = string.Empty;
        private float m_FadeTime;
        private string m_Region = string.Empty;
        private string m_PointSound = string.Empty;
        private string m_SoundResource = string.Empty;
        private float m_AttenuationScale;
        private string m_MusicResource = string.Empty;
        private string m_AmbientResource = string.Empty;
        private string m_EnterEvent = string.Empty;
        private string m_LeaveEvent = string.Empty;
        private float m_Occlusion;
        private int m_AuxBus1;
        private int m_AuxBus2;
        private int m_AuxBus3;
        private bool m_ShroudGen;
        private bool m_CameraLock;
        private float m_FOV;
        private int m_Team;

        public unsafe MEoCTrigger(EntityController controller, ls.TriggerTemplate* clientTemplate, ls.TriggerTemplate* serverTemplate)
            : base(controller, (ls.GameObjectTemplate*)clientTemplate, (ls.GameObjectTemplate*)serverTemplate)
        {
        }

        [Category("Trigger")]
        public ETriggerType TriggerType
        {
            get { return m_TriggerType; }
            set
            {
                ETriggerType old = m_TriggerType;
                m_TriggerType = value;
                NotifyPropertyChanged("TriggerType", old);
                ReloadGizmo();
            }
        }

        [Category("Trigger: Start")]
        public float Damage
        {
            get { return m_Damage; }
            set
            {
                float old = m_Damage;
                m_Damage = value;
                NotifyPropertyChanged("Damage", old);
            }
        }

        [Category("Trigger: Kill")]
        public int Player
        {
            get { return m_Player; }
            set
            {
                int old = m_Player;
                m_Player = value;
                NotifyPropertyChanged("Player", old);
            }
        }

        [Category("Trigger: Atmosphere")]
        public string Atmosphere
        {
            get { return m_Atmosphere; }
            set
            {
                string old = m_Atmosphere;
                m_Atmosphere = value;
                NotifyPropertyChanged("Atmosphere", old);
            }
        }

        [Category("Trigger: Atmosphere")]
        public float FadeTime
        {
            get { return m_FadeTime; }
            set
            {
                float old = m_FadeTime;
                m_FadeTime = value;
                NotifyPropertyChanged("FadeTime", old);
            }
        }

        [Category("Trigger: Region")]
        public string Region
        {
            get { return m_Region; }
            set
            {
                string old = m_Region;
                m_Region = value;
                NotifyPropertyChanged("Region", old);
            }
        }

        [Category("Trigger: SoundVolume")]
        public string PointSound
        {
            get { return m_PointSound; }
            set
            {
                string old = m_PointSound;
                m_PointSound = value;
                NotifyPropertyChanged("PointSound", old);
            }
        }

        [Category("Trigger: PointSoundDummy")]
        public string SoundResource
        {
            get { return m_SoundResource; }
            set
            {
                string old = m_SoundResource;
                m_SoundResource = value;
                NotifyPropertyChanged("SoundResource", old);
            }
        }

        [Category("Trigger: PointSoundDummy")]
        public float AttenuationScale
        {
            get { return m_AttenuationScale; }
            set
            {
                float old = m_AttenuationScale;
                m_AttenuationScale = value;
                NotifyPropertyChanged("AttenuationScale", old);
            }
        }

        [Category("Trigger: Region")]
        public string MusicResource
        {
            get { return m_MusicResource; }
            set
            {
                string old = m_MusicResource;
                m_MusicResource = value;
                NotifyPropertyChanged("MusicResource", old);
            }
        }

        [Category("Trigger: Region")]
        public string AmbientResource
        {
            get { return m_AmbientResource; }
            set
            {
                string old = m_AmbientResource;
                m_AmbientResource = value;
                NotifyPropertyChanged("AmbientResource", old);
            }
        }

        [Category("Trigger: Event")]
        public string EnterEvent
        {
            get { return m_EnterEvent; }
            set
            {
                string old = m_EnterEvent;
                m_EnterEvent = value;
                NotifyPropertyChanged("EnterEvent", old);
            }
        }

        [Category("Trigger: Event")]
        public string LeaveEvent
        {
            get { return m_LeaveEvent; }
            set
            {
                string old = m_LeaveEvent;
                m_LeaveEvent = value;
                NotifyPropertyChanged("LeaveEvent", old);
            }
        }

        [Category("Trigger: Region")]
        public float Occlusion
        {
            get { return m_Occlusion; }
            set
            {
                float old = m_Occlusion;
                m_Occlusion = value;
                NotifyPropertyChanged("Occlusion", old);
            }
        }

        [Category("Trigger: Region")]
        public int AuxBus1
        {
            get { return m_AuxBus1; }
            set
            {
                int old = m_AuxBus1;
                m_AuxBus1 = value;
                NotifyPropertyChanged("AuxBus1", old);
            }
        }

        [Category("Trigger: Region")]
        public int AuxBus2
        {
            get { return m_AuxBus2; }
            set
            {
                int old = m_AuxBus2;
                m_AuxBus2 = value;
                NotifyPropertyChanged("AuxBus2", old);
            }
        }

        [Category("Trigger: Region")]
        public int AuxBus3
        {
            get { return m_AuxBus3; }
            set
            {
                int old = m_AuxBus3;
                m_AuxBus3 = value;
                NotifyPropertyChanged("AuxBus3", old);
            }
        }

        [Category("Trigger: Region")]
        public bool ShroudGen
        {
            get { return m_ShroudGen; }
            set
            {
                bool old = m_ShroudGen;
                m_ShroudGen = value;
                NotifyPropertyChanged("ShroudGen", old);
            }
        }

        [Category("Trigger: CameraLocking")]
        public bool CameraLock
        {
            get { return m_CameraLock; }
            set
            {
                bool old = m_CameraLock;
                m_CameraLock = value;
                NotifyPropertyChanged("CameraLock", old);
            }
        }

        [Category("Trigger: Spectator")]
        public float FOV
        {
            get { return m_FOV; }
            set
            {
                float old = m_FOV;
                m_FOV = value;
                NotifyPropertyChanged("FOV", old);
            }
        }

        [Category("Trigger: Start")]
        public int Team
        {
            get { return m_Team; }
            set
            {
                int old = m_Team;
                m_Team = value;
                NotifyPropertyChanged("Team", old);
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
            if (!Guid.TryParse(pointSound, out guid))
                return;
            Entity entity;
            if (MTriggerManager.Instance.Objects.TryGetValue(guid, out entity))
            {
                MEoCTrigger trigger = entity as MEoCTrigger;
                if (trigger != null && trigger != this)
                    MTriggerManager.Instance.AddModifiedFile((Path)trigger.FileName);
            }
        }
    }
}
