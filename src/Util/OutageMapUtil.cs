/*
 * Picks the display colour band for an outage section by matching its customer count against a
 * list of ranges.
 */
using System.Collections.Generic;
using System.Linq;
using MELRATOR.Models;

namespace MELRATOR.Util
{
    public class OutageMapUtil
    {
        public static ColorRange ColorForOutageSection(Section outageSection, List<ColorRange> colorRanges)
        {
            foreach (ColorRange colorRange in colorRanges)
            {
                // Both bounds are inclusive, and the first matching range in list order wins, so
                // overlapping ranges resolve to the earlier one; for example, with ranges 1–10 and
                // 10–50, a count of 10 gets 1–10.
                if (outageSection.CustomerCount >= colorRange.Min && outageSection.CustomerCount <= colorRange.Max)
                {
                    return colorRange;
                }
            }
            // When nothing matches, including an empty list, a new default ColorRange is returned
            // instead of null.
            return new ColorRange();
        }
    }
}
