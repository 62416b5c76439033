namespace DortaLor
{
    /// <summary>
    /// A script resource: a game script file, known by its extension (.gameScript, .charScript,
    /// .itemScript).
    /// </summary>
    public class ScriptResource : Resource
    {
        public unsafe ScriptResource(ResourceManager resourceManager, ls.Resource* resource)
            : base(resource)
        {
        }

        /// <summary>
        /// The extension of the source file, with its dot.
        /// </summary>
        public string Extension
        {
            get { return System.IO.Path.GetExtension(SourceFile); }
        }

        public override string TypeId
        {
            get { return "ScriptResource"; }
        }

        /// <summary>
        /// Opens script resources in their editor while the game's script plugin runs.
        /// </summary>
        public static IScriptResourceEditorCreator EditorCreator { get; set; }

        public override bool HasEditor
        {
            get { return EditorCreator != null; }
        }
    }
}
