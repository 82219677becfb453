using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace MelroRia.Presentation.Controls.Menu
{
	/// <summary>
	/// Interaction logic for MenuControl.xaml
	/// </summary>
	public partial class MenuControl: IDisposable
	{
		#region Fields
		/// <summary>
		/// Backing fields for PrintControl and AboutControl. Each is filled on first read from its
		/// factory, then kept.
		/// </summary>
		private UserControl _printControl;
		private UserControl _aboutControl;

		private const int SW_SHOWNORMAL = 0x01;
		private const int SW_SHOWMAXIMIZED = 0x03;
		private const int SW_RESTORE = 0x09;
		/// <summary>
		/// Button whose page was last shown. OnHelpClick checks it again so that Help never stays
		/// selected in the radio group.
		/// </summary>
		private RadioButton _currentCheckedRB;
		public Process HelpProcess;
		#endregion Fields


		#region Properties

		/// <summary>
		/// Outside code can only read HasOpenedTab. It is set here from OpenedTabName through this
		/// key.
		/// </summary>
		private static readonly DependencyPropertyKey HasOpenedTabPropertyKey =
			DependencyProperty.RegisterReadOnly("HasOpenedTab", typeof(bool),
			typeof(MenuControl), new PropertyMetadata(false));

		public static readonly DependencyProperty HasOpenedTabProperty =
			HasOpenedTabPropertyKey.DependencyProperty;

		public string OpenedTabName
		{
			get { return (string)GetValue(OpenedTabNameProperty); }
			set { SetValue(OpenedTabNameProperty, value); }
		}

		public bool HasOpenedTab
		{
			get { return (bool)GetValue(HasOpenedTabProperty); }
			private set { SetValue(HasOpenedTabPropertyKey, value); }
		}

		/// <summary>
		/// Control which should be shown in menu when user clicks corresponding button
		/// </summary>
		public UserControl NewControl { get; set; }

		/// <summary>
		/// Control which should be shown in menu when user clicks corresponding button
		/// </summary>
		public UserControl OpenControl { get; set; }

		/// <summary>
		/// Control which should be shown in menu when user clicks corresponding button
		/// </summary>
		public UserControl SaveControl { get; set; }

		/// <summary>
		/// Control which should be shown in menu when user clicks corresponding button
		/// </summary>
		public UserControl PrintControl
		{
			// On first read the control is built by CreatePrintControl. With no factory it returns
			// null and the pane is cleared. Setting null makes the next read call the factory
			// again.
			get
			{
				if (_printControl == null && CreatePrintControl != null)
				{
					_printControl = CreatePrintControl();
				}
				return _printControl;
			}
			set
			{
				_printControl = value;
			}
		}

		public Func<UserControl> CreatePrintControl { get; set; }

		/// <summary>
		/// Control which should be shown in menu when user clicks corresponding button
		/// </summary>
		public UserControl AboutControl
		{
			// Same lazy rule as PrintControl, using CreateAboutControl.
			get
			{
				if (_aboutControl == null && CreateAboutControl != null)
				{
					_aboutControl = CreateAboutControl();
				}
				return _aboutControl;
			}
			set {_aboutControl = value;}
		}

		public Func<UserControl> CreateAboutControl { get; set; }

		#endregion Properties

		public MenuControl()
		{
			InitializeComponent();

			// A button is checked from the start, so OpenMenu finds a checked button unless code
			// unchecks them all.
			this.NewButton.IsChecked = true;

		}

		#region Methods

		//programm calls this method to show new control
		public void ShowNewControl()
		{
			this.NewButton.IsChecked = true;
			// Setting IsChecked from code raises no Click, so the handler is called directly. The
			// args are null, so handlers must not read them.
			this.OnNewClick(this, null);
		}

		//programm calls this method to show open control
		public void ShowOpenControl()
		{
			this.OpenButton.IsChecked = true;
			this.OnOpenClick(this, null);
		}

		public void HideOpenControl()
		{
			this.OpenButton.Visibility = Visibility.Collapsed;
		}

		//programm calls this method to show print preview control
		public void ShowPrintControl()
		{
			// Unlike OnPrintClick, this puts the print control in the pane and runs no command.
			this.PrintButton.IsChecked = true;
			this.MenuContent.Content = this.PrintControl;
		}

		//programm calls this method to show About control
		public void ShowAboutControl()
		{
			this.AboutButton.IsChecked = true;
			this.OnAboutClick(this, null);
		}

		//programm calls this method to enable open button of menu
		public void EnableOpenControl()
		{
			this.OpenButton.IsEnabled = true;
		}

		//programm calls this method to disable open button of menu
		public void DisableOpenControl()
		{
			this.OpenButton.IsEnabled = false;
		}

		//programm calls this method to enable save button of menu
		public void EnableSaveControl()
		{
			this.SaveButton.IsEnabled = true;
		}

		//programm calls this method to disable save button of menu
		public void DisableSaveControl()
		{
			this.SaveButton.IsEnabled = false;
		}

		//programm calls this method to hide save button of menu
		public void HideSaveControl()
		{
			this.SaveButton.Visibility = Visibility.Collapsed;
		}

		//programm calls this method to enable save as button of menu
		public void EnableSaveAsControl()
		{
			this.SaveAsButton.IsEnabled = true;
		}

		//programm calls this method to disable save as button of menu
		public void DisableSaveAsControl()
		{
			this.SaveAsButton.IsEnabled = false;
		}

		//programm calls this method to hide save as button of menu
		public void HideSaveAsControl()
		{
			this.SaveAsButton.Visibility = Visibility.Collapsed;
		}

		//programm calls this method to enable Help push button
		public void EnableHelpControl()
		{
			this.HelpButton.IsEnabled = true;
		}

		//programm calls this method to disable Help push button
		public void DisableHelpControl()
		{
			this.HelpButton.IsEnabled = false;
		}

		//programm calls this method to enable About push button
		public void EnableAboutControl()
		{
			this.AboutButton.IsEnabled = true;
		}

		//programm calls this method to disable About push button
		public void DisableAboutControl()
		{
			this.AboutButton.IsEnabled = false;
		}

		//programm calls this method to enable print push button
		public void EnablePrintControl()
		{
			this.PrintButton.IsEnabled = true;
		}

		//programm calls this method to disable print push button
		public void DisablePrintControl()
		{
			this.PrintButton.IsEnabled = false;
		}

		public void HideOptionsButton()
		{
			this.OptionsButton.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// The handler also checks SaveAsButton, so the menu shows it as selected.
		/// </summary>
		public void ClickSaveAsButton()
		{
			this.OnSaveAsClick(this, null);
		}
		#endregion Functions

		#region Help Event

		public string HelpFilePath { get; set; }
		public string HelpFileTitle { get; set; }

		#endregion 

		/// <summary>
		/// Runs the handler of the checked button again to refresh the pane. Throws if no button is
		/// checked.
		/// </summary>
		public void OpenMenu()
		{
			if (NewButton.IsChecked == true)
			{
				OnNewClick(this, null);
			}
			else if (OpenButton.IsChecked == true)
			{
				OnOpenClick(this, null);
			}
			else if (SaveButton.IsChecked == true)
			{
				OnSaveAsClick(this, null);
			}
			else if (SaveAsButton.IsChecked == true)
			{
				OnSaveAsClick(this, null);
			}
			else if (PrintButton.IsChecked == true)
			{
				OnPrintClick(this, null);
			}
			else if (OptionsButton.IsChecked == true)
			{
				OnOptionsClick(this, null);
			}
			else if (HelpButton.IsChecked == true)
			{
				OnHelpClick(this, null);
			}
			else if (AboutButton.IsChecked == true)
			{
				OnAboutClick(this, null);
			}
			else
			{
				throw new NotImplementedException("Unknown button is checked!");
			}
		}
		
		public void ResetMenuContent()
		{
			MenuContent.Content = null;
		}

		#region Event Handlers
		//called when user clicks new button
		private void OnNewClick(object sender, RoutedEventArgs e)
		{
			MenuContent.Content = NewControl;
			_currentCheckedRB = NewButton;
		}

		//called when user clicks open button
		private void OnOpenClick(object sender, RoutedEventArgs e)
		{
			MenuContent.Content = OpenControl;
			_currentCheckedRB = OpenButton;
		}

		//called when user clicks save button
		private void OnSaveClick(object sender, RoutedEventArgs e)
		{
			// Runs the routed Save command with this control as target. No page is shown, so the
			// pane keeps its previous content.
			MenuCommands.Save.Execute(null, this);
			_currentCheckedRB = SaveButton;
		}

		//called when user clicks save as button
		private void OnSaveAsClick(object sender, RoutedEventArgs e)
		{
			// Checked here because ClickSaveAsButton and OpenMenu reach this handler without a
			// click.
			SaveAsButton.IsChecked = true;
			MenuContent.Content = SaveControl;
			_currentCheckedRB = SaveAsButton;
		}

		//called when user clicks print button
		private void OnPrintClick(object sender, RoutedEventArgs e)
		{
			MenuCommands.Print.Execute(null, this);
			_currentCheckedRB = PrintButton;
		}

		private void OnOptionsClick(object sender, RoutedEventArgs e)
		{
			_currentCheckedRB = OptionsButton;
		}


		#endregion Event Handlers
		
		#region API

		#region Help


		[DllImport("user32.dll")]
		private static extern int SetForegroundWindow(IntPtr hWnd);
		[DllImport("user32.dll")]
		private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		private Assembly GetAssembly()
		{
			return Assembly.GetExecutingAssembly();
		}

		public string GetInstallationRelativeFilePath(string relativeFileName)
		{
			// Resolves against this assembly's folder. For example, a Location of C:\App\x.dll and
			// "Help.chm" give C:\App\Help.chm. An empty Location gives an empty string.
			string filePath = GetAssembly().Location;
			if(!string.IsNullOrEmpty(filePath))
			{
				// Get just the .dll's path
				filePath = Path.GetDirectoryName(filePath) ?? string.Empty;

				// Append the given filename
				filePath = Path.Combine(filePath, relativeFileName);

				return filePath;
			}

			return string.Empty;
		}

		/// <summary>
		/// The order matters. First any window titled HelpFileTitle is brought to the front.
		/// Otherwise our own running help process is restored. Only then is HelpFilePath started,
		/// through the shell.
		/// </summary>
		public void OnHelpClick(object sender, RoutedEventArgs e)
		{
			try
			{
				if(!IsProcessCreated(HelpFileTitle))
				{
					if(HelpProcess != null && !HelpProcess.HasExited)
					{
						ShowWindow(HelpProcess.MainWindowHandle, SW_RESTORE);
						SetForegroundWindow(HelpProcess.MainWindowHandle);
					}
					else
					{
						HelpProcess = new Process
						{
							StartInfo =
							    {
							        FileName = HelpFilePath,
							        UseShellExecute = true
							    }
						};
						HelpProcess.Exited += new EventHandler(helpProcess_Exited);
						HelpProcess.Start();
					}
				}
			}
			catch
			{
				// help could not be opened, the menu stays as it is
			}
			finally
			{
				// Runs even if opening help failed, so the previous button and its page stay
				// selected in place of Help.
				if(_currentCheckedRB != null)
				{
					_currentCheckedRB.IsChecked = true;
				}
			}
		}

		void helpProcess_Exited(object sender, EventArgs e)
		{
			HelpProcess = null;
		}


		/// <summary>
		/// IsProcessCreated returns whether a window with the given caption is already open
		/// and brings it to front if so
		/// </summary>
		/// <param name="HelpFileTitle">The Caption of the CHM Help</param>
		/// <returns>true if such a window was found</returns>
		private bool IsProcessCreated(string HelpFileTitle)
		{
			// With no title the search is skipped, so only HelpProcess decides whether help is
			// already open.
			if(String.IsNullOrEmpty(HelpFileTitle))
			{
				return false;
			}

			Process[] allProcesses = Process.GetProcesses();
			// The first process whose main window title matches exactly, case included, wins.
			foreach(Process p in allProcesses)
			{
				// If the CaptionTest matches the MainWindowTitle, then don't restart CHM, just bring it to front
				if(HelpFileTitle == p.MainWindowTitle)
				{
					// Restores a minimised window before asking for it to come to the front.
					ShowWindow(p.MainWindowHandle, SW_RESTORE);
					SetForegroundWindow(p.MainWindowHandle);

					return true;
				}

			}
			return false;
		}

		#endregion Help

		private void OnAboutClick(object sender, RoutedEventArgs e)
		{
			MenuContent.Content = AboutControl;
			_currentCheckedRB = AboutButton;
		}

		#endregion API

		#region Dependency Properties

		public static readonly DependencyProperty OpenedTabNameProperty =
			DependencyProperty.Register("OpenedTabName", typeof (string),
			typeof (MenuControl), new FrameworkPropertyMetadata(string.Empty, OnOpenedTabNameChanged));

		private static void OnOpenedTabNameChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			// The property is checked before forwarding to the instance method.
			if (e.Property == OpenedTabNameProperty)
			{
				((MenuControl)d).OnOpenedTabNameChanged(e);
			}
		}

		private void OnOpenedTabNameChanged(DependencyPropertyChangedEventArgs e)
		{
			// Any non-empty name counts as an opened tab. Null or empty gives false.
			HasOpenedTab = !string.IsNullOrEmpty(OpenedTabName);
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Kills help only if this control started it and it still runs. Windows found by title are
		/// left open.
		/// </summary>
		public void Dispose()
		{
			if(HelpProcess != null && !HelpProcess.HasExited) 
			{
				HelpProcess.Kill();
			}
		}

		#endregion
	}
}
