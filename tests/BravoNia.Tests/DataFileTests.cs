/*
 * Loads the product and language files copied beside the test binary and checks that they hold the
 * shape the loaders expect. The product test walks every ProductModel and Product entry. It
 * requires a display value, names that contain the model code, integer decimal counts and maxima
 * above minima. The language test compares sorted key lists so that every dictionary matches the
 * Chinese one.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace BravoNia.Tests
{
    public class DataFileTests
    {
        /// <summary>
        /// Files are looked up beside the running assembly, so they must be copied to the output
        /// directory.
        /// </summary>
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        // Reads the shipped product files with the element names and parsing of the two loaders
        // (MainWindow.GetVersionModels, MainWindowDPS.GetVersionModels).
        [Fact]
        public void ProductFilesLoadAsTheLoadersReadThem()
        {
            XElement rd = XElement.Load(Path.Combine(Dir, "Joy-ITPowerSupply", "Config.xml"));
            Assert.NotEmpty(rd.Elements("ProductModel"));
            foreach (XElement elm in rd.Elements("ProductModel"))
            {
                Assert.NotEmpty(elm.Attribute("displayValue").Value);
                string code = elm.Element("modelNumber").Value;
                Assert.Contains(code, elm.Element("name").Value);
                Assert.Contains(code, elm.Element("model").Value);
                // The parsed value is discarded; the call fails the test only when powerDecimal is
                // not an integer.
                int.Parse(elm.Element("powerDecimal").Value);
                // The maxima are in register units of the model's own decimals: 6006 is 60 V and 6 A
                double maxCurrent = double.Parse(elm.Element("maxCurrentValue").Value) / Math.Pow(10, int.Parse(elm.Element("currentDecimal").Value));
                double maxVoltage = double.Parse(elm.Element("maxVoltageValue").Value) / Math.Pow(10, int.Parse(elm.Element("voltageDecimal").Value));
                // The code splits after its second character: 6006 gives "06", parsed as 6, for
                // current, and "60" for voltage.
                Assert.Equal(int.Parse(code.Substring(2)), maxCurrent);
                Assert.Equal(int.Parse(code.Substring(0, 2)), maxVoltage);
                Assert.True(maxCurrent > double.Parse(elm.Element("minCurrentValue").Value));
                Assert.True(maxVoltage > double.Parse(elm.Element("minVoltageValue").Value));
            }

            XElement dps = XElement.Load(Path.Combine(Dir, "parameterDPS.xml"));
            Assert.NotEmpty(dps.Elements("Product"));
            foreach (XElement item in dps.Elements("Product"))
            {
                Assert.NotEmpty(item.Attribute("DisplayValue").Value);
                // In the DPS file HeaderData takes the place of the model code and must appear
                // within Name.
                Assert.Contains(item.Element("HeaderData").Value, item.Element("Name").Value);
                int.Parse(item.Element("CurrentDecimal").Value);
                int.Parse(item.Element("VoltageDecimal").Value);
                int.Parse(item.Element("PowerDecimal").Value);
                Assert.True(double.Parse(item.Element("MaxCurrentValue").Value) > double.Parse(item.Element("MinCurrentValue").Value));
                Assert.True(double.Parse(item.Element("MaxVoltageValue").Value) > double.Parse(item.Element("MinVoltageValue").Value));
            }
        }

        // Every language dictionary holds the same keys as Chinese.xaml, the one merged at start.
        [Fact]
        public void LanguageDictionariesHoldTheKeysOfChinese()
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            // Each key is the x:Key of a top-level resource; an element without one yields null,
            // which the ordinal comparer sorts first.
            Func<string, string[]> keys = name => XDocument.Load(Path.Combine(Dir, "Languages", name + ".xaml"))
                .Root.Elements().Select(e => (string)e.Attribute(x + "Key")).OrderBy(k => k, StringComparer.Ordinal).ToArray();

            Assert.NotEmpty(keys("Chinese"));
            foreach (string language in new[] { "English", "French", "German" })
            {
                // Sorting makes the order of entries in a file irrelevant, while a missing, extra
                // or duplicated key still makes the arrays differ.
                Assert.Equal(keys("Chinese"), keys(language));
            }
        }
    }
}
