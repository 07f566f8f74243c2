using System;
using System.Collections.Generic;

namespace MsmsImportExport
{
    // The host hands peaks over as dictionaries and its own types as object, so values are read by name.
    public static class PeakExtensions
    {
        public static T Get<T>(this IDictionary<string, object> peak, string key)
        {
            return (T)peak[key];
        }

        public static T GetProperty<T>(this object item, string name)
        {
            return (T)item.GetType().GetProperty(name).GetValue(item);
        }

        public static TimeSpan ChooseMinimumRetentionTime(this IDictionary<string, object> peak)
        {
            return peak.Get<TimeSpan>("retentionTimeMinimum");
        }

        public static TimeSpan ChooseMaximumRetentionTime(this IDictionary<string, object> peak)
        {
            return peak.Get<TimeSpan>("retentionTimeMaximum");
        }
    }
}
