/*
 * A headered items control, styled by its own type key, that unchecks the toggle button at the
 * root of its template whenever it becomes hidden.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace MelroRia.Presentation.Controls.ExtrasControl
{
	public class ExtrasControl : HeaderedItemsControl
	{
		static ExtrasControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtrasControl), new FrameworkPropertyMetadata(typeof(ExtrasControl)));
		}

		public ExtrasControl()
		{
			IsVisibleChanged += ExtrasControl_IsVisibleChanged;
		}

		private void ExtrasControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!IsVisible)
			{
				// Only the first visual child is looked at; if it is not a ToggleButton, the cast
				// gives null and nothing changes.
				ToggleButton toggleButton = VisualTreeHelper.GetChild(this, 0) as ToggleButton;
				if (toggleButton != null) { toggleButton.IsChecked = false; }
			}
		}

		public static RoutedCommand NavigateTo = new RoutedCommand();
	}
}
