using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using BelraLor;

namespace AlnoTix
{
	/// <summary>
	/// Class to convert vec3 math types from string to their class representation and back.
	/// </summary>
	public class Vec3MathTypeConverter : MathTypeConverter<Vector3>
  {
  }
}
