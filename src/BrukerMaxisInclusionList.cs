/*
 * Writes an inclusion list as ASCII CSV, one line per peak, giving retention time, window length
 * and isolation m/z range. The public Export is published through MEF and wraps the caller's
 * stream in a buffered writer. The private overload walks each peak's nested objects by property
 * name down to its isotope list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Text;
using MsmsImportExport;

namespace BrukerMaxisInclusionListExport
{
    public static class BrukerMaxisInclusionList
    {
        [Export("Nonlinear.Rothbury.Lcms.InclusionListWriter2")]
        [ExportMetadata("Name", "Bruker Maxis inclusion list")]
        [ExportMetadata("FileFilter", "Bruker Maxis inclusion lists (*.csv)|*.csv")]
        public static void Export(IEnumerable<IDictionary<string, object>> peaks, Stream stream)
        {
            // The writer is flushed in the finally block but not disposed, so buffered text
            // reaches the stream even on an exception, and the caller's stream stays open.
            var sw = new StreamWriter(stream, Encoding.ASCII) {AutoFlush = false};
            try
            {
                Export(peaks, sw);
            }
            finally
            {
                sw.Flush();
            }
        }

        private static void Export(IEnumerable<IDictionary<string, object>> peaks, TextWriter writer)
        {
            foreach (var peak in peaks)
            {
                var cluster =
                    peak.Get<object>("peak").GetProperty<object>("RepresentativeShape").GetProperty<object>("Outline")
                        .GetProperty<object>("IsotopeCluster").GetProperty<IEnumerable>("Isotopes").GetEnumerator();

                // Peaks with no isotopes produce no line.
                if (!cluster.MoveNext())
                    continue;
                // Only the first isotope's m/z range is written.
                var firstIsotope = cluster.Current;
                var isolationStartMz = firstIsotope.GetProperty<double>("StartMZ");
                var isolationEndMz = firstIsotope.GetProperty<double>("EndMZ");

                var retentionTimeMean = peak.Get<TimeSpan>("retentionTimeMean").TotalSeconds;
                var windowStart = peak.ChooseMinimumRetentionTime().TotalSeconds;
                var windowEnd = peak.ChooseMaximumRetentionTime().TotalSeconds;
                // For example, a window from 120 s to 180 s gives a length of 60.
                var windowLength = windowEnd - windowStart;
                // Invariant culture keeps '.' as the decimal point, so commas only separate
                // fields; '#' rounds to a whole number (60.4 prints 60) and '#.####' to four
                // decimals.
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "{0:#}, {1:#}, {2:#.####}, {3:#.####}",
                    retentionTimeMean,
                    windowLength,
                    isolationStartMz,
                    isolationEndMz));
            }
        }
    }
}
