namespace MaterialGenerator
{
	///<summary>
	/// A class that generates HLSL code that can be compiled with DirectX10 SM4.0 Shaders
	///</summary>
	public class HLSLDX10CodeGenerator : ShaderCodeGenerator
	{
		#region Optional Overrides
		/// <summary>
		/// Output is DirectX 10 HLSL, never GLSL.
		/// </summary>
		public override bool IsGLSL()
		{
			return false;
		}

		/// <summary>
		/// This target carries no version number.
		/// </summary>
		public override string VersionNumber()
		{
			return "";
		}

		#endregion
	}
}
