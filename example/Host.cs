// Stands in for the LC-MS analysis host program: finds the writer through MEF and hands it peaks.
#:project ../src/BrukerMaxisInclusionList.csproj
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using BrukerMaxisInclusionListExport;

// Catalogs only the writer's assembly, so the export found below must come from it.
var container = new CompositionContainer(new AssemblyCatalog(typeof(BrukerMaxisInclusionList).Assembly));
// Single throws unless exactly one export matches this contract name and delegate type; its
// metadata arrives as a name-keyed dictionary.
var writer = container.GetExports<Action<IEnumerable<IDictionary<string, object>>, Stream>, IDictionary<string, object>>(
    "Nonlinear.Rothbury.Lcms.InclusionListWriter2").Single();
// Metadata goes to standard error so that standard output carries only the written list.
Console.Error.WriteLine(writer.Metadata["Name"] + "\n" + writer.Metadata["FileFilter"]);

// One peak a line: mean,minimum,maximum[,startMz,endMz]... in seconds and m/z.
var peaks = new List<IDictionary<string, object>>();
string? line;
while ((line = Console.ReadLine()) != null)
{
    // Invariant culture keeps '.' as the decimal point in any locale.
    var values = line.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    // Values after the first three pair up as isotopes, and integer division drops an odd trailing
    // value: 8 values give 2 isotopes, from indices 3–4 and 5–6.
    var isotopes = Enumerable.Range(0, (values.Length - 3) / 2).Select(i => new { StartMZ = values[3 + 2 * i], EndMZ = values[4 + 2 * i] });
    peaks.Add(new Dictionary<string, object>
    {
        ["peak"] = new { RepresentativeShape = new { Outline = new { IsotopeCluster = new { Isotopes = isotopes } } } },
        ["retentionTimeMean"] = TimeSpan.FromSeconds(values[0]),
        ["retentionTimeMinimum"] = TimeSpan.FromSeconds(values[1]),
        ["retentionTimeMaximum"] = TimeSpan.FromSeconds(values[2]),
    });
}
using var output = Console.OpenStandardOutput();
writer.Value(peaks, output);
