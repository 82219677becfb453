using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MelroRia.Presentation.Behaviors;
using MelroRia.Presentation.Native;

namespace MelroRia.Presentation.Controls.WpfMessageBox
{
    /// <summary>
    /// Interaction logic for WpfMessageBox.xaml
    /// </summary>
    public partial class WpfMessageBox
    {
        #region Variables

        MessageBoxResult _messageBoxResult;
        MessageBoxButton _messageBoxButtons;

        Exception _exceptionDetails;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        private WpfMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows a message box with informational details
        /// </summary>
        /// <param name="description">The description of the message.</param>
        /// <returns></returns>
        public static MessageBoxResult Show(string description)
        {
            // Defaults to OK with the information icon and an empty title. The dialog falls back
            // to the application or process main window as owner.
            var messageBoxWindow = SetUpMessageBox(null, MessageBoxButton.OK, MessageBoxImage.Asterisk, string.Empty, description);
            return messageBoxWindow.ShowModalMessageBox();
        }

        /// <summary>
        /// Shows a message box with informational details
        /// </summary>
        /// <param name="description">The description of the message.</param>
        /// <param name="title">The message box title.</param>
        public static MessageBoxResult Show(string description, string title)
        {
            var messageBoxWindow = SetUpMessageBox(null, MessageBoxButton.OK, MessageBoxImage.Asterisk, title, description);
            return messageBoxWindow.ShowModalMessageBox();
        }

        /// <summary>
        /// Shows a message box with informational details.
        /// </summary>
        /// <param name="owner">The Owner object.This object should either be WPF window or 
        /// have WindowHandle or implement IWin32Window.</param>
        /// <param name="description">The description of the message.</param>
        /// <param name="title">The message box title.</param>
        public static MessageBoxResult Show(object owner, string description, string title)
        {
            var messageBoxWindow = SetUpMessageBox(owner, MessageBoxButton.OK, MessageBoxImage.Asterisk, title, description);
            return messageBoxWindow.ShowModalMessageBox();
        }

        /// <summary>
        /// Shows a message box with informational details.
        /// </summary>
        /// <param name="description">The description of the message.</param>
        /// <param name="title">The message box title.</param>
        /// <param name="messageBoxImage">The message box image.</param>
        public static MessageBoxResult Show(string description, string title, MessageBoxImage messageBoxImage)
        {
            var messageBoxWindow = SetUpMessageBox(null, MessageBoxButton.OK, messageBoxImage, title, description);
            return messageBoxWindow.ShowModalMessageBox();
        }

        /// <summary>
        /// Shows the message box.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="title">The title.</param>
        /// <param name="messageBoxButtons">The message box buttons.</param>
        /// <param name="messageBoxImage">The message box image.</param>
        public static MessageBoxResult Show(string description, string title, MessageBoxButton messageBoxButtons, MessageBoxImage messageBoxImage)
        {
            var messageBoxWindow = SetUpMessageBox(null, messageBoxButtons, messageBoxImage, title, description);
            return messageBoxWindow.ShowModalMessageBox();
        }

        /// <summary>
        /// Shows the message box.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="title">The title.</param>
        /// <param name="messageBoxButtons">The message box buttons.</param>
        public static MessageBoxResult Show(string description, string title, MessageBoxButton messageBoxButtons)
        {
            var messageBoxWindow = SetUpMessageBox(null, messageBoxButtons, MessageBoxImage.None, title, description);
            return messageBoxWindow.ShowModalMessageBox();
        }

        /// <summary>
        /// Starts message box with parameters.
        /// </summary>
        /// <param name="description">Description</param>
        /// <param name="title">Title</param>
        /// <param name="messageBoxButtons">MessageBoxButton</param>
        /// <param name="messageBoxImage">MessageBoxImage</param>
        /// <param name="optionDescription">Tooltip for the option</param>
        /// <returns>Result of MessageBox</returns>
        public static MessageBoxResult Show(string description, string title, MessageBoxButton messageBoxButtons, MessageBoxImage messageBoxImage, string optionDescription)
        {
            var messageBoxWindow = SetUpMessageBox(null, messageBoxButtons, messageBoxImage, title, description);
            return messageBoxWindow.ShowModalMessageBox();
        }

        /// <summary>
        /// Starts message box with parameters.
        /// </summary>
        /// <param name="owner">The Owner object.This object should either be WPF window or 
        /// have WindowHandle or implement IWin32Window.</param>
        /// <param name="description">Description</param>
        /// <param name="title">Title</param>
        /// <param name="messageBoxButtons">MessageBoxButton</param>
        /// <param name="messageBoxImage">MessageBoxImage</param>
        public static MessageBoxResult Show(object owner, string description, string title, MessageBoxButton messageBoxButtons, MessageBoxImage messageBoxImage, string copyExceptionDetailsButtonText = null, Exception exceptionDetails = null)
        {
            var messageBoxWindow = SetUpMessageBox(owner, messageBoxButtons, messageBoxImage, title, description, copyExceptionDetailsButtonText, exceptionDetails);
            return messageBoxWindow.ShowModalMessageBox();
        }

        /// <summary>
        /// Configures the message box before displaying it.
        /// </summary>
        /// <param name="owner">The object which will be the Owner of the window.</param>
        /// <param name="messageBoxButton">Buttons of the window</param>
        /// <param name="messageBoxImage">Type of image to be shown on the window</param>
        /// <param name="title">The title of the window.</param>
        /// <param name="description">The description of the message box.</param>
        /// <param name="copyExceptionDetailsButtonText">The text for the 'Copy Error Details' button.</param>
        /// <param name="exceptionDetails">An exception that will be displayed in the error details.</param>
        /// <returns></returns>
        private static WpfMessageBox SetUpMessageBox(object owner, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string title, string description, string copyExceptionDetailsButtonText = null, Exception exceptionDetails = null)
        {
            var messageBoxWindow = new WpfMessageBox();
            messageBoxWindow.SetMessageBoxButtons(messageBoxButton);
            messageBoxWindow.SetMessageBoxIcon(messageBoxImage);

            messageBoxWindow.Title = title;

            // Kept so the Copy Error Details button has something to copy; the button is shown
            // only when this is non-null.
            messageBoxWindow._exceptionDetails = exceptionDetails;

            if (copyExceptionDetailsButtonText != null)
            {
                messageBoxWindow.btnCopyDetails.Content = copyExceptionDetailsButtonText;
            }

            if (exceptionDetails != null)
            {
                messageBoxWindow.btnCopyDetails.Visibility = Visibility.Visible;
            }
            else
            {
                messageBoxWindow.btnCopyDetails.Visibility = Visibility.Collapsed;
            }

            // A description containing "<Run" is treated as inline markup and handed to
            // TextBlockBehavior.SetFormattedText; anything else is shown as plain text. The
            // description must not be null, because Contains is called on it.
            if (description.Contains("<Run"))
            {
                TextBlockBehavior.SetFormattedText(messageBoxWindow.TxtDescription, description);
            }
            else
            {
                messageBoxWindow.TxtDescription.Text = description;
            }

            // The owner is set last, after content, buttons and icon are configured.
            messageBoxWindow.InitializeOwner(owner);
            return messageBoxWindow;
        }

        /// <summary>
        /// Shows the message box as a modal dialog and returns the chosen result.
        /// </summary>
        /// <returns>Result of MessageBox</returns>
        private MessageBoxResult ShowModalMessageBox()
        {
            // ShowDialog blocks until the window closes. By then OnClick or OnClosing has set the
            // result, so it is never None for the four standard button sets.
            ShowDialog();
            return _messageBoxResult;
        }

        /// <summary>
        /// Determines correct window to assign as owner and pipes messagebox to it.
        /// </summary>
        /// <param name="owner"></param>
        private void InitializeOwner(object owner)
        {
            // The owner is resolved in this order: a WPF Window, a non-zero IntPtr handle or
            // IWin32Window handle, Application.Current.MainWindow, then the process main window
            // handle. Any other owner type, and IntPtr.Zero, falls through to the fallbacks.
            var window = owner as Window;
            if (window != null)
            {
                Owner = window;
                return;
            }

            // A native owner handle is set through the wrapper, because the WPF Owner property
            // only accepts a Window.
            var nativeWindow = new NativeWindowWrapper(this);

            if (owner is System.Windows.Interop.IWin32Window win32Owner)
            {
                owner = win32Owner.Handle;
            }

            //if owner passed by user is not null then set it as owner
            if (owner is IntPtr)
            {
                var ownerHandle = (IntPtr)owner;
                if (ownerHandle != IntPtr.Zero)
                {
                    nativeWindow.Owner = ownerHandle;
                    return;
                }
            }

            //Find for some other owner if the user did not not provide 
            //any valid owner object
            if (!ReferenceEquals(Application.Current, null)
                && !ReferenceEquals(Application.Current.MainWindow, null))
            {
                Owner = Application.Current.MainWindow;
            }
            else
            {
                // Application.Current can be null when no WPF Application exists in the process,
                // so the Win32 main window handle is used instead.
                var mainWindow = Process.GetCurrentProcess().MainWindowHandle;
                if (mainWindow != IntPtr.Zero)
                {
                    nativeWindow.Owner = mainWindow;
                }
            }
        }

        private void SetMessageBoxIcon(MessageBoxImage messageBoxImage)
        {
            var imageUriPath = @"pack://application:,,,/MelroRia.Presentation;component/Images/";
            // Information and Asterisk, Error, Hand and Stop, and Warning and Exclamation share
            // enum values, so these cases cover every named member. None also gets the info icon,
            // and only an undefined cast value reaches default.
            switch (messageBoxImage)
            {
                case MessageBoxImage.None:
                case MessageBoxImage.Asterisk:
                    imageUriPath += "ic_info.png";
                    break;
                case MessageBoxImage.Hand:
                    imageUriPath += "ic_error.png";
                    break;
                case MessageBoxImage.Question:
                    imageUriPath += "ic_help.png";
                    break;
                case MessageBoxImage.Exclamation:
                    imageUriPath += "ic_alert.png";
                    break;
                default:
                    throw new ArgumentException("Unknown MessageBoxImage enum value.", "messageBoxImage");
            }

            ImgIcon.Source = new BitmapImage(new Uri(imageUriPath));
        }

        private void SetMessageBoxButtons(MessageBoxButton messageBoxButton)
        {
            // Stored so OnClosing can pick the implied answer when the window is closed without a
            // button.
            _messageBoxButtons = messageBoxButton;
            SetButtonsVisibility(messageBoxButton);

            switch (messageBoxButton)
            {
                case MessageBoxButton.OK:
                case MessageBoxButton.OKCancel:
                    btnOk.Focus();
                    // IsDefault makes Enter activate this button.
                    btnOk.IsDefault = true;
                    break;
                case MessageBoxButton.YesNo:
                case MessageBoxButton.YesNoCancel:
                    btnYes.Focus();
                    btnYes.IsDefault = true;
                    break;
            }
        }

        private void SetButtonsVisibility(MessageBoxButton messageBoxButton)
        {
            // All result buttons start Collapsed in the XAML, so only the ones made visible here
            // appear. IsCancel makes Escape activate that button. For OK alone, OK is both the
            // default and the cancel button.
            switch (messageBoxButton)
            {
                case MessageBoxButton.OK:
                    btnOk.Visibility = Visibility.Visible;
                    btnOk.IsCancel = true;
                    break;
                case MessageBoxButton.OKCancel:
                    btnCancel.Visibility = Visibility.Visible;
                    btnOk.Visibility = Visibility.Visible;
                    btnCancel.IsCancel = true;
                    break;
                case MessageBoxButton.YesNo:
                    btnYes.Visibility = Visibility.Visible;
                    btnNo.Visibility = Visibility.Visible;
                    btnNo.IsCancel = true;
                    break;
                case MessageBoxButton.YesNoCancel:
                    btnYes.Visibility = Visibility.Visible;
                    btnNo.Visibility = Visibility.Visible;
                    btnCancel.Visibility = Visibility.Visible;
                    btnCancel.IsCancel = true;
                    break;
            }
        }

        /// <summary>
        /// Event handler for the Click event of the buttons.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            // Sets the result before closing, so OnClosing sees a value other than None and keeps
            // it. A click from any other source leaves None, and OnClosing then maps it.
            if (Equals(e.Source, btnYes)) _messageBoxResult = MessageBoxResult.Yes;
            if (Equals(e.Source, btnNo)) _messageBoxResult = MessageBoxResult.No;
            if (Equals(e.Source, btnCancel)) _messageBoxResult = MessageBoxResult.Cancel;
            if (Equals(e.Source, btnOk)) _messageBoxResult = MessageBoxResult.OK;
            RootWindow.Close();
        }

        /// <summary>
        /// Method that gets called when Message box is rendered and is about to close
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Reached when the window is closed by the title bar, Alt+F4 or a click that set no
            // result. The answer then follows the button set: No for YesNo, Cancel for YesNoCancel
            // and OKCancel, OK for OK.
            if (_messageBoxResult == MessageBoxResult.None)
            {
                switch (_messageBoxButtons)
                {
                    case MessageBoxButton.YesNo:
                        _messageBoxResult = MessageBoxResult.No;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        _messageBoxResult = MessageBoxResult.Cancel;
                        break;
                    case MessageBoxButton.OK:
                        _messageBoxResult = MessageBoxResult.OK;
                        break;
                    case MessageBoxButton.OKCancel:
                        _messageBoxResult = MessageBoxResult.Cancel;
                        break;
                }
            }

            base.OnClosing(e);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Queued at Loaded priority so centering runs after this handler returns, when
            // ActualWidth and ActualHeight reflect the laid-out size.
            Dispatcher.BeginInvoke(new Action(CenterWindow), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Workaround for msgbox not centering on owner.
        /// </summary>
        private void CenterWindow()
        {
            // Centering is only needed when the owner is a native handle. With a WPF Owner,
            // CenterOwner already works, and other startup locations are left alone.
            if (WindowStartupLocation != WindowStartupLocation.CenterOwner || Owner != null)
                return;

            var window = new NativeWindowWrapper(this);
            if (window.Owner == IntPtr.Zero)
                return;

            var owner = new NativeWindowWrapper(window.Owner);
            var ownerBounds = owner.GetBounds();

            // Example: a 800x600 owner at (100,50) with a 300x200 dialog gives offsets 250 and
            // 200, so the dialog goes to Left 350, Top 250.
            var horizontalCenteringOffset = (ownerBounds.Width - ActualWidth) / 2;
            var verticalCenteringOffset = (ownerBounds.Height - ActualHeight) / 2;

            var horizontalCenteredLeft = ownerBounds.Left + horizontalCenteringOffset;
            var verticalCenteredTop = ownerBounds.Top + verticalCenteringOffset;

            Left = horizontalCenteredLeft;
            Top = verticalCenteredTop;
        }

        private void OnCopyDetailsClick(object sender, RoutedEventArgs e)
        {
            if (_exceptionDetails != null)
            {
                // Exception.ToString includes the type, message, stack trace and inner exceptions.
                Clipboard.SetText(_exceptionDetails.ToString());
            }
        }
    }
}
