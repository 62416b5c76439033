/*
 * A lazily created singleton controller for light entities. The private constructor sets the
 * default XML prefix and registers the "light" template type. CreateObject then builds an
 * MPointLight for each template the base controller hands it. Clear tears down each point light's
 * gizmo and selection visual before the base empties the object collection. Globals and locals are
 * both reported as absent.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using AlnoTix;

namespace DortaLor
{
    public class MLightManager : MGameObjectController, IDisposable
    {
        #region Singleton

        private static MLightManager s_Instance = null;

        public static MLightManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new MLightManager();
                }
                return s_Instance;
            }
        }

        #endregion

        public override string Name
        {
            get
            {
                return "Light manager";
            }
        }

        public override bool HasGlobals
        {
            get
            {
                return false;
            }
        }

        public override bool HasLocals
        {
            get
            {
                return false;
            }
        }

        public override void Clear()
        {
            // The "as" cast skips entries that are not MPointLight, so other entity kinds are left
            // to the base clear.
            foreach (Entity obj in Objects.Values)
            {
                MPointLight light = obj as MPointLight;

                if (light != null)
                {
                    light.DestroyGizmo();
                    light.UnLoadSelectionVisual();
                }
            }

            // Runs last so Objects still holds the lights while their visuals are removed.
            base.Clear();
        }

        private MLightManager()
            : base()
        {
            DefaultXML = "lights-";
            AddTemplateType("light");
        }

        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MPointLight(owner, template, null);
        }

        protected virtual void Dispose(bool b)
        {
        }

        public new void Dispose()
        {
            // The finalizer is suppressed after the Dispose(bool) call.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
