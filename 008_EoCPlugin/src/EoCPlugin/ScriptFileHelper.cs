namespace EoCPlugin
{
	/// <summary>
	/// Has no state and no behaviour beyond an empty constructor.
	/// </summary>
	public class ScriptFileHelper
	{
		#region Methods

		public ScriptFileHelper()
		{
			
		}

		#endregion
	}
}
