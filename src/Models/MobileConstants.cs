/*
 * A named setting read from JSON as two strings; ToString renders both fields as single-quoted,
 * JSON-like text.
 */
using Newtonsoft.Json;

namespace MELRATOR.Models
{
    public class MobileConstants
    {
        [JsonProperty("constant_name")]
        public string VariableName { get; set; }
        [JsonProperty("constant_value")]
        public string Value { get; set; }

        public override string ToString()
        {
            return "{ 'constant_name':'" + VariableName + "', 'constant_value':'" + Value + "' }";
        }
    }
}
