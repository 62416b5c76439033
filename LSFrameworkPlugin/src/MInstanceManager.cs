/*
 * Holds the resource and burn settings for level instances, and defines a save task named
 * "Instances". Running that task calls the owning manager's Save and passes its result straight
 * back.
 */
using System.Windows.Forms;
using AlnoTix;


namespace DortaLor
{
    public class InstanceProperties
    {
        public VisualResource m_Visual;
        public VisualResource m_DestroyVisual; 
        public EffectResource m_BurnEffect;

        public InstanceProperties()
        {
            m_Visual = null;
            m_DestroyVisual = null;
            m_BurnEffect = null;
        }
    }

    public class InstanceBurnProperties
    {
        public float m_BurnRadius;
        public float m_BurnTimeMin, m_BurnTimeMax;
        public float m_BurnFadeOut;

        public InstanceBurnProperties()
        {
        }
    }

    public class InstanceSaveTask : SaveTask
    {
        /// <summary>
        /// The manager whose Save does the actual work. It is set once by the constructor and never
        /// changed.
        /// </summary>
        MInstanceManager m_Owner;

        public InstanceSaveTask(MInstanceManager owner) : base("Instances")
        {
            m_Owner = owner;
        }

        /// <summary>
        /// Returns whatever the owner's Save returns, so this task succeeds or fails exactly as
        /// that call does.
        /// </summary>
        protected override bool Execute()
        {
            return m_Owner.Save();
        }

    }
    /// <summary>
    /// Keeps the instance batches of the level.
    /// </summary>
    public partial class MInstanceManager
    {
    }
}
