using System.Runtime.InteropServices;

namespace DortaLor
{
    public abstract unsafe partial class MGameObjectTemplate
    {
        /// <summary>
        /// The name is the native template's: a rename writes it there.
        /// </summary>
        protected override bool DoRename(string newName)
        {
            ls.GameObjectTemplate* template = GetTemplate();
            if (template == null)
                return false;
            template->mName.mData = (sbyte*)Marshal.StringToHGlobalAnsi(newName ?? string.Empty);
            return true;
        }
    }
}
