/*
 * Exposes a settable observable collection of ContactItem entries and nothing else.
 */
using System.Collections.ObjectModel;

namespace MelroRia.Presentation.Controls.ContactList
{
    public class ContactsListViewModelBase
    {
        public ObservableCollection<ContactItem> ContactItems { get; set; }
    }
}
