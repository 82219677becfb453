/*
 * A button that carries four icon strings: a default Icon and one each for the disabled, pressed
 * and mouse-over states. The icons are stored as dependency properties, so XAML can set or bind
 * them. The read-only Display properties resolve each state to its own icon, or to the default
 * Icon when that state's icon is unset. So setting Icon alone gives every state an image.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MelroRia.Presentation.Controls.ImageButton
{
    /// <summary>
    /// Interaction logic for ImageButton.xaml
    /// </summary>
    public partial class ImageButton : Button
    {
        /// <summary>
        /// These are registered without metadata, so each one defaults to null, and that null is
        /// what triggers the Display fallbacks.
        /// </summary>
        public static readonly DependencyProperty DisabledIconProperty =
           DependencyProperty.Register("DisabledIcon", typeof(String), typeof(ImageButton));
        public static readonly DependencyProperty PressedIconProperty =
           DependencyProperty.Register("PressedIcon", typeof(String), typeof(ImageButton));
        public static readonly DependencyProperty MouseOverIconProperty =
           DependencyProperty.Register("MouseOverIcon", typeof(String), typeof(ImageButton));
        public static readonly DependencyProperty IconProperty =
           DependencyProperty.Register("Icon", typeof(String), typeof(ImageButton));

        static ImageButton()
        {
            // The look comes from the default style keyed by this type in Themes/Generic.xaml.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton),
                new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public ImageButton()
        {
            // Loads the markup half of this partial class. The static constructor has already
            // pointed the default style key at this type.
            InitializeComponent();
        }

        /// <summary>
        /// These CLR wrappers only forward to SetValue and GetValue. XAML and bindings can set the
        /// dependency property directly and bypass these setters, so no extra logic may live here.
        /// </summary>
        public string DisabledIcon
        {
            set
            {
                SetValue(DisabledIconProperty, value);
            }
            get
            {
                return (String)GetValue(DisabledIconProperty);
            }
        }
        public string PressedIcon
        {
            set
            {
                SetValue(PressedIconProperty, value);
            }
            get
            {
                return (String)GetValue(PressedIconProperty);
            }
        }
        public string MouseOverIcon
        {
            set
            {
                SetValue(MouseOverIconProperty, value);
            }
            get
            {
                return (String)GetValue(MouseOverIconProperty);
            }
        }
        public string Icon
        {
            set
            {
                SetValue(IconProperty, value);
            }
            get
            {
                return (String)GetValue(IconProperty);
            }
        }

        /// <summary>
        /// Example: if Icon is set and DisabledIcon is left null, the disabled state shows Icon. If
        /// DisabledIcon is set, it wins.
        /// </summary>
        public string DisplayDisabledIcon
        {
            get {
                return DisabledIcon ?? Icon;
            }
        }

        public string DisplayMouseOverIcon
        {
            get
            {
                return MouseOverIcon ?? Icon;
            }
        }

        public string DisplayPressedIcon
        {
            get
            {
                return PressedIcon ?? Icon;
            }
        }
    }
}
