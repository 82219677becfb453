/*
 * A list box that takes its default look from a style keyed by its own type, plus a shared routed
 * command for navigation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MelroRia.Presentation.Controls.ExtensionsBar
{
	public class ExtensionsBar : ListBox
	{
		static ExtensionsBar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof (ExtensionsBar),
			                                         new FrameworkPropertyMetadata(typeof (ExtensionsBar)));
		}

		public static RoutedCommand NavigateTo = new RoutedCommand();
	}
}
