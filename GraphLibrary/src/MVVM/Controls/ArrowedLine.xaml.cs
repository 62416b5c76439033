/*
 * Draws a line between two points with an arrowhead at the end point, as a templated WPF control
 * whose look comes from the default style keyed by its own type. Setting StartPoint or EndPoint
 * recomputes the two wing points of the arrowhead, which the template can bind to. A storyboard
 * keyed ActiveAnimation, fetched from the template's PART_Grid, runs while IsActive is true and
 * runs at half speed while IsHighlighted is also true. The storyboard is stopped when the control
 * unloads and begun again when it loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GraphLibrary.MVVM.Controls
{
    public class ArrowedLine : Control
    {
        /// <summary>
        /// Changing StartPoint or EndPoint re-runs UpdateArrowGeometry, so both wing points follow
        /// the two end points.
        /// </summary>
        public static readonly DependencyProperty StartPointProperty =
            DependencyProperty.Register("StartPoint",
                                        typeof(Point),
                                        typeof(ArrowedLine),
                                        new PropertyMetadata(new Point(), StartPointPropertyChanged));

        public static readonly DependencyProperty EndPointProperty =
            DependencyProperty.Register("EndPoint",
                                        typeof(Point),
                                        typeof(ArrowedLine),
                                        new PropertyMetadata(new Point(), EndPointPropertyChanged));

        /// <summary>
        /// Thickness and ActiveThickness have no change callback, so setting them runs no code in
        /// this class.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
                DependencyProperty.Register("Thickness",
                                            typeof(double),
                                            typeof(ArrowedLine),
                                            new PropertyMetadata(0.0));

        /// <summary>
        /// The wing points are outputs: UpdateArrowGeometry overwrites both whenever StartPoint or
        /// EndPoint changes, so a value set from outside lasts only until then.
        /// </summary>
        public static readonly DependencyProperty LeftArrowWingPointProperty =
                DependencyProperty.Register("LeftArrowWingPoint",
                                            typeof(Point),
                                            typeof(ArrowedLine),
                                            new PropertyMetadata(new Point()));

        public static readonly DependencyProperty RightArrowWingPointProperty =
            DependencyProperty.Register("RightArrowWingPoint",
                                        typeof(Point),
                                        typeof(ArrowedLine),
                                        new PropertyMetadata(new Point()));

        public static readonly DependencyProperty ActiveThicknessProperty =
                DependencyProperty.Register("ActiveThickness",
                                            typeof(double),
                                            typeof(ArrowedLine),
                                            new PropertyMetadata(0.0));

        /// <summary>
        /// Toggling IsActive starts or stops the storyboard through UpdateAnimation.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive",
                                        typeof(bool),
                                        typeof(ArrowedLine),
                                        new PropertyMetadata(false, ActivePropertyChangedCallback));

        /// <summary>
        /// IsHighlighted only changes the storyboard's speed, and only while IsActive is true.
        /// </summary>
        public static readonly DependencyProperty IsHighlightedProperty =
            DependencyProperty.Register("IsHighlighted",
                                        typeof(bool),
                                        typeof(ArrowedLine),
                                        new PropertyMetadata(false, IsHighlightedPropertyChangedCallback));

        static void ActivePropertyChangedCallback(object dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ArrowedLine view = (ArrowedLine)dependencyObject;
            view.UpdateAnimation();
        }

        static void IsHighlightedPropertyChangedCallback(object dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ArrowedLine view = (ArrowedLine)dependencyObject;
            if (view.IsActive)
            {
                view.UpdateAnimationSpeed();
            }
        }

        static ArrowedLine()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ArrowedLine), new FrameworkPropertyMetadata(typeof(ArrowedLine)));
        }

        public ArrowedLine()
        {
            // Stopping on Unloaded and beginning again on Loaded keeps the storyboard from running
            // while the control is out of the visual tree.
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

        public Point LeftArrowWingPoint
        {
            get => (Point)GetValue(LeftArrowWingPointProperty);
            set => SetValue(LeftArrowWingPointProperty, value);
        }

        public Point RightArrowWingPoint
        {
            get => (Point)GetValue(RightArrowWingPointProperty);
            set => SetValue(RightArrowWingPointProperty, value);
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
            ArrowedLine line = (ArrowedLine)dependencyObject;
            line.UpdateArrowGeometry();
        }

        static void EndPointPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ArrowedLine line = (ArrowedLine)dependencyObject;
            line.UpdateArrowGeometry();
        }

        void UpdateArrowGeometry()
        {
            // Takes the direction from EndPoint back toward StartPoint, so the wings trail behind
            // the tip. When both points are equal, Atan2(0, 0) gives 0 and the wings point to the
            // right of EndPoint.
            double angle = Math.Atan2(StartPoint.Y - EndPoint.Y, StartPoint.X - EndPoint.X);
            // Shifts the angle from (-π, π] into [0, 2π); the sine and cosine below give the same
            // values either way.
            if (angle < 0)
            {
                angle = 2 * Math.PI + angle;
            }

            // Each wing sits 30° (π/6) to one side of the back direction. Example: StartPoint
            // (0,0) and EndPoint (100,0) give angle π, so the left wing is at about (87.0, -7.5)
            // and the right wing at about (87.0, 7.5).
            double leftArrowWingAngle = angle + (Math.PI / 6.0);
            double rightArrowWingAngke = angle - (Math.PI / 6.0);

            // Both wings are placed 15 units from EndPoint, whatever the length of the line.
            LeftArrowWingPoint = new Point(EndPoint.X + Math.Cos(leftArrowWingAngle) * (15.0f), EndPoint.Y + Math.Sin(leftArrowWingAngle) * (15.0f));
            RightArrowWingPoint = new Point(EndPoint.X + Math.Cos(rightArrowWingAngke) * (15.0f), EndPoint.Y + Math.Sin(rightArrowWingAngke) * (15.0f));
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
                // object, which the later Stop and SetSpeedRatio calls need to reach the same
                // clock. The speed is set right after Begin, so a line that is already highlighted
                // starts at half speed.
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
                // Highlighted lines animate at half the base ratio, 0.5 × 1.0 = 0.5.
                activeAnimation?.SetSpeedRatio(this, ActiveAnimationSpeedRatio * 0.5f);
            }
            else
            {
                activeAnimation?.SetSpeedRatio(this, ActiveAnimationSpeedRatio);
            }
        }
    }
}
