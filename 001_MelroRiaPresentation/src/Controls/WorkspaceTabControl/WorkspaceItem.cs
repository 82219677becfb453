/*
 * Wraps one IWorkspaceContent as a tab item. It copies the content's name into Name, relays the
 * content's Closed event as its own and forwards refresh and activation calls. CloseCommand only
 * raises ItemClosedByUser inside a wait state, leaving the decision to listeners. TryClose asks
 * the content first and raises Closed only if it agrees.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows.Input;
using MelroRia.Presentation.Mvvm;

namespace MelroRia.Presentation.Controls.WorkspaceTabControl
{
    public sealed class WorkspaceItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by TryClose after the content agrees, and whenever the content raises its own
        /// Closed.
        /// </summary>
        public event EventHandler Closed;
        /// <summary>
        /// Raised only by CloseCommand; nothing is closed here.
        /// </summary>
        public event EventHandler ItemClosedByUser;

        private IWorkspaceContent _content;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                // The handler is copied to a local so the null check and the call see the same
                // delegate; the event fires even when the value is unchanged.
                var propertyChanged = PropertyChanged;
                if (propertyChanged != null)
                {
                    propertyChanged(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }

        private string _name;

        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
        public IWorkspaceContent Content
        {
            get
            {
                return _content;
            }

            set
            {
                // Detach from the old content first so its events stop updating this item;
                // assigning null keeps the last Name.
                if (_content != null)
                {
                    _content.Closed -= ContentClosed;
                    _content.NameChanged -= ContentNameChanged;
                }

                _content = value;

                if (_content != null)
                {
                    _content.Closed += ContentClosed;
                    _content.NameChanged += ContentNameChanged;
                    // The initial name comes from the content; later changes arrive through
                    // ContentNameChanged.
                    Name = _content.Name;
                }

                var propertyChanged = PropertyChanged;
                if (propertyChanged != null)
                {
                    propertyChanged(this, new PropertyChangedEventArgs("Content"));
                }
            }
        }

        public ICommand CloseCommand { get; private set; }

        public WorkspaceItem()
        {
            CloseCommand = new RelayCommand(CloseExecute);
        }

        public bool CanClose()
        {
            // An item without content counts as closable.
            return Content == null || Content.CanClose();
        }

        public bool TryClose()
        {
            if (Content != null)
            {
                // On refusal the subscriptions stay and Closed is not raised.
                if (!Content.TryClose())
                {
                    return false;
                }

                // Handlers are removed, but _content still references the closed content.
                Content.Closed -= ContentClosed;
                Content.NameChanged -= ContentNameChanged;
            }

            var closed = Closed;
            if (closed != null)
            {
                closed(this, EventArgs.Empty);
            }

            return true;
        }

        public void Refresh()
        {
            if (Content != null)
            {
                Content.Refresh();
            }
        }

        public void OnActivated()
        {
            if (Content != null)
            {
                Content.OnActivated();
            }
        }

        public void OnDeactivated()
        {
            if (Content != null)
            {
                Content.OnDeactivated();
            }
        }

        private void CloseExecute()
        {
            // The using disposes the wait state after all ItemClosedByUser handlers run, even if
            // one throws.
            using (WaitStateManager.StartWaitState())
            {
                var closedByUser = ItemClosedByUser;
                if (closedByUser != null)
                {
                    closedByUser(this, EventArgs.Empty);
                }
            }
        }

        private void ContentClosed(object sender, EventArgs e)
        {
            var closed = Closed;
            if (closed != null)
            {
                // The sender becomes this item; the content's event args pass through unchanged.
                closed(this, e);
            }
        }

        private void ContentNameChanged(object sender, ValueChangedEventArgs<string> e)
        {
            // Goes through the setter so PropertyChanged fires for Name.
            Name = e.NewValue;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
