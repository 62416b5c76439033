using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using BelraLor;

namespace AlnoTix
{
	/// <summary>
	/// Class to convert vec2 math types from string to their class representation and back.
	/// </summary>
	public class Vec2MathTypeConverter : MathTypeConverter<Vector2>
  {
  }
}
