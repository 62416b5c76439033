using System;
using System.Reflection;
using AlnoTix;
using BelraLor;

namespace EoCPlugin
{
    /// <summary>
    /// Management class for AI bound data
    /// </summary>
    public partial class AIBoundData : IDisposable
    {

        // Index of AI bound type
        int m_Type;

        // Min position of the AIBoundData
        Vector3 m_Min;

        // Max position of the AIBoundData
        Vector3 m_Max;

        // Radius of the AIBoundData
        float m_Radius;

        // Height of the AIBoundData
        float m_Height;

        // Indicates whether this object is a character or not
        bool m_Character;

        // Indicates if the object contains valid information
        bool m_ValidData;

        /// <summary>
        /// Raised after every setter and after UpdateVisualData, even when the new value equals the
        /// old one.
        /// </summary>
        public event EventHandler DataModified;

        /// <summary>
        /// Reads the bound of the template; Apply writes the edited values back to it.
        /// </summary>
        public AIBoundData(MEoCGameObjectTemplate template, bool isCharacter)
        {
            m_Template = template;
            m_Character = isCharacter;
            m_Type = template.AIBoundType;
            m_Min = template.AIBoundMin;
            m_Max = template.AIBoundMax;
            m_Radius = template.AIBoundRadius;
            m_Height = template.AIBoundHeight;
            // A template that has a bound keeps it: visual data no longer overwrites it.
            m_ValidData = m_Radius != 0.0f || m_Height != 0.0f;
        }

        public int Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                this.m_Type = value;
                // Call event manually (it's not possible with auto generated code :(
                EventArgs e = new EventArgs();
                // The handler is copied first so a subscriber removed between the null check and
                // the call cannot cause a null invocation.
                EventHandler handler = CanRaiseEvents ? DataModified : null;
                if (handler != null) handler(this, e);
            }
        }

        public bool IsCharacter
        {
            get
            {
                return m_Character;
            }
        }

        public Vector3 Min
        {
            get
            {
                return this.m_Min;
            }
            set
            {
                // Setting the whole vector raises one event, whereas setting the three components
                // one by one raises three.
                this.m_Min = value;
                // Call event manually (it's not possible with auto generated code :(
                EventArgs e = new EventArgs();
                EventHandler handler = CanRaiseEvents ? DataModified : null;
                if (handler != null) handler(this, e);
            }
        }
        public float MinX
        {
            get
            {
                return this.m_Min.X;
            }
            set
            {
                this.m_Min.X = value;
                // Call event manually (it's not possible with auto generated code :(
                EventArgs e = new EventArgs();
                EventHandler handler = CanRaiseEvents ? DataModified : null;
                if (handler != null) handler(this, e);
            }
        }
        public float MinY
        {
            get
            {
                return this.m_Min.Y;
            }
            set
            {
                this.m_Min.Y = value;
                // Call event manually (it's not possible with auto generated code :(
                EventArgs e = new EventArgs();
                EventHandler handler = CanRaiseEvents ? DataModified : null;
                if (handler != null) handler(this, e);
            }
        }
        public float MinZ
        {
            get
            {
                return this.m_Min.Z;
            }
            set
            {
                this.m_Min.Z = value;
                // Call event manually (it's not possible with auto generated code :(
                EventArgs e = new EventArgs();
                EventHandler handler = CanRaiseEvents ? DataModified : null;
                if (handler != null) handler(this, e);
            }
        }
        public Vector3 Max
        {
            get
            {
                return this.m_Max;
            }
            set
            {
                this.m_Max = value;
                // Call event manually (it's not possible with auto generated code :(
                EventArgs e = new EventArgs();
                EventHandler handler = CanRaiseEvents ? DataModified : null;
                if (handler != null) handler(this, e);
            }
        }
        public float MaxX
        {
            get
            {
                return this.m_Max.X;
            }
            set
            {
                this.m_Max.X = value;
                // Call event manually (it's not possible with auto generated code :(
                EventArgs e = new EventArgs();
                EventHandler handler = CanRaiseEvents ? DataModified : null;
                if (handler != null) handler(this, e);
            }
        }
        public float MaxY
        {
            get
            {
                return this.m_Max.Y;
            }
            set
            {
                this.m_Max.Y = value;
                // Call event manually (it's not possible with auto generated code :(
                EventArgs e = new EventArgs();
                EventHandler handler = CanRaiseEvents ? DataModified : null;
                if (handler != null) handler(this, e);
            }
        }
        public float MaxZ
        {
            get
            {
                return this.m_Max.Z;
            }
            set
            {
                this.m_Max.Z = value;
                // Call event manually (it's not possible with auto generated code :(
                EventArgs e = new EventArgs();
                EventHandler handler = CanRaiseEvents ? DataModified : null;
                if (handler != null) handler(this, e);
            }
        }
        public float Radius
        {
            get
            {
                return this.m_Radius;
            }
            set
            {
                this.m_Radius = value;
                // Call event manually (it's not possible with auto generated code :(
                EventArgs e = new EventArgs();
                EventHandler handler = CanRaiseEvents ? DataModified : null;
                if (handler != null) handler(this, e);
            }
        }
        public float Height
        {
            get
            {
                return this.m_Height;
            }
            set
            {
                this.m_Height = value;
                // Call event manually (it's not possible with auto generated code :(
                EventArgs e = new EventArgs();
                EventHandler handler = CanRaiseEvents ? DataModified : null;
                if (handler != null) handler(this, e);
            }
        }

        public void SetProperty(string propertyName, object value)
        {
            // Reflection is used to check if the property exists
            PropertyInfo pi = this.GetType().GetProperty(propertyName);
            // An unknown property name is silently ignored, so no command is recorded.
            if (null != pi)
            {
                // Get old value of the property
                object oldValue = pi.GetValue(this, null);
                // Skip if both are equal
                if( !value.Equals(oldValue) )
                {
                    // Create operation for the change
                    CommandService cs = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
                    // StartCommand, AddOperationToCurrentCommand and StopCommand must run in this
                    // order so the operation lands in its own undoable command. The old value is
                    // passed along so undo can restore it.
                    cs.StartCommand(new PropertyCommand(propertyName));
                    cs.AddOperationToCurrentCommand(new PropertyOperation(this, propertyName, value, oldValue));
                    cs.StopCommand();
                }
            }
        }

        /// <summary>
        /// Copies every field to the template in one go, so edits made through the setters reach
        /// the template only when this runs.
        /// </summary>
        public void Apply()
        {
            m_Template.AIBoundType = (byte)m_Type;
            m_Template.AIBoundMin = m_Min;
            m_Template.AIBoundMax = m_Max;
            // Only the low 8 bits of the type index are kept, so an index of 300 is stored as 44.
            m_Template.AIBoundRadius = m_Radius;
            m_Template.AIBoundHeight = m_Height;
        }

        private MEoCGameObjectTemplate m_Template;

        /// <summary>
        /// Defaults come from the visual bound only on the first call. Later calls keep values the
        /// user has already edited but still raise DataModified so listeners refresh.
        /// </summary>
        public unsafe void UpdateVisualData(GameObjects.Bound* visualBound)
        {
            if( m_ValidData == false )
            {
                // The fields are written directly instead of through the setters, so one event is
                // raised at the end instead of one per field.
                m_Max = new Vector3(visualBound->Max.x, visualBound->Max.y, visualBound->Max.z);
                m_Min = new Vector3(visualBound->Min.x, visualBound->Min.y, visualBound->Min.z);
                // The AI radius is half the visual radius, so a visual radius of 4 gives 2.
                m_Radius = visualBound->Radius * 0.5f;
                // The height spans the visual bound along Y, so Min.y 1 and Max.y 3.5 give 2.5.
                m_Height = visualBound->Max.y - visualBound->Min.y;
                // This stops later calls from overwriting the values.
                m_ValidData = true;
            }
            // Call event manually (it's not possible with auto generated code :(
            EventArgs e = new EventArgs();
            EventHandler handler = CanRaiseEvents ? DataModified : null;
            if (handler != null) handler(this, e);
        }

        #region IDisposable Members

        /// <summary>
        /// Holds no resources to release. It is virtual so derived classes can add cleanup.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            // GC.SuppressFinalize skips finalization after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
