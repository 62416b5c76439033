namespace VCPlugin.Panel.Presentation.Misc.Utils
{
}
