/*
 * A plain key and value string pair with no serialization mapping.
 */
namespace MELRATOR.Models
{
    public class OutageDetailItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
