/*
 * Plain data holder for one contact entry: group, subgroup, name, email and a list of numbers.
 */
using System.Collections.Generic;

namespace MelroRia.Presentation.Controls.ContactList
{
    public class ContactItem
    {
        public string GroupName { get; set; }
        public string SubgroupName { get; set; }
        public string ContactName { get; set; }
        public List<string> ContactNumbers { get; set; }
        public string ContactEmail { get; set; }
    }
}
