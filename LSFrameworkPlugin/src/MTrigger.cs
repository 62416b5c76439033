/*
 * Abstract managed base for trigger objects built on a game-object template. It views the client
 * and server templates as trigger templates. GetTriggerTemplate prefers the client template and
 * falls back to the server one. Dispose passes its flag on to the base class.
 */
using System.Runtime.InteropServices;

namespace DortaLor
{
    /// <summary>
    /// Wraps ISTrigger.cs in a nice managed type.
    /// </summary>
    public abstract class MTrigger : MGameObjectTemplate
    {
        public abstract void UpdateTriggerVisuals(bool forceShow);

        unsafe public MTrigger(AlnoTix.EntityController controller, 
            ls.GameObjectTemplate* clientTemplate, 
            ls.GameObjectTemplate* serverTemplate)
            : base(controller, clientTemplate, serverTemplate)
        {

        }

        unsafe public ls.TriggerTemplate* GetClientTriggerTemplate()
        {
            // A pointer cast only reinterprets the address; it does not check the native type.
            return (ls.TriggerTemplate*)GetClientTemplate();
        }

        unsafe public ls.TriggerTemplate* GetServerTriggerTemplate()
        {
            return (ls.TriggerTemplate*)GetServerTemplate();
        }

        /// <summary>
        /// Returns null only when both templates are null.
        /// </summary>
        unsafe public ls.TriggerTemplate* GetTriggerTemplate()
        {
            ls.TriggerTemplate* result;
            result = GetClientTriggerTemplate();
            if (result != null)
            {
                return result;
            }
            return GetServerTriggerTemplate();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                // The try block is empty, so the finally block always calls base.Dispose(true) on
                // the disposing path.
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
