/*
 * Holds one alert message read from JSON: the view it targets, its id, title, body text, redirect
 * link, two button labels, and a show flag kept as a string, which the sample data sets to "Y".
 */
using Newtonsoft.Json;

namespace MELRATOR.Models
{
    public class AlertInfo
    {
        [JsonProperty("view_name")]
        public string PageId { get; set; }
        [JsonProperty("messageid")]
        public string MessageId { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("content")]
        public string Content { get; set; }
        [JsonProperty("redirect_url")]
        public string Url { get; set; }
        [JsonProperty("primary_button")]
        public string PrimaryButtonText { get; set; }
        [JsonProperty("secondary_button")]
        public string SecondaryButtonText { get; set; }
        [JsonProperty("show")]
        public string Active { get; set; }
    }
}
