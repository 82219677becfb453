/*
 * Wraps a plugin model for display, passing its fields through read-only and keeping an install
 * state that writes back to the model's Installed flag.
 */
using System.Diagnostics;
using System.Windows.Input;
using MelroRia.Presentation.Controls.ExtensionsBar;
using MelroRia.Presentation.Mvvm;

namespace MelroRia.Presentation.Controls.ExtrasControl
{
	public class ExtraItem: NotifyPropertyChangedBase
	{
		public enum ExtraItemState
		{
			Installed,
			Installing,
			Uninstalled
		}

		private readonly AppModel _plugin;
		private ExtraItemState _itemState;

		public ExtraItem(AppModel plugin)
		{
			// A plugin starts only as Installed or Uninstalled, taken from its flag; Installing is
			// never chosen here.
			_itemState = plugin.Installed ? ExtraItemState.Installed : ExtraItemState.Uninstalled;
			_plugin = plugin;
			RequestInstallCommand = new RelayCommand(RequestInstallCommandExecute);
		}

		/// <summary>
		/// Получить или установить состояние плагина
		/// </summary>
		public ExtraItemState ItemState
		{
			get { return _itemState; }
			set
			{
				// Setting the same state returns early, so no change notification fires.
				if(value == _itemState) return;
				// Any state other than Installed, including Installing, clears the model's
				// Installed flag.
				_plugin.Installed = value == ExtraItemState.Installed;
				_itemState = value;
				OnPropertyChanged("ItemState");
			}
		}

		/// <summary>
		/// Id плагина
		/// </summary>
		public string Id
		{
			get { return _plugin.Id; }
		}

		/// <summary>
		/// Имя плагина
		/// </summary>
		public string Name
		{
			get { return _plugin.Name; }
		}

		/// <summary>
		/// Подсказка
		/// </summary>
		public string Tooltip
		{
			get { return _plugin.Tooltip; }
		}

		/// <summary>
		/// Иконка
		/// </summary>
		public byte[] Icon
		{
			get { return _plugin.Icon; }
		}

		/// <summary>
		/// Об'ект активен?
		/// </summary>
		public bool IsActive
		{
			get { return _plugin.IsActive; }
		}

		public ICommand RequestInstallCommand { get; private set; }

		private void RequestInstallCommandExecute()
		{
			// Opens a web page through the shell; nothing is installed and ItemState is left
			// unchanged.
			Process.Start(new ProcessStartInfo("http://www.labelvendor.example/") { UseShellExecute = true });
		}
	}
}
