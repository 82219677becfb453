/*
 * Base for view models: derived classes call OnPropertyChanged with a property name to notify
 * subscribers.
 */
using System.ComponentModel;

namespace LormeNex.RFID
{
    public abstract class PropertyChangedViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
