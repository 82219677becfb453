using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MelroRia.Presentation.Utils;

namespace MelroRia.Presentation.Behaviors
{
    public static class ComboBoxBehaviors
    {
        public static readonly DependencyProperty MaxLengthProperty =
        DependencyProperty.RegisterAttached("MaxLength", typeof(int), typeof(ComboBoxBehaviors),
        new UIPropertyMetadata(new PropertyChangedCallback(OnMaxLengthChanged)));

        /// <summary>
        /// Holds the pending length per ComboBox until its Loaded event applies it; the entry is
        /// removed only once the text box is found.
        /// </summary>
        static Dictionary<ComboBox, int> _maxLengthMap = new Dictionary<ComboBox, int>();

        public static int GetMaxLength(DependencyObject obj)
        {
            return (int)obj.GetValue(MaxLengthProperty);
        }

        public static void SetMaxLength(DependencyObject obj, int value)
        {
            obj.SetValue(MaxLengthProperty, value);
        }

        static void OnMaxLengthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var comboBox = (ComboBox)obj;
            // A later change overwrites the pending value before Loaded runs.
            _maxLengthMap[comboBox] = (int)args.NewValue;

            // hook the loaded event to get a hook to the underlying TextBox control 
            comboBox.Loaded -= OnComboBoxLoaded;
            // Removing first keeps the handler attached at most once when MaxLength changes
            // repeatedly.
            comboBox.Loaded += OnComboBoxLoaded;
        }

        /// <summary>
        /// On the loading of the ComboBox, if we find the correct embedded TextBox control,
        /// we can modify its MaxLength property.
        /// </summary> 
        static void OnComboBoxLoaded(object sender, RoutedEventArgs e)
        {
            // The text box only exists once the template is applied, so the lookup waits for
            // Loaded.
            ComboBox comboBox = (ComboBox)sender;

            // find the embedded TextBox named "PART_EditableTextBox"
            TextBox childTextBox = comboBox.FindChild<TextBox>("PART_EditableTextBox");

            // if we found it ok, modify the MaxLength property
            if (childTextBox == null)
                return;

            // Applies the stored length; 0 means no limit for a TextBox.
            childTextBox.SetValue(TextBox.MaxLengthProperty, _maxLengthMap[comboBox]);

            // remove the values from the maps, so that no loading occurs after that
            _maxLengthMap.Remove(comboBox);
            // Detaching means a MaxLength change after loading is applied only when Loaded is
            // raised again.
            comboBox.Loaded -= OnComboBoxLoaded;
        }
    }
}
