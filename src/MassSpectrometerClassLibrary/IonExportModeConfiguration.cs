using System;
using System.Collections.Generic;

namespace MassSpectrometerClassLibrary
{
    /// <summary>
    /// Which acquisition slots (1 to 5) of an analysis are exported, built from the analysis's
    /// IonExportMode: five comma-separated counts, one for each slot, such as "1,1,0,0,0".
    /// </summary>
    public class IonExportModeConfiguration
    {
        private List<IonExportModeRule> rules = new List<IonExportModeRule>();

        public IonExportModeConfiguration(string ionExportMode)
        {
            foreach (string count in ionExportMode.Split(','))
            {
                rules.Add(new IonExportModeRule(Convert.ToInt32(count.Trim())));
            }
        }

        /// <summary>
        /// The rule of slot nSlot + 1 (0 to 4).
        /// </summary>
        public IonExportModeRule this[int nSlot]
        {
            get { return rules[nSlot]; }
        }
    }

    /// <summary>
    /// One acquisition slot's export count.
    /// </summary>
    public class IonExportModeRule
    {
        private int count;

        public IonExportModeRule(int exportCount)
        {
            count = exportCount;
        }

        /// <summary>
        /// True when n is below the slot's count, so a slot with count 0 exports nothing.
        /// </summary>
        public bool IsRuleValid(int n)
        {
            return n < count;
        }
    }
}
