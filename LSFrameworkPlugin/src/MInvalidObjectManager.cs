/*
 * A lazily created singleton controller that reports no globals or locals and turns each template
 * it is given into an MInvalidObject; its load step empties the CommandService.
 */
using AlnoTix;

namespace DortaLor
{
    public class MInvalidObjectManager : MGameObjectController, System.IDisposable
    {
        protected static MInvalidObjectManager s_Instance;
        public static MInvalidObjectManager Instance
        {
            get
            {
                // The protected constructor leaves this getter as the only outside way to get the
                // object; the first read creates it.
                if (s_Instance == null) s_Instance = new MInvalidObjectManager();
                return s_Instance;
            }
        }
        public override string Name => "Invalid Object Manager";
        public override bool HasGlobals => false;
        public override bool HasLocals => false;
        public override void Clear() { base.Clear(); }

        protected MInvalidObjectManager() { }

        /// <summary>
        /// Keeps the level's objects of the types that no controller makes (LoadLocals).
        /// </summary>
        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            return new MInvalidObject(owner, template);
        }
        public override void DoLoad()
        {
            CommandService service = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
            service.Clear();
        }
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool b)
        {
        }
        /// <summary>
        /// It is declared with new, so a call through an MGameObjectController reference reaches
        /// the base Dispose, not this one.
        /// </summary>
        public new void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
