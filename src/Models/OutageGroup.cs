/*
 * Observable group of label and value rows built from one outage, named by its outage number so it
 * can head a grouped list.
 */
using System.Collections.ObjectModel;

namespace MELRATOR.Models
{

    public class OutageGroup : ObservableCollection<OutageDetailItem>
    {
        public string Name { get; set; }

        public OutageGroup(Outage outage)
        {
            // Example: outage number 42 gives the header text, a space, then "42".
            this.Name = $"{Resources.OutageNumberHeaderText} {outage.OutageNum}";

            // Rows go in through Items, so no change notifications fire while building; order is
            // impact, status, reported time, estimated repair.
            this.Items.Add(new OutageDetailItem { Key = Resources.OutageDetailImpactText, Value = outage.Impact });
            this.Items.Add(new OutageDetailItem { Key = Resources.OutageDetailStatusText, Value = outage.Status });
            this.Items.Add(new OutageDetailItem { Key = Resources.OutageDetailReportedText, Value = outage.Timestamp });
            // A missing ETOR (no etor element) and whitespace-only values like "  " fall back to
            // the default text.
            this.Items.Add(new OutageDetailItem { Key = Resources.OutageDetailEstimatedRepairText, Value = string.IsNullOrWhiteSpace(outage.ETOR) ? Resources.OutageDetailDefaultETOR : outage.ETOR });
        }
    }
}
