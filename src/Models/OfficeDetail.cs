/*
 * A place detail extended with opening hours read from JSON.
 */
using Newtonsoft.Json;

namespace MELRATOR.Models
{
    public class OfficeDetail : PlaceDetail
    {
        [JsonProperty("Hours")]
        public string Hours { get; set; }
    }
}
