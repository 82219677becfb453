/*
 * Static routed commands for the application menu; each is its own RoutedCommand with no name or
 * input gestures, so a command binding must reference the exact instance to handle it.
 */
using System.Windows.Input;

namespace MelroRia.Presentation.Controls.Menu
{
    public class MenuCommands
    {

        public static readonly RoutedCommand OpenMenu = new RoutedCommand();
        public static readonly RoutedCommand CloseMenu = new RoutedCommand();
        /// <summary>
        /// New and ShowNewControl are distinct instances, so a binding for one does not handle the
        /// other.
        /// </summary>
        public static readonly RoutedCommand New = new RoutedCommand();
        public static readonly RoutedCommand ShowNewControl = new RoutedCommand();
        public static readonly RoutedCommand Open = new RoutedCommand();
        public static readonly RoutedCommand Import = new RoutedCommand();
        public static readonly RoutedCommand ShowOpenControl = new RoutedCommand();
        /// <summary>
        /// MenuControl executes Save with itself as the target when its save button is clicked, so
        /// the handler has to be bound on it or an ancestor.
        /// </summary>
        public static readonly RoutedCommand Save = new RoutedCommand();
        public static readonly RoutedCommand SaveAs = new RoutedCommand();
        public static readonly RoutedCommand ShowSaveAsControl = new RoutedCommand();
        /// <summary>
        /// MenuControl's print button executes this command the same way, with itself as target.
        /// </summary>
        public static readonly RoutedCommand Print = new RoutedCommand();
        public static readonly RoutedCommand Preview = new RoutedCommand();
        public static readonly RoutedCommand About = new RoutedCommand();
        public static readonly RoutedCommand OpenInCustom = new RoutedCommand();
        public static readonly RoutedCommand AddFile = new RoutedCommand();

    }
}
