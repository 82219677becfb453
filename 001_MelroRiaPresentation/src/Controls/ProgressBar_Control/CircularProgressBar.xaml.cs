/*
 * Draws a spinner of nine ellipses placed on a circle when the control loads, then turns them as a
 * group while the control is visible. A dispatcher timer drives the turn: becoming visible
 * attaches the tick handler and starts the timer, while hiding or unloading stops it and detaches
 * the handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace MelroRia.Presentation.Controls.ProgressBar_Control
{
    public partial class CircularProgressBar
    {
        public CircularProgressBar()
        {
            InitializeComponent();
            // Ticks every 75 ms at ContextIdle priority, so higher-priority dispatcher work runs
            // first; with 36° per tick a full turn takes 10 ticks, 750 ms.
            _animationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, Dispatcher) { Interval = new TimeSpan(0, 0, 0, 0, 75) };
        }

        private readonly DispatcherTimer _animationTimer;

        private void Start()
        {
            // Attaching here and detaching in Stop keeps one subscription per Start/Stop pair.
            _animationTimer.Tick += HandleAnimationTick;
            _animationTimer.Start();
        }

        private void Stop()
        {
            _animationTimer.Stop();
            _animationTimer.Tick -= HandleAnimationTick;
        }

        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // The modulo keeps the angle in [0, 360): 324 + 36 = 360 becomes 0.
            SpinnerRotate.Angle = (SpinnerRotate.Angle + 36) % 360;
        }

        void HandleLoaded(object sender, RoutedEventArgs e)
        {
            const double offset = Math.PI;
            // Ten slots of 36° but only nine ellipses, so slot 9 stays empty and leaves a gap in
            // the ring.
            const double step = Math.PI * 2 / 10.0;

            SetPosition(C0, offset, 0, step);
            SetPosition(C1, offset, 1, step);
            SetPosition(C2, offset, 2, step);
            SetPosition(C3, offset, 3, step);
            SetPosition(C4, offset, 4, step);
            SetPosition(C5, offset, 5, step);
            SetPosition(C6, offset, 6, step);
            SetPosition(C7, offset, 7, step);
            SetPosition(C8, offset, 8, step);
        }

        private void SetPosition(Ellipse ellipse, double offset, double slot, double step)
        {
            // Radius 25 around (25, 25); slot 0 gives sin π = 0 and cos π = -1, so Left 25 and Top
            // 0, the top centre; slot 1 gives about Left 10.3 and Top 4.8.
            ellipse.SetValue(Canvas.LeftProperty, 25 + (Math.Sin(offset + (slot * step)) * 25));
            ellipse.SetValue(Canvas.TopProperty, 25 + (Math.Cos(offset + (slot * step)) * 25));
        }

        void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            Stop();
        }

        void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //if we become visible then start the "spin". Otherwise 
            //stop it from spinning. 
            if ((bool)e.NewValue)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }
    }
}
