/*
 * Abstract class holding only an empty constructor, so only derived types can be instantiated.
 */
using System.Windows.Forms;

using AlnoTix;
using BelraLor.Controls;
using BelraLor.Commands;
using DortaLor;

using WeifenLuo.WinFormsUI.Docking;
using BelraLor;

namespace EoCPlugin
{
    public abstract class SkillListNativeListConverter
    {
        public SkillListNativeListConverter()
        {
        }
    }
}
