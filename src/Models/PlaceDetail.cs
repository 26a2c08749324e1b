/*
 * JSON-mapped payment location with derived display strings. NameFeeWorkAround appends the agent
 * type to the name when one is present, and FeeHeadingToShow picks a heading from the raw Fee and
 * the formatted fee together.
 */
using Newtonsoft.Json;

namespace MELRATOR.Models
{
    public class PlaceDetail
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Address")]
        public string Address { get; set; }

        [JsonProperty("Latitude")]
        public double? Latitude { get; set; }

        [JsonProperty("Longitude")]
        public double? Longitude { get; set; }

        [JsonProperty("Distance")]
        public string Distance { get; set; }

        [JsonProperty("Fee")]
        public string Fee { get; set; }

        [JsonProperty("FeeFormatted")]
        public string FeeFormatted { get; set; }

        [JsonProperty("BusinessHours")]
        public string BusinessHours { get; set; }
        [JsonProperty("AgentType")]
        public string AgentType { get; set; }

        /// <summary>
        /// True only when both coordinates are present; a zero latitude or longitude still counts
        /// as valid.
        /// </summary>
        public bool HasValidLocation()
        {
            return (this.Latitude.HasValue && this.Longitude.HasValue);
        }

        public string NameFeeWorkAround
        {
            get
            {
                // Blank or whitespace-only agent types are treated as absent. Example: Name "Main
                // St" with AgentType "Walk-in" gives "Main St: Walk-in"; with AgentType "  " it
                // gives "Main St".
                if (!string.IsNullOrEmpty(this.AgentType) && !string.IsNullOrWhiteSpace(this.AgentType))
                {
                    return Name + ": " + AgentType;
                }
                else
                {
                    return Name;
                }
            }
        }

        public string FeeHeadingToShow
        {
            get
            {
                if (!string.IsNullOrEmpty(this.FeeFormatted) && !string.IsNullOrWhiteSpace(this.FeeFormatted))
                {
                    // Only the exact strings "0" and "0.00" count as free; "0.0" or a null Fee
                    // falls to the default case. Example: Fee "1.50" with FeeFormatted "$1.50"
                    // gives "Additional Fee: $1.50".
                    switch (this.Fee)
                    {
                        case "0":
                        case "0.00":
                            {
                                return "No additional fee";
                            }
                        default:
                            {
                                return "Additional Fee: " + FeeFormatted;
                            }
                    }
                }
                else
                {
                    // A blank formatted fee is returned unchanged, so null stays null and
                    // whitespace stays whitespace.
                    return FeeFormatted;
                }
            }
        }
    }
}
