/*
 * Event data holding the outage section whose info window was selected, as raised by OutageMap.
 */
using System;
using MELRATOR.Models;

namespace MELRATOR.Controls
{
    public class OutageSectionDetailClickedEventArgs : EventArgs
    {
        public OutageSectionDetailClickedEventArgs(Section outageSection)
        {
            this.OutageSection = outageSection;
        }

        /// <summary>Outage Section</summary>
        public Section OutageSection { get; set; }
    }
}
