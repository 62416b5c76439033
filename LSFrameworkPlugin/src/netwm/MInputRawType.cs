/*
 * Carries an ls.EInputRawType value in a public field set at construction.
 */
using System.Windows.Forms;

namespace netwm
{
    internal class MInputRawType
    {

        public ls.EInputRawType m_RawType;

        public MInputRawType(ls.EInputRawType type)
        {
            m_RawType = type;
        }
    }
}
