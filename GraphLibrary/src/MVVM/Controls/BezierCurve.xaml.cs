/*
 * Draws a connection curve between two points as a templated WPF control and derives its control
 * points from StartPoint and EndPoint. Each change to either end point runs UpdateControlPoints.
 * That method pushes both ends horizontally by a clamped offset and places two helper points a
 * short way along the line between the shifted ends. It then puts each control point on its end
 * point's horizontal line, at the distance where StartPoint's horizontal meets the line through
 * the helpers. The results are exposed as read-only dependency properties for the template. A
 * storyboard from PART_Grid runs while IsActive is true, at half speed when IsHighlighted is also
 * true, and is stopped and begun again as the control unloads and loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GraphLibrary.MVVM.Controls
{
    public class BezierCurve : Control
    {
        /// <summary>
        /// Changing StartPoint or EndPoint recomputes every derived point below through
        /// UpdateControlPoints.
        /// </summary>
        public static readonly DependencyProperty StartPointProperty =
            DependencyProperty.Register("StartPoint",
                                        typeof(Point),
                                        typeof(BezierCurve),
                                        new PropertyMetadata(new Point(), StartPointPropertyChanged));

        /// <summary>
        /// A read-only property whose key stays private, so only code in this class sets it; the
        /// template reads it through StartControlPointProperty.
        /// </summary>
        static readonly DependencyPropertyKey StartControlPointPropertyKey =
            DependencyProperty.RegisterReadOnly("StartControlPoint",
                                                typeof(Point),
                                                typeof(BezierCurve),
                                                new PropertyMetadata(new Point()));

        public static readonly DependencyProperty StartControlPointProperty = StartControlPointPropertyKey.DependencyProperty;

        /// <summary>
        /// UpdateControlPoints writes HelperStartPoint as StartPoint plus the helper offset, so any
        /// other value is replaced on the next end-point change.
        /// </summary>
        public static readonly DependencyPropertyKey HelperStartPointPropertyKey =
            DependencyProperty.RegisterReadOnly("HelperStartPoint",
                                                typeof(Point),
                                                typeof(BezierCurve),
                                                new PropertyMetadata(new Point()));

        public static readonly DependencyProperty HelperStartPointProperty = HelperStartPointPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey HelperStartControlPointPropertyKey =
            DependencyProperty.RegisterReadOnly("HelperStartControlPoint",
                                                typeof(Point),
                                                typeof(BezierCurve),
                                                new PropertyMetadata(new Point()));

        public static readonly DependencyProperty HelperStartControlPointProperty = HelperStartControlPointPropertyKey.DependencyProperty;

        public static readonly DependencyPropertyKey HelperEndPointPropertyKey =
            DependencyProperty.RegisterReadOnly("HelperEndPoint",
                                                typeof(Point),
                                                typeof(BezierCurve),
                                                new PropertyMetadata(new Point()));

        public static readonly DependencyProperty HelperEndPointProperty = HelperEndPointPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey HelperEndControlPointPropertyKey =
            DependencyProperty.RegisterReadOnly("HelperEndControlPoint",
                                                typeof(Point),
                                                typeof(BezierCurve),
                                                new PropertyMetadata(new Point()));

        public static readonly DependencyProperty HelperEndControlPointProperty = HelperEndControlPointPropertyKey.DependencyProperty;

        static readonly DependencyPropertyKey EndControlPointPropertyKey =
            DependencyProperty.RegisterReadOnly("EndControlPoint",
                                                typeof(Point),
                                                typeof(BezierCurve),
                                                new PropertyMetadata(new Point()));

        public static readonly DependencyProperty EndControlPointProperty = EndControlPointPropertyKey.DependencyProperty;

        public static readonly DependencyProperty EndPointProperty =
            DependencyProperty.Register("EndPoint",
                                        typeof(Point),
                                        typeof(BezierCurve),
                                        new PropertyMetadata(new Point(), EndPointPropertyChanged));

        /// <summary>
        /// Thickness and ActiveThickness have no change callback, so setting them runs no code
        /// here.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness",
                                        typeof(double),
                                        typeof(BezierCurve),
                                        new PropertyMetadata(0.0));

        public static readonly DependencyProperty ActiveThicknessProperty =
                DependencyProperty.Register("ActiveThickness",
                                            typeof(double),
                                            typeof(BezierCurve),
                                            new PropertyMetadata(0.0));

        /// <summary>
        /// Toggling IsActive starts or stops the storyboard through UpdateAnimation.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive",
                                        typeof(bool),
                                        typeof(BezierCurve),
                                        new PropertyMetadata(false, ActivePropertyChangedCallback));

        /// <summary>
        /// IsHighlighted only changes the storyboard's speed, and only while IsActive is true.
        /// </summary>
        public static readonly DependencyProperty IsHighlightedProperty =
            DependencyProperty.Register("IsHighlighted",
                                        typeof(bool),
                                        typeof(BezierCurve),
                                        new PropertyMetadata(false, IsHighlightedPropertyChangedCallback));

        static void ActivePropertyChangedCallback(object dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            BezierCurve view = (BezierCurve)dependencyObject;
            view.UpdateAnimation();
        }

        static void IsHighlightedPropertyChangedCallback(object dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            BezierCurve view = (BezierCurve)dependencyObject;
            if (view.IsActive)
            {
                view.UpdateAnimationSpeed();
            }
        }

        static BezierCurve()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BezierCurve), new FrameworkPropertyMetadata(typeof(BezierCurve)));
        }

        /// <summary>
        /// Stopping on Unloaded and beginning again on Loaded keeps the storyboard from running
        /// while the control is out of the visual tree.
        /// </summary>
        public BezierCurve()
        {
            Unloaded += (d, e) =>
            {
                if (IsActive)
                {
                    activeAnimation?.Stop(this);
                }
            };
            Loaded += (d, e) =>
            {
                if (IsActive)
                {
                    activeAnimation?.Begin(this, true);
                }
            };
        }

        public Point StartPoint
        {
            get => (Point)GetValue(StartPointProperty);
            set => SetValue(StartPointProperty, value);
        }

        public Point StartControlPoint
        {
            get => (Point)GetValue(StartControlPointProperty);
            private set => SetValue(StartControlPointPropertyKey, value);
        }

        public Point HelperStartPoint
        {
            get => (Point)GetValue(HelperStartPointProperty);
            set => SetValue(HelperStartPointPropertyKey, value);
        }

        public Point HelperStartControlPoint
        {
            get => (Point)GetValue(HelperStartControlPointProperty);
            private set => SetValue(HelperStartControlPointPropertyKey, value);
        }

        public Point HelperEndPoint
        {
            get => (Point)GetValue(HelperEndPointProperty);
            set => SetValue(HelperEndPointPropertyKey, value);
        }

        public Point HelperEndControlPoint
        {
            get => (Point)GetValue(HelperEndControlPointProperty);
            private set => SetValue(HelperEndControlPointPropertyKey, value);
        }

        public Point EndControlPoint
        {
            get => (Point)GetValue(EndControlPointProperty);
            private set => SetValue(EndControlPointPropertyKey, value);
        }

        public Point EndPoint
        {
            get => (Point)GetValue(EndPointProperty);
            set => SetValue(EndPointProperty, value);
        }

        public double Thickness
        {
            get => (double)GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }

        public double ActiveThickness
        {
            get => (double)GetValue(ActiveThicknessProperty);
            set => SetValue(ActiveThicknessProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public bool IsHighlighted
        {
            get => (bool)GetValue(IsHighlightedProperty);
            set => SetValue(IsHighlightedProperty, value);
        }

        static void StartPointPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            BezierCurve curve = (BezierCurve)dependencyObject;
            curve.UpdateControlPoints();
        }

        static void EndPointPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            BezierCurve curve = (BezierCurve)dependencyObject;
            curve.UpdateControlPoints();
        }

        /// <summary>
        /// These limits drive UpdateControlPoints. The horizontal offset dX is kept within
        /// [MinOffsetX, MaxOffsetX] = [25, 50]. A backward span, with the end left of the start,
        /// counts BackwardsScaler = 2 times its width. The helper step along the line is capped at
        /// MaxRadius = 100.
        /// </summary>
        const double MinOffsetX = 25;
        const double MaxOffsetX = 50;
        const double MaxOffsetBackwardsX = 50;
        const double BackwardsScaler = 2;
        const double MaxRadius = 100;

        /// <summary>
        /// Solves startA + t·dirA = startB + s·dirB for t with 2D cross products and returns t,
        /// measured in units of dirA's length. Example: startA (0,0), dirA (1,0), startB (125,75)
        /// and dirB (50,50) give cross 50 and numerator 2500, so t = 50, the point (50,0). Parallel
        /// directions make cross zero, so the division gives infinity or NaN.
        /// </summary>
        double IntersectionOffsetFromA(Point startA, Vector dirA, Point startB, Vector dirB)
        {
            double cross = dirA.X * dirB.Y - dirA.Y * dirB.X;
            double interDirection = (startB.X - startA.X) * dirB.Y - (startB.Y - startA.Y) * dirB.X;
            return interDirection / cross;
        }

        /// <summary>
        /// Projects p onto v as dot(v,p)/dot(v,v) times v; Vector.Multiply of two vectors is their
        /// dot product. A zero v divides by zero.
        /// </summary>
        Vector ProjectPoint(Vector v, Vector p)
        {
            return Vector.Multiply(v, p) / Vector.Multiply(v, v) * v;
        }

        void UpdateControlPoints()
        {
            // Forward spans use a quarter of the horizontal distance and backward spans a quarter
            // of twice that distance; the result is then clamped into [25, 50]. Example: dPoint.X
            // of 200 gives 50; 60 gives 15, which is raised to 25; -80 gives 40.
            var dPoint = Point.Subtract(EndPoint, StartPoint);
            var dX = 0.0;
            if (dPoint.X >= 0.0)
            {
                dX = Math.Min(Math.Abs(dPoint.X) * 0.25, MaxOffsetX);
            }
            else
            {
                dX = Math.Min(Math.Abs(dPoint.X * BackwardsScaler) * 0.25, MaxOffsetX);
            }
            dX = Math.Max(dX, MinOffsetX);

            // Shifts the start right and the end left by dX before measuring the line between
            // them.
            var preStartPoint = StartPoint;
            preStartPoint.X += dX;
            var preEndPoint = EndPoint;
            preEndPoint.X -= dX;

            var toEndPoint = Point.Subtract(preEndPoint, preStartPoint);
            // The helper step is a quarter of the shifted-ends distance, at most 100. Example:
            // StartPoint (0,0), EndPoint (200,100) and dX 50 give shifted ends (50,0) and
            // (150,100), length about 141.4, radius about 35.4, and a step of (25,25).
            var radiusLength = Math.Min(MaxRadius, toEndPoint.Length * 0.25);
            toEndPoint.Normalize();
            toEndPoint *= radiusLength;

            // The same offset is added at the start and subtracted at the end, which keeps the
            // helpers symmetric about the midpoint. In the example, offset (75,25) puts
            // HelperStartPoint at (75,25) and HelperEndPoint at (125,75).
            var helpersPointOffset = new Vector(dX + toEndPoint.X, toEndPoint.Y);
            HelperStartPoint = Point.Add(StartPoint, helpersPointOffset);
            HelperEndPoint = Point.Subtract(EndPoint, helpersPointOffset);

            var helpersControlPointsOffset = 0.0;
            // A zero Y offset happens only when both end points share a Y. The helper line is then
            // horizontal and parallel to the +X search direction, so the offset stays 0 and each
            // control point coincides with its end point.
            if (helpersPointOffset.Y != 0)
            {
                var helpersDirection = Point.Subtract(HelperEndPoint, HelperStartPoint);
                // Walks from StartPoint along +X to where the line through the helper points
                // crosses StartPoint's horizontal. In the example that distance is 50, which gives
                // StartControlPoint (50,0) and EndControlPoint (150,100).
                helpersControlPointsOffset = IntersectionOffsetFromA(StartPoint, new Vector(1.0, 0.0), HelperEndPoint, helpersDirection);
            }
            var helpersControlPointsOffsetVector = new Vector(helpersControlPointsOffset, 0);

            // Mirroring the offset keeps the end control point on EndPoint's horizontal, at the
            // same distance as the start control point.
            StartControlPoint = Point.Add(StartPoint, helpersControlPointsOffsetVector);
            EndControlPoint = Point.Subtract(EndPoint, helpersControlPointsOffsetVector);

            // The helper control points are plain copies of the main control points, set last so
            // they pick up the values just computed.
            HelperStartControlPoint = StartControlPoint;
            HelperEndControlPoint = EndControlPoint;
        }

        // animation
        const double ActiveAnimationSpeedRatio = 1.0f;
        Storyboard activeAnimation;

        public override void OnApplyTemplate()
        {
            // Requires the template to contain a Grid named PART_Grid whose resources hold a
            // Storyboard keyed ActiveAnimation. Without PART_Grid, the cast yields null and the
            // call fails. FindResource throws when the key is missing.
            activeAnimation = (Storyboard)((Grid)GetTemplateChild("PART_Grid")).FindResource("ActiveAnimation");

            base.OnApplyTemplate();
        }

        void UpdateAnimation()
        {
            if (IsActive)
            {
                // Begins the storyboard as controllable, with this control as the containing
                // object, so Stop and SetSpeedRatio reach the same clock. The speed is set right
                // after, so an already highlighted curve starts at half speed.
                activeAnimation?.Begin(this, true);
                UpdateAnimationSpeed();
            }
            else
            {
                activeAnimation?.Stop(this);
            }
        }

        void UpdateAnimationSpeed()
        {
            if (IsHighlighted)
            {
                // Highlighted curves animate at half the base ratio, 0.5 × 1.0 = 0.5.
                activeAnimation?.SetSpeedRatio(this, ActiveAnimationSpeedRatio * 0.5f);
            }
            else
            {
                activeAnimation?.SetSpeedRatio(this, ActiveAnimationSpeedRatio);
            }
        }
    }
}
