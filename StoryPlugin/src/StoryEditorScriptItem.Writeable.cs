namespace StoryPlugin
{
    public partial class StoryEditorScriptItem
    {
        /// <summary>
        /// A goal can be edited when its file is writeable, or does not exist yet.
        /// </summary>
        public void UpdateWriteable()
        {
            m_Writeable = string.IsNullOrEmpty(m_File) || !System.IO.File.Exists(m_File)
                || (System.IO.File.GetAttributes(m_File) & System.IO.FileAttributes.ReadOnly) == 0;
        }
    }
}
