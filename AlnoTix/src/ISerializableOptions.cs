/*
 * Base class for option sets, with empty overridable hooks run as the options dialog opens and
 * closes.
 */
namespace AlnoTix
{
    public class ISerializableOptions
    {
        public virtual void OptionsDialogOpening()
        {
        }
        public virtual void OptionsDialogClosing()
        {
        }
    }
}
