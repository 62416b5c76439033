using System;

namespace DortaLor
{
    public partial class ResourceManager
    {
        /// <summary>
        /// Raised with the effect resource as sender after a compiled effect was reloaded, so open
        /// effect instances can pick up the new data.
        /// </summary>
        public event EventHandler EffectReloaded;

        /// <summary>
        /// Reloads an effect resource after its compiled file was rewritten.
        /// </summary>
        public void UpdateEffectResource(EffectResource resource)
        {
            if (resource == null)
                throw new ArgumentNullException("resource");

            resource.Reload();
            EffectReloaded?.Invoke(resource, EventArgs.Empty);
        }
    }
}
