namespace EoCPlugin
{
	public partial class CharacterVisualSetDialog
	{
		public void Update(double time, float deltaTime)
		{
		}
	}
}
