/*
 * Maps one XML Outage element to strings: number, timestamp, duration, impact, status and etor. An
 * empty etor element yields an empty string.
 */
using System.Xml.Serialization;

namespace MELRATOR.Models
{
    public class Outage
    {
        [XmlElement("outagenum")]
        public string OutageNum { get; set; }
        [XmlElement("timestamp")]
        public string Timestamp { get; set; }
        [XmlElement("duration")]
        public string Duration { get; set; }
        [XmlElement("impact")]
        public string Impact { get; set; }
        [XmlElement("status")]
        public string Status { get; set; }
        [XmlElement("etor")]
        public string ETOR { get; set; }
    }
}
