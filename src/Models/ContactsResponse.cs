/*
 * Wraps a list of contacts under a single Contacts property.
 */
using System.Collections.Generic;

namespace MELRATOR.Models
{
    public class ContactsResponse
    {
        public List<Contact> Contacts { get; set; }
    }
}
