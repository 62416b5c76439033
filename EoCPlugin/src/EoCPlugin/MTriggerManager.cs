using System;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The controller of the level's triggers (saved as "triggers-&lt;level&gt;").
    /// </summary>
    public class MTriggerManager : MGameObjectController
    {
        private static MTriggerManager s_Instance;

        public static MTriggerManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MTriggerManager();
                return s_Instance;
            }
        }

        public override string Name
        {
            get { return "Triggers"; }
        }

        public override bool HasLocals
        {
            get { return true; }
        }

        public override bool HasGlobals
        {
            get { return true; }
        }

        private MTriggerManager()
        {
            DefaultXML = "triggers-";
            AddTemplateType("trigger");
            // A trigger of the level gets its gizmo when it is loaded, placed, copied or brought
            // back by an undo; its deletion destroys it.
            ObjectAdded += (sender, e) =>
            {
                MEoCTrigger trigger = RetrieveObject(e.AddedObjectUUID) as MEoCTrigger;
                if (trigger != null)
                    trigger.ReloadGizmo();
            };
        }

        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MEoCTrigger(owner, (ls.TriggerTemplate*)template, null);
        }

        /// <summary>
        /// Gizmos are released for each trigger before base.Clear empties Objects.
        /// </summary>
        public override void Clear()
        {
            foreach (Entity entity in Objects.Values)
            {
                MEoCTrigger trigger = entity as MEoCTrigger;
                if (trigger != null)
                    trigger.DestroyGizmo();
            }
            base.Clear();
        }

        /// <summary>
        /// Called each debug draw: keeps every trigger's visual in step with its shape.
        /// </summary>
        public void OnDrawDebug()
        {
            foreach (Entity entity in Objects.Values)
            {
                MEoCTrigger trigger = entity as MEoCTrigger;
                if (trigger != null)
                    trigger.UpdateTriggerVisuals(false);
            }
        }

        /// <summary>
        /// Makes a new trigger from the source's root template at the source's position and copies
        /// the source's settings onto it.
        /// </summary>
        public MEoCTrigger CloneTrigger(MEoCTrigger source, bool updateView)
        {
            MEoCTrigger clone = CreateObjectAt(source.RootTemplateId, source.Position, updateView, source.Global) as MEoCTrigger;
            if (clone != null)
                clone.CopyFrom(source);
            return clone;
        }
    }
}
