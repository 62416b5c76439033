using System.Collections.Generic;

namespace DortaLor
{
    public partial class Effect
    {
        private float m_TimeScaleFactor = 1.0f;

        /// <summary>
        /// An instance of the effect resource, loaded at once; it plays once given a preview panel.
        /// </summary>
        public Effect(EffectResource effectResource)
        {
            Initialize(effectResource);
        }

        /// <summary>
        /// How fast the effect plays (1 = real time).
        /// </summary>
        public unsafe float TimeScaleFactor
        {
            get
            {
                return m_TimeScaleFactor;
            }
            set
            {
                m_TimeScaleFactor = value;
                if (m_Effect != null)
                    fx.Globals.Effect_SetTimeScale(m_Effect, value);
            }
        }

        /// <summary>
        /// Applies the editor's settings (the play speed) to a freshly loaded effect.
        /// </summary>
        private unsafe void ApplyEffectParameters()
        {
            if (m_Effect != null)
                fx.Globals.Effect_SetTimeScale(m_Effect, m_TimeScaleFactor);
        }

        /// <summary>
        /// Wraps the effect's components (and their modules) again; a component keeps its
        /// collapsed state when it is still there under the same name.
        /// </summary>
        private unsafe void InitializeComponents()
        {
            Dictionary<string, bool> collapsed = new Dictionary<string, bool>();
            foreach (Component component in m_Components)
                collapsed[component.Name] = component.IsCollapsed;

            m_Components.Clear();
            if (m_Effect == null)
                return;

            int count = fx.Globals.Effect_GetComponentCount(m_Effect);
            for (int i = 0; i < count; ++i)
            {
                Component component = new Component(this, fx.Globals.Effect_GetComponent(m_Effect, i));
                bool wasCollapsed;
                if (collapsed.TryGetValue(component.Name, out wasCollapsed))
                    component.IsCollapsed = wasCollapsed;
                m_Components.Add(component);
            }
        }
    }

    public partial class Component
    {
        internal unsafe Component(Effect parent, lsfx.Component* component)
        {
            m_Parent = parent;
            m_EffectComponent = component;
            m_Modules = new List<Module>();
            int count = fx.Globals.Component_GetModuleCount(component);
            for (int i = 0; i < count; ++i)
                m_Modules.Add(new Module(this, fx.Globals.Component_GetModule(component, i)));
        }
    }

    public partial class Module
    {
        internal unsafe Module(Component parent, lsfx.Module* module)
        {
            m_Parent = parent;
            m_EffectModule = module;
            m_Attributes = new List<ModuleAttribute>();
            int count = fx.Globals.Module_GetAttributeCount(module);
            for (int i = 0; i < count; ++i)
                m_Attributes.Add(new ModuleAttribute(this, fx.Globals.Module_GetAttribute(module, i)));
        }
    }
}
