/*
 * Maps one XML Range element, pairing a customer-count span, custmin to custmax, with a hex color.
 */
using System.Xml.Serialization;

namespace MELRATOR.Models
{
    public class ColorRange
    {
        [XmlElement("custmin")]
        public int Min { get; set; }
        [XmlElement("custmax")]
        public int Max { get; set; }
        [XmlElement("hexcode")]
        public string HexColor { get; set; }
    }
}
