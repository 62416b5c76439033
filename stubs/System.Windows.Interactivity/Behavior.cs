// Stand-in for System.Windows.Interactivity: behaviours (Behavior, Behavior<T>) attached to elements through Interaction.Behaviors.
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/expression/2010/interactivity", "i")]

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A piece of behaviour attached to one element: OnAttached runs once AssociatedObject is set,
    /// OnDetaching before it is cleared. It is a Freezable so that bindings in XAML reach the
    /// element's data context.
    /// </summary>
    public abstract class Behavior : Animatable
    {
        private readonly Type m_AssociatedType;

        internal Behavior(Type associatedType)
        {
            m_AssociatedType = associatedType;
        }

        protected DependencyObject AssociatedObject { get; private set; }

        protected Type AssociatedType
        {
            get { return m_AssociatedType; }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject)
                return;
            if (AssociatedObject != null)
                throw new InvalidOperationException("The behavior is already attached to another element.");
            if (dependencyObject != null && !m_AssociatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException($"The behavior can only be attached to a {m_AssociatedType.Name}.");
            WritePreamble();
            AssociatedObject = dependencyObject;
            WritePostscript();
            if (dependencyObject != null)
                OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null)
                return;
            OnDetaching();
            WritePreamble();
            AssociatedObject = null;
            WritePostscript();
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    /// <summary>An element's behaviours: each one added is attached to the element, each one removed is detached.</summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly System.Collections.Generic.List<Behavior> m_Attached = new System.Collections.Generic.List<Behavior>();

        internal BehaviorCollection()
        {
            ((System.Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += (s, e) => Sync();
        }

        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            Sync();
        }

        private void Sync()
        {
            if (AssociatedObject == null)
                return;
            foreach (var gone in m_Attached.FindAll(b => !Contains(b)))
            {
                gone.Detach();
                m_Attached.Remove(gone);
            }
            foreach (var behavior in this)
            {
                if (m_Attached.Contains(behavior))
                    continue;
                behavior.Attach(AssociatedObject);
                m_Attached.Add(behavior);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    /// <summary>
    /// Only behaviours are kept here. The real System.Windows.Interactivity Interaction class also
    /// attaches triggers to an element through GetTriggers, which this stub does not offer.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

        /// <summary>The element's behaviours, created and attached to it on first use.</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
                behaviors.Attach(obj);
            }
            return behaviors;
        }
    }
}
