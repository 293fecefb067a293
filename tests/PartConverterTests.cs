/*
 * Tests the part converter by loading XML into a CvtContext whose output is a StringWriter and
 * comparing the tab-separated records it writes, with carriage returns removed so the platform's
 * line ending does not matter. The unit tests build small documents of their own, while the other
 * tests read sample.xml from the working folder.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

// Module1 keeps its state in statics, so its tests stay in this one class and run in turn.
public class PartConverterTests
{
    private static CvtContext Load(string xml, StringWriter dst)
    {
        var cvt = new CvtContext { src = new XmlDocument(), dst = dst };
        cvt.src.LoadXml(xml);
        return cvt;
    }

    private static string Units(params string[] units)
    {
        // Each argument "name prefix" becomes one Unit element, so "metre milli" gives a Name of
        // metre and a Prefix of milli; a lone name gives no Prefix.
        return "<Uos><DataContainer>" + string.Join("", Array.ConvertAll(units, u =>
        {
            var parts = u.Split(' ');
            return "<Unit><Name>" + parts[0] + "</Name>" + (parts.Length > 1 ? "<Prefix>" + parts[1] + "</Prefix>" : "") + "</Unit>";
        })) + "</DataContainer></Uos>";
    }

    /// <summary>
    /// Cases: "metre milli" gives 1, "inch" 25.4, "feet" 304.8, and "gram" then "metre" 1000;
    /// "metre kilo" then "inch" leaves the starting 7 unchanged.
    /// </summary>
    [Theory]
    [InlineData(7.0, 1.0, "metre milli")]
    [InlineData(7.0, 25.4, "inch")]
    [InlineData(7.0, 304.8, "feet")]
    [InlineData(7.0, 1000.0, "gram", "metre")]
    [InlineData(7.0, 7.0, "metre kilo", "inch")]
    public void UnitsFollowTheFirstMetreOrInchUnit(double before, double expected, params string[] units)
    {
        // Units is set to 7 before each case so that a value left unchanged can be seen; the
        // comparison is to 9 decimal places.
        Module1.units = before;
        Module1.cvt_make_common(Load(Units(units), new StringWriter()));
        Assert.Equal(expected, Module1.units, 9);
    }

    [Fact]
    public void PartViewWritesPropertiesAndFilesAndSkipsReferences()
    {
        var dst = new StringWriter();
        var cvt = Load(File.ReadAllText("sample.xml"), dst);
        // The uid table is static, so it is emptied first to drop entries left by other tests.
        Module1.uids.Clear();
        Module1.cvt_make_part_version(cvt, cvt.src.SelectSingleNode("//PartVersion[@uid='pv1']"), 3);
        Module1.cvt_make_part_version(cvt, cvt.src.SelectSingleNode("//PartVersion[@uid='pv2']"), 4);
        Assert.Equal(3, Module1.uids["view1"]);
        // Only the first version registers a uid, view1 against detail 3, and the second version
        // writes no records.
        Assert.Single(Module1.uids);
        Assert.Equal("property\t3\tmaterial\tsteel\nfile\t3\tbracket.stp\nfile\t3\tSPEC-2\n", dst.ToString().Replace("\r", ""));
    }

    [Fact]
    public void StartConvertsTheNamedDocument()
    {
        var output = Console.Out;
        var error = Console.Error;
        var dst = new StringWriter();
        Console.SetOut(dst);
        Console.SetError(new StringWriter());
        try
        {
            // Success is checked first; the two failing calls write only to the error stream, so
            // the captured output holds just the first run.
            Assert.Equal(0, Module1.Main(new[] { "sample.xml" }));
            Assert.Equal(1, Module1.Main(new string[0]));
            Assert.Equal(1, Module1.Main(new[] { "missing.xml" }));
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        // The Part BOLT-2 gets a detail line with no records after it.
        Assert.Equal("units\t10\ndetail\t1\tBRACKET-1\nproperty\t1\tmaterial\tsteel\nfile\t1\tbracket.stp\nfile\t1\tSPEC-2\ndetail\t2\tBOLT-2\n", dst.ToString().Replace("\r", ""));
    }
}
