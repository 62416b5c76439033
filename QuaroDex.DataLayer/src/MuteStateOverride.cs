namespace QuaroDex.DataLayer
{
	/// <summary>
	/// Preview state of a track beside its Muted flag: Muted hides it from the preview, Unmuted
	/// shows it in the preview even when muted. Saved by name.
	/// </summary>
	public enum MuteStateOverride
	{
		Normal,
		Muted,
		Unmuted
	}
}
