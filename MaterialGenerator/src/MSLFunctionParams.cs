using System.Collections.Generic;

namespace MaterialGenerator
{
	// MSLFunctionParams are designed to handle the output of Metal Shader 
	// Language function parameter lists, which have three states (inputs, 
	// outputs, and the same variable being both an input and an output).  Every
	// other shader lanugage can have singular inputs and outputs, so this class
	// is Metal-specific.
	public class MSLFunctionParams
	{
		/// <summary>
		/// ShaderVariable is used as a set key, so duplicates are detected by its own equality,
		/// which decides whether AddVariable reports false.
		/// </summary>
		public HashSet<ShaderVariable> Variables = new HashSet<ShaderVariable>();

		public MSLFunctionParams()
		{
		}

		/// <summary>
		/// Returns false when an equal variable is already present. The semantic is always null.
		/// </summary>
		public bool AddVariable(Types type, string name)
		{
			return Variables.Add(new ShaderVariable(type, name, null));
		}
    }
}
