namespace WorldOutlinerPlugin.WorldOutliner
{
	/// <summary>Enumerates the blockable operations.</summary>
	public enum EBlockableOperations : uint
	{
		/// <summary>Blocks the selection commands.</summary>
		EBlockableOperations_SelectionCommands = 0x0001,

		/// <summary>Blocks the selection manager.</summary>
		EBlockableOperations_SelectionManager = 0x0002,

		/// <summary>Blocks conversion of a statically placed entity to a raw entity.</summary>
		EBlockableOperations_EntityConversion = 0x0004,

		/// <summary>Blocks the deletion of a raw statically placed entity.</summary>
		EBlockableOperations_SingleEntityDeletion = 0x0008
	}
}
