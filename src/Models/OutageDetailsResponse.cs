/*
 * Root of the outage XML: one OutageSummary element, repeated Section elements read straight into
 * a list, and a ColorRanges wrapper holding Range items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MELRATOR.Models
{
    public class OutageDetailsResponse
    {
        [XmlElement("OutageSummary")]
        public OutageSummary Summary { get; set; }
        [XmlElement("Section")]
        public List<Section> Sections { get; set; }
        [XmlArray("ColorRanges")]
        [XmlArrayItem("Range")]
        public List<ColorRange> ColorRanges { get; set; }
    }
}
