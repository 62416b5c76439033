/*
 * Declares an internal class that has no members or behaviour.
 */
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;

namespace EoCPlugin
{
    class MTranslatedStringConverter
    {

    }
}
