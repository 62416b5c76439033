// Stand-in for the Xceed WPF Toolkit Zoombox and its key-modifier collection (Core.Input), built on the WPF ContentControl.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Core.Input
{
    /// <summary>
    /// The toolkit's own KeyModifier also names left-hand and right-hand keys separately; this stub
    /// has only these four values, and IsActive treats any value other than None, Ctrl and Shift as
    /// Alt.
    /// </summary>
    public enum KeyModifier
    {
        None,
        Ctrl,
        Shift,
        Alt
    }

    /// <summary>
    /// Modifier keys that must all be in their stated state for a gesture: None stands for "no
    /// modifier key held". An empty collection is never active.
    /// </summary>
    public class KeyModifierCollection : Collection<KeyModifier>
    {
        public bool AreActive
        {
            get { return Count > 0 && this.All(IsActive); }
        }

        private static bool IsActive(KeyModifier modifier)
        {
            var keys = Keyboard.Modifiers;
            switch (modifier)
            {
                case KeyModifier.None: return (keys & (ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt)) == 0;
                case KeyModifier.Ctrl: return (keys & ModifierKeys.Control) != 0;
                case KeyModifier.Shift: return (keys & ModifierKeys.Shift) != 0;
                default: return (keys & ModifierKeys.Alt) != 0;
            }
        }
    }
}

namespace Xceed.Wpf.Toolkit.Zoombox
{
    using Xceed.Wpf.Toolkit.Core.Input;

    /// <summary>
    /// Shows its content scaled by Scale, with the content point Position at the top-left corner.
    /// A drag with DragModifiers active pans; the wheel with RelativeZoomModifiers active zooms
    /// about the mouse. ZoomTo(scale) zooms about ZoomOrigin, a fraction of the viewport size.
    /// </summary>
    public class Zoombox : ContentControl
    {
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(
            "Scale", typeof(double), typeof(Zoombox), new PropertyMetadata(1d, OnViewChanged));

        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
            "Position", typeof(Point), typeof(Zoombox), new PropertyMetadata(new Point(), OnViewChanged));

        public static readonly DependencyProperty ZoomOriginProperty = DependencyProperty.Register(
            "ZoomOrigin", typeof(Point), typeof(Zoombox), new PropertyMetadata(new Point(0.5, 0.5)));

        private const double WheelFactor = 1.1;
        private Point? m_DragStart;

        public Zoombox()
        {
            ClipToBounds = true;
            DragModifiers = new KeyModifierCollection { KeyModifier.Shift };
            RelativeZoomModifiers = new KeyModifierCollection { KeyModifier.Ctrl };
        }

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public Point Position
        {
            get { return (Point)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public Point ZoomOrigin
        {
            get { return (Point)GetValue(ZoomOriginProperty); }
            set { SetValue(ZoomOriginProperty, value); }
        }

        public KeyModifierCollection DragModifiers { get; set; }

        public KeyModifierCollection RelativeZoomModifiers { get; set; }

        public void ZoomTo(double scale)
        {
            ZoomAbout(new Point(ZoomOrigin.X * ActualWidth, ZoomOrigin.Y * ActualHeight), scale);
        }

        public void ZoomTo(Point position)
        {
            Position = position;
        }

        private void ZoomAbout(Point viewportPoint, double scale)
        {
            if (scale <= 0)
                return;
            var contentPoint = new Point(Position.X + viewportPoint.X / Scale, Position.Y + viewportPoint.Y / Scale);
            Position = new Point(contentPoint.X - viewportPoint.X / scale, contentPoint.Y - viewportPoint.Y / scale);
            Scale = scale;
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Zoombox)d).ApplyView();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            var old = oldContent as UIElement;
            if (old != null)
                old.RenderTransform = Transform.Identity;
            ApplyView();
        }

        private void ApplyView()
        {
            var content = Content as UIElement;
            if (content != null)
                content.RenderTransform = new MatrixTransform(Scale, 0, 0, Scale, -Position.X * Scale, -Position.Y * Scale);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (RelativeZoomModifiers == null || !RelativeZoomModifiers.AreActive)
                return;
            ZoomAbout(e.GetPosition(this), e.Delta > 0 ? Scale * WheelFactor : Scale / WheelFactor);
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (DragModifiers == null || !DragModifiers.AreActive)
                return;
            m_DragStart = e.GetPosition(this);
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!m_DragStart.HasValue)
                return;
            var now = e.GetPosition(this);
            var delta = now - m_DragStart.Value;
            m_DragStart = now;
            Position = new Point(Position.X - delta.X / Scale, Position.Y - delta.Y / Scale);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (m_DragStart.HasValue)
            {
                m_DragStart = null;
                ReleaseMouseCapture();
            }
        }
    }
}
