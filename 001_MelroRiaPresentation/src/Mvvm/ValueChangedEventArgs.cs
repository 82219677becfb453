using System;

namespace MelroRia.Presentation.Mvvm
{
    /// <summary>
    /// Carries the new value of a changed property.
    /// </summary>
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T newValue)
        {
            NewValue = newValue;
        }

        public T NewValue { get; private set; }
    }
}
