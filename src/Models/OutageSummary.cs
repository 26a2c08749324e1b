/*
 * XML-mapped outage totals; both counts are nullable so an absent element stays null rather than
 * becoming zero.
 */
using System.Xml.Serialization;

namespace MELRATOR.Models
{
    public class OutageSummary
    {
        [XmlElement("TotalNoOutages")]
        public int? TotalNumberOfOutages { get; set; }

        [XmlElement("NoCustomersAffected")]
        public int? NumberOfCustomersAffected { get; set; }
    }
}
