namespace wxml
{
	/// <summary>
	/// Priority of a voiced line; its value indexes the parallel attenuation and output references
	/// of WwiseProjectStateConstants (0 is P1_StoryDialog).
	/// </summary>
	public enum ESoundPriority
	{
		DialogImportant = 0
	}
}
