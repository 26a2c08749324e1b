/*
 * JSON shape of one contact entry, with name, phone number, email and hours all kept as plain
 * strings.
 */
using Newtonsoft.Json;

namespace MELRATOR.Models
{
    public class Contact
    {
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("Number")]
        public string Number { get; set; }
        [JsonProperty("Email")]
        public string Email { get; set; }
        [JsonProperty("Hours")]
        public string Hours { get; set; }
    }
}
