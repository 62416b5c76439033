/*
 * Compiles a base-class field into a single using line naming the base class, or writes nothing
 * when the field has no content. The constructor rejects any field that is not a
 * BaseClassStatObjectField, so the casts in both Compile overloads hold.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field
{
	[ModelType(typeof(BaseClassStatObjectField))]
	public sealed class BaseClassStatObjectFieldCompiler : StatObjectFieldCompiler
	{
		private static readonly string usingTag = "using";

		public BaseClassStatObjectFieldCompiler(StatObjectField statObjectField)
			: base(statObjectField)
		{
			if (!(statObjectField is BaseClassStatObjectField))
				throw new InvalidDataException("statObjectField");
		}

		public override void Compile(StreamWriter streamWriter)
		{
			var baseClassStatObjectField = (BaseClassStatObjectField)statObjectField;

			if (baseClassStatObjectField.IsContentEmpty)
				return;

			streamWriter.WriteLine(string.Format("{0} \"{1}\"", usingTag, baseClassStatObjectField.BaseClassName));
		}

		/// <summary>
		/// Joins prefix and class name with an underscore; prefix "P" and base class "B" give using
		/// "P_B".
		/// </summary>
		public void Compile(StreamWriter streamWriter, string prefix)
		{
			var baseClassStatObjectField = (BaseClassStatObjectField)statObjectField;

			if (baseClassStatObjectField.IsContentEmpty)
				return;

			streamWriter.WriteLine(string.Format("{0} \"{1}_{2}\"", usingTag, prefix, baseClassStatObjectField.BaseClassName));
		}
	}
}
