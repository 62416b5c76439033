using AlnoTix;

namespace DortaLor
{
	/// <summary>
	/// Base for the per-type property sets of an animation text-key event; Copy must return an
	/// independent instance of the same concrete type.
	/// </summary>
	public abstract class MAnimationEventProperties
	{
		/// <summary>
		/// Determines the type of the event.
		/// </summary>
		/// <returns>the type of the event.</returns>
		public abstract MAnimationTextkeyEventType GetEventType();

		public abstract MAnimationEventProperties Copy();

		/// <summary>
		/// Takes the values of the text key; the base has none to take.
		/// </summary>
		public virtual void Initialize(TextKeyBase textKey)
		{
		}

		/// <summary>
		/// Whether the other properties are of the same event type with the same values.
		/// </summary>
		public virtual bool Equals(MAnimationEventProperties other)
		{
			return other != null && other.GetEventType() == GetEventType();
		}
	}

	public class AnimationDefaultEventProperties : MAnimationEventProperties
	{
		/// <summary>
		/// Determines the type of the event.
		/// </summary>
		/// <returns>the type of the event.</returns>
		public override MAnimationTextkeyEventType GetEventType()
		{
			return MAnimationTextkeyEventType.Default;
		}

		public override MAnimationEventProperties Copy()
		{
			// No state to carry over, so a fresh instance is a full copy.
			AnimationDefaultEventProperties copy = new AnimationDefaultEventProperties();
			return copy;
		}
	}
}
