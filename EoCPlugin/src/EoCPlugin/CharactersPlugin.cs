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

        protected override AlnoTix.EntityPanel CreateListPanel()
        {
            return new CharactersPanel(Controller);
        }
    }

    /// <summary>
    /// The list of the level's characters.
    /// </summary>
    public class CharactersPanel : AlnoTix.EntityPanel
    {
        public CharactersPanel(AlnoTix.EntityController controller)
            : base(controller, null)
        {
        }
    }
}
