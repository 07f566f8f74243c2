/*
 * Checks that the writer found through MEF turns name-keyed peaks, whose isotopes sit in nested
 * anonymous objects, into comma-separated text rows that do not depend on the current culture.
 */
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Text;
using BrukerMaxisInclusionListExport;
using Xunit;

public class ExportTests
{
    static IDictionary<string, object> Peak(double mean, double min, double max, params double[] mz)
    {
        var isotopes = Enumerable.Range(0, mz.Length / 2).Select(i => new { StartMZ = mz[2 * i], EndMZ = mz[2 * i + 1] });
        return new Dictionary<string, object>
        {
            ["peak"] = new { RepresentativeShape = new { Outline = new { IsotopeCluster = new { Isotopes = isotopes } } } },
            ["retentionTimeMean"] = TimeSpan.FromSeconds(mean),
            ["retentionTimeMinimum"] = TimeSpan.FromSeconds(min),
            ["retentionTimeMaximum"] = TimeSpan.FromSeconds(max),
        };
    }

    [Fact]
    public void WritesOneRowAPeakThroughMef()
    {
        var container = new CompositionContainer(new AssemblyCatalog(typeof(BrukerMaxisInclusionList).Assembly));
        var writer = container.GetExports<Action<IEnumerable<IDictionary<string, object>>, Stream>, IDictionary<string, object>>(
            "Nonlinear.Rothbury.Lcms.InclusionListWriter2").Single();
        // German culture uses a comma as the decimal separator, so the expected '500.12' shows
        // that the writer formats numbers invariantly.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        var stream = new MemoryStream();

        // In the expected text, mean 135.4 appears as 135, and width is 150 − 120 = 30 but blank
        // when zero. Only the first isotope's range is written, and the peak without isotopes
        // gives no row.
        writer.Value(new[] { Peak(135.4, 120, 150, 500.12, 501.5, 501.13, 502.5), Peak(90, 80, 100), Peak(60, 60, 60, 300, 301) }, stream);

        Assert.Equal("Bruker Maxis inclusion list", writer.Metadata["Name"]);
        // The writer leaves open the stream it was given.
        Assert.True(stream.CanWrite);
        Assert.Equal("135, 30, 500.12, 501.5\n60, , 300, 301\n", Encoding.ASCII.GetString(stream.ToArray()).ReplaceLineEndings("\n"));
    }
}
