using System;

namespace MelroRia.Presentation.Mvvm
{
    /// <summary>
    /// Content shown in a workspace tab. WorkspaceItem takes its Name, follows NameChanged and
    /// Closed, and forwards the close and activation calls to it.
    /// </summary>
    public interface IWorkspaceContent
    {
        string Name { get; }

        event EventHandler Closed;
        event EventHandler<ValueChangedEventArgs<string>> NameChanged;

        /// <summary>
        /// Whether the content may be closed now.
        /// </summary>
        bool CanClose();

        /// <summary>
        /// Closes the content; false when it refuses.
        /// </summary>
        bool TryClose();

        void Refresh();
        void OnActivated();
        void OnDeactivated();
    }
}
