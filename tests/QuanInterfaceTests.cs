/*
 * Checks that a results file's XML becomes a map from each compound's trimmed, lower-cased name to
 * its found retention time, and which compounds are left out.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xunit;

namespace QuantifyClassLibrary.Tests
{
    public class QuanInterfaceTests
    {
        [Fact]
        public void GetRTsFromQLD_ReadsFoundRTsOfTheResultsFile()
        {
            string file = Path.Combine(TestData.NewFolder(), "results.qld");
            // The spaces around " Caffeine " are dropped and the names are lower-cased, giving the
            // keys "caffeine" and "theobromine".
            File.WriteAllText(file, "<QUANDATASET><COMPOUND name=\" Caffeine \"><PEAK foundrt=\"2.5\"/></COMPOUND>" +
                "<COMPOUND name=\"Theobromine\"><PEAK foundrt=\"3.75\"/></COMPOUND></QUANDATASET>");

            Dictionary<string, float> rts = QuanInterface.GetRTsFromQLD(file);

            Assert.Equal(new Dictionary<string, float> { { "caffeine", 2.5f }, { "theobromine", 3.75f } }, rts);
        }

        [Fact]
        public void GetRTsFromXML_Rules()
        {
            // XML that is cut short gives an empty map rather than an exception.
            Assert.Empty(QuanInterface.GetRTsFromXML("<QUANDATASET><COMPOUND"));

            Dictionary<string, float> rts = QuanInterface.GetRTsFromXML("<QUANDATASET>" +
                "<COMPOUND name=\"Caffeine\"><PEAK foundrt=\"1.5\"/></COMPOUND>" +
                "<COMPOUND name=\"CAFFEINE\"><PEAK foundrt=\"9\"/></COMPOUND>" +
                "<COMPOUND name=\"Zero\"><PEAK foundrt=\"0\"/></COMPOUND>" +
                "<COMPOUND name=\"Negative\"><PEAK foundrt=\"-1\"/></COMPOUND>" +
                "<COMPOUND name=\"Unparsable\"><PEAK foundrt=\"soon\"/></COMPOUND>" +
                "<COMPOUND name=\"NoPeak\"/>" +
                "<COMPOUND><PEAK foundrt=\"4\"/></COMPOUND>" +
                "</QUANDATASET>");

            // Only Caffeine is kept. Of two names that differ only in case, the first wins (1.5,
            // not 9). A found RT of 0, a negative or unparsable RT, a compound without a peak and
            // a compound without a name are all dropped.
            Assert.Equal(new Dictionary<string, float> { { "caffeine", 1.5f } }, rts);

            // The file's dot-decimal times read the same where the decimal separator is a comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator; the culture is restored in finally so
            // that other tests run under their usual culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.25f, QuanInterface.GetRTsFromXML(
                    "<QUANDATASET><COMPOUND name=\"A\"><PEAK foundrt=\"1.25\"/></COMPOUND></QUANDATASET>")["a"]);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
