/*
 * Base class whose 3D and 2D line hooks do nothing until a subclass overrides them.
 */
using BelraLor;

namespace AlnoTix
{
	public abstract class ILineMan
	{
		public virtual void AddLine(Vector3 a, Vector3 b)
		{
		}
		public virtual void Add2DLine(Vector3 a, Vector3 b)
		{
		}

		public virtual void Clear2DLines()
		{
		}
	}

}
