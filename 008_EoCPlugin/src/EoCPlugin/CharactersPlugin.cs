namespace EoCPlugin
{
    /// <summary>
    /// The characters of the level: a toolbar button shows the characters panel.
    /// </summary>
    public class CharactersPlugin : GameObjectListPlugin
    {
        protected override DortaLor.MGameObjectController Controller
        {
            get { return MCharacterManager.Instance; }
        }

        protected override string Title
        {
            get { return "Characters"; }
        }
    }
}
