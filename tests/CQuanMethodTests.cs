/*
 * Checks CQuanMethod through its public calls: reading a method file's records by index and by
 * name, creating a method from a template, adding and filling compounds, saving and reading back,
 * and the text left in LastError when a call fails. The tests write their input files with
 * TestData, passing one string of key=value lines per record.
 */
using System.IO;
using Xunit;

namespace QuantifyClassLibrary.Tests
{
    public class CQuanMethodTests
    {
        [Fact]
        public void LoadMethodFile_ReadsCompoundsByIndexAndByName()
        {
            // Caffeine sets only three keys. The asserts below read Theobromine's UseTrace=3 as
            // quan trace and target trace 0 in use but not target trace 1, and LocateBy=2 as
            // UseRRT true.
            string file = TestData.WriteMethod(TestData.NewFolder(), "method.mdb",
                "Name=Caffeine\nCAS=58-08-2\nPredRT=2.5",
                "Name=Theobromine\nCAS=83-67-0\nPredRT=3.25\nQuanTrace=181.1 > 138.1\nTargetTrace0=181.1 > 110.1\n" +
                "TargetRatio0=0.5\nUseTrace=3\nLocateBy=2\nIStd0=0\nCalCompound=Caffeine");

            using (CQuanMethod method = new CQuanMethod())
            {
                Assert.True(method.LoadMethodFile(file));
                Assert.Equal(2, method.NumberOfRecords);
                Assert.Equal("Caffeine", method[0].Name);
                Assert.Equal(2.5f, method[0].RetentionTime);
                // An index past the last record gives null rather than throwing.
                Assert.Null(method[2]);

                CQuanMethod.CQuanCompound compound = method["Theobromine"];
                // Lookup by name returns the same compound object as lookup by index.
                Assert.Same(method[1], compound);
                Assert.Equal("83-67-0", compound.CAS);
                Assert.Equal(3.25f, compound.RetentionTime);
                Assert.Equal("181.1 > 138.1", compound.QuanTrace);
                Assert.Equal("181.1 > 110.1", compound.GetTargetTrace(0));
                Assert.Equal(0.5, compound.GetTargetRatio(0));
                Assert.True(compound.UseQuanTrace);
                Assert.True(compound.GetUseTargetTrace(0));
                Assert.False(compound.GetUseTargetTrace(1));
                Assert.True(compound.UseRRT);
                Assert.Equal("Caffeine", compound.GetCalCompound());
                Assert.Null(method["Paraxanthine"]);
            }
        }

        /// <summary>
        /// Runs once with the template's MassWindowAbs at 0 and once at 1; this choice decides
        /// which of the template's two widths, MassWindowPPM or MassWindowABS, is in use.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void CreatedMethod_SavesAndLoadsBackEveryField(int absoluteMassWindow)
        {
            string folder = TestData.NewFolder();
            // The second compound below sets only its name, so its CAS, type, RRT, mass/intensity
            // data and acquisition function come back from these template values.
            string template = TestData.WriteMethod(folder, "template.mdb",
                "Name=Template\nCAS=00-00-0\nCompoundType=Analyte\nPredRRT=1.25\nMassIntData=100:50\n" +
                "MassWindowAbs=" + absoluteMassWindow + "\nMassWindowPPM=10\nMassWindowABS=0.5\nRawAcquisitionFunction=4");
            string file = Path.Combine(folder, "saved.mdb");

            using (CQuanMethod method = new CQuanMethod())
            {
                // A method must be created or loaded before AddNewQuanCompound; records are added
                // in order, so the first compound added is record 0.
                Assert.True(method.CreateMethodFile(template));
                CQuanMethod.CQuanCompound first = method.AddNewQuanCompound();
                CQuanMethod.CQuanCompound second = method.AddNewQuanCompound();
                Assert.Same(first, method[0]);
                first.Name = "Caffeine";
                first.CAS = "58-08-2";
                first.Type = "Internal standard";
                first.QuanTrace = "195.1 > 138.1";
                first.QuanRatio = 0.75;
                first.MassIntData = "195.1:100";
                first.RawAcquisitionFunction = 2;
                first.RetentionTime = 2.345f;
                first.RelativeRetentionTime = 0.875f;
                first.MassWindow = 0.125f;
                first.UseRRT = true;
                first.UseQuanTrace = true;
                for (int i = 0; i < 5; i++)
                {
                    first.SetTargetTrace(i, "195.1 > " + (100 + i));
                    first.SetTargetRatio(i, 0.1 * (i + 1));
                }
                // Only target traces 1 and 3 are switched on, and the read-back checks traces 0 to
                // 3 for exactly that pattern.
                first.SetUseTargetTrace(1, true);
                first.SetUseTargetTrace(3, true);
                // The six internal standard slots, 0 to 5, are set to 1 to 6.
                for (int i = 0; i < 6; i++)
                {
                    first.SetInternalStandard(i, i + 1);
                }
                first.RelativeRetentionTimeRef = 1;
                first.SetCalRef(1);
                first.SetCalCompound("Theobromine");
                second.Name = "Theobromine";
                // SaveMethod returns nothing, so success shows only as LastError reading "OK".
                method.SaveMethod(file);
                Assert.Equal("OK", method.LastError);
            }

            // A fresh instance reads the saved file, so every value checked below has come through
            // the file.
            using (CQuanMethod method = new CQuanMethod())
            {
                Assert.True(method.LoadMethodFile(file));
                Assert.Equal(2, method.NumberOfRecords);
                CQuanMethod.CQuanCompound first = method[0];
                Assert.Equal("Caffeine", first.Name);
                Assert.Equal("58-08-2", first.CAS);
                Assert.Equal("Internal standard", first.Type);
                Assert.Equal("195.1 > 138.1", first.QuanTrace);
                Assert.Equal(0.75, first.QuanRatio);
                Assert.Equal("195.1:100", first.MassIntData);
                Assert.Equal(2, first.RawAcquisitionFunction);
                Assert.Equal(2.345f, first.RetentionTime);
                Assert.Equal(0.875f, first.RelativeRetentionTime);
                Assert.Equal(0.125f, first.MassWindow);
                Assert.True(first.UseRRT);
                Assert.True(first.UseQuanTrace);
                for (int i = 0; i < 5; i++)
                {
                    Assert.Equal("195.1 > " + (100 + i), first.GetTargetTrace(i));
                    // Both sides use the same double expression, so the saved ratio must read back
                    // as the identical double.
                    Assert.Equal(0.1 * (i + 1), first.GetTargetRatio(i));
                }
                Assert.Equal(new[] { false, true, false, true }, new[] { first.GetUseTargetTrace(0),
                    first.GetUseTargetTrace(1), first.GetUseTargetTrace(2), first.GetUseTargetTrace(3) });
                for (int i = 0; i < 6; i++)
                {
                    Assert.Equal(i + 1, first.GetInternalStandard(i));
                }
                Assert.Equal(1, first.RelativeRetentionTimeRef);
                Assert.Equal(1, first.GetCalRef());
                Assert.Equal("Theobromine", first.GetCalCompound());

                // The mass window set goes to the template's mode; the other width keeps its value.
                CQuanMethod.CQuanCompound second = method["Theobromine"];
                // With mode 1 the active width is absolute and the template's 0.5 shows; with mode
                // 0 the active width is the 10 ppm one.
                Assert.Equal(absoluteMassWindow == 1 ? 0.5f : 10f, second.MassWindow);
                Assert.Equal("00-00-0", second.CAS);
                Assert.Equal("Analyte", second.Type);
                Assert.Equal(1.25f, second.RelativeRetentionTime);
                Assert.Equal("100:50", second.MassIntData);
                Assert.Equal(4, second.RawAcquisitionFunction);
                // UseRRT is false for a compound that never set it, although the template gives an
                // RRT.
                Assert.False(second.UseRRT);
            }
            // In absolute mode the saved text still holds the template's MassWindowPPM=10, and in
            // ppm mode it still holds MassWindowABS=0.5.
            Assert.Contains(absoluteMassWindow == 1 ? "MassWindowPPM=10\n" : "MassWindowABS=0.5\n", File.ReadAllText(file));
        }

        [Fact]
        public void ErrorPaths()
        {
            string folder = TestData.NewFolder();
            string missing = Path.Combine(folder, "missing.mdb");
            using (CQuanMethod method = new CQuanMethod())
            {
                // A file that can't be opened makes LoadMethodFile return false, and with nothing
                // loaded AddNewQuanCompound returns null.
                Assert.False(method.LoadMethodFile(missing));
                Assert.Equal("Failed to open file", method.LastError);
                Assert.Null(method.AddNewQuanCompound());
                Assert.Equal("No method to add compounds to", method.LastError);
                // A missing template makes CreateMethodFile fail with a message of its own.
                Assert.False(method.CreateMethodFile(missing));
                Assert.Equal("Failed to create a new method", method.LastError);
            }

            string file = TestData.WriteMethod(folder, "method.mdb", "Name=Caffeine");
            using (CQuanMethod method = new CQuanMethod())
            {
                Assert.True(method.LoadMethodFile(file));
                // A second load into an instance that already holds a method is refused, even for
                // the same file.
                Assert.False(method.LoadMethodFile(file));
                Assert.Equal("Method already created", method.LastError);
                // Saving into a folder that doesn't exist reports the same text as a failed load.
                method.SaveMethod(Path.Combine(folder, "no such folder", "saved.mdb"));
                Assert.Equal("Failed to open file", method.LastError);
            }
        }
    }
}
