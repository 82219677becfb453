using System.ComponentModel;

namespace LormeNex.RFID
{
    public abstract class PropertyChangedViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy means the null check and the call use the same delegate even if a
            // handler is removed meanwhile.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
