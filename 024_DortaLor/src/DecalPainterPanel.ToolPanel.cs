using System;

namespace DortaLor
{
    public partial class DecalPainterPanel
    {
        public void Save()
        {
            OnSaveAllRequested(this, EventArgs.Empty);
        }
    }
}
