/*
 * Event data holding a boxed level template id, initially Guid.Empty.
 */
using System;

namespace AlnoTix
{
    public class LevelTemplateLoadedEventArgs : EventArgs
    {
        public ValueType m_LevelTemplateId = Guid.Empty;
    }
}
