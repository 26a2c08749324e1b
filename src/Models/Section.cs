/*
 * XML-mapped outage section: a customer count, coordinate strings read from the coords children of
 * the location element, and the repeated Outage elements directly under it.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace MELRATOR.Models
{
    public class Section
    {
        [XmlElement("custcount")]
        public int? CustomerCount { get; set; }

        [XmlArray("location")]
        [XmlArrayItem("coords")]
        public List<string> Coordinates { get; set; }

        [XmlElement("Outage")]
        public List<Outage> Outages { get; set; }
    }
}
