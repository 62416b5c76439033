namespace QuaroDex.DataLayer.Module
{
	/// <summary>
	/// How the game combines the parameters exposed by a module attribute with its value; read by
	/// name from the 'operation' attribute.
	/// </summary>
	public enum ExposingParametersOperations
	{
		Add,
		Multiply
	}
}
