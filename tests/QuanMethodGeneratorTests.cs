/*
 * Exports analyses from a small SQLite database into method files through
 * QuanMethodGenerator.ExportQuanMethod, then reads each file back with CQuanMethod to check the
 * records. Each test instance builds its own database from Inserts and a template whose
 * CompoundType=Unknown shows on compounds with no type. The generator reports through its static
 * State and LastError, which are read right after each export. One test changes the global
 * MSGlobals instrument type and restores it in finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CompoundDatabaseClassLibrary;
using MassSpectrometerClassLibrary;
using Xunit;

namespace QuantifyClassLibrary.Tests
{
    public class QuanMethodGeneratorTests
    {
        // Analysis 1: "Drug A" (MRM, its target ions given in slot order 2 then 1, calibrated against
        // and RRT-referenced to "Standard B", which is also its first internal standard) and
        // "Standard B" (its own RRT reference, with a type and a spectrum). Analysis 2: "Drug C" in
        // two ion modes.
        private const string Inserts = @"
INSERT INTO IonMode VALUES (1, 'ES+'), (2, 'ES-');
INSERT INTO CompoundType VALUES (1, 'Analyte');
INSERT INTO Spectrum VALUES (1, '125:100;97:40');
INSERT INTO Compound VALUES (1, 'Drug A', '111-11-1'), (2, 'Standard B', '222-22-2'), (3, 'Drug C', NULL);
INSERT INTO Analyses VALUES (1, '1,1,1,0,0'), (2, '1,1,0,0,0');
INSERT INTO AcquisitionDetails VALUES (1, 1, 300.1, 150.2), (2, 1, 300.1, 120.5), (3, 1, 300.1, 99.9),
    (4, 1, 250, 125), (5, 1, 180, 90), (6, 2, 178, 89);
INSERT INTO IonDetails VALUES (1, 0, 1, 2, 3, 0, 0), (2, 1, 4, 0, 0, 0, 0), (3, 0, 5, 6, 0, 0, 0);
INSERT INTO QuantitationDetails (ID, AnalysisID, CompoundID, RT, MassWindow, UseRRT, IonDetailsID,
    RRTRefID, CalRefID, IS1ID, QuanIonDetails1ID, QuanIonDetails2ID) VALUES (10, 1, 1, 2.5, 0.25, 1, 1, 20, 20, 20, 102, 101);
INSERT INTO QuantitationDetails (ID, AnalysisID, CompoundID, RT, MassWindow, UseRRT, IonDetailsID, CompoundTypeID)
    VALUES (20, 1, 2, 3.5, 0.5, 1, 2, 1), (30, 2, 3, 4.5, 0.5, 0, 3, 0);
INSERT INTO QuanIonDetails VALUES (100, 10, 1, 1, 1, 0), (101, 10, 3, 0, 0.5, 0), (102, 10, 2, 0, 0.25, 0),
    (103, 20, 4, 1, 1, 0), (104, 30, 5, 1, 1, 0), (105, 30, 6, 1, 1, 0);";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, database and
        /// template.
        /// </summary>
        private string folder = TestData.NewFolder();
        private string template;
        private string methodFile;
        private CompoundDatabase db;

        public QuanMethodGeneratorTests()
        {
            db = new CompoundDatabase(TestData.MakeDatabase(folder, Inserts));
            template = TestData.WriteMethod(folder, "template.mdb", "Name=Template\nCompoundType=Unknown\nRRTRef=0");
            methodFile = Path.Combine(folder, "exported.mdb");
        }

        /// <summary>
        /// Fills the dataset from the test database and returns it, so it can be passed inline.
        /// </summary>
        private T Filled<T>(T dataset) where T : BaseDataSet
        {
            dataset.FillFromDB(db);
            return dataset;
        }

        /// <summary>
        /// Exports as the dialog does, with a spectrum dataset; returns the saved method loaded back,
        /// or null where no file was written.
        /// </summary>
        private CQuanMethod Export(CompositeBaseDataSet dataset, string ionExportMode, int methodID = 0,
            Dictionary<int, int> functions = null, string templateFile = null)
        {
            // Deleting any old file first lets the existence check below tell whether this export
            // wrote one.
            File.Delete(methodFile);
            IonModeDataset ionModes = Filled(new IonModeDataset());
            // The export is expected to return true exactly when the default template is used;
            // with another template file the tests expect it to fail.
            Assert.Equal(templateFile == null, QuanMethodGenerator.ExportQuanMethod(db, dataset, ionModes, functions,
                Filled(new SpectrumDataset()), Filled(new IonDetailsDataSet()), methodID, templateFile ?? template,
                methodFile, new IonExportModeConfiguration(ionExportMode)));
            if (!File.Exists(methodFile))
            {
                return null;
            }
            CQuanMethod method = new CQuanMethod();
            Assert.True(method.LoadMethodFile(methodFile));
            return method;
        }

        /// <summary>
        /// Gives one value per record, in record index order.
        /// </summary>
        private static List<T> Each<T>(CQuanMethod method, System.Func<CQuanMethod.CQuanCompound, T> value)
        {
            return Enumerable.Range(0, method.NumberOfRecords).Select(i => value(method[i])).ToList();
        }

        [Fact]
        public void ExportQuanMethod_WritesTheAnalysisToAMethodFile()
        {
            // Analysis 1's IonExportMode, "1,1,1,0,0", exports one ion from each of slots 1 to 3.
            string ionExportMode = ((AnalysesDataRow)Filled(new AnalysesDataset(1)).Dic[1]).IonExportMode;
            using (CQuanMethod method = Export(new CompositeAnalysisDataSetMRM(1), ionExportMode))
            {
                Assert.Equal(QuanMethodGenerator.QuanMethodState.QMS_OK, QuanMethodGenerator.State);
                // Four quan ion rows (100 to 102 for Drug A, 103 for Standard B) become two
                // records, one per compound.
                Assert.Equal(new[] { "Drug A", "Standard B" }, Each(method, c => c.Name));

                CQuanMethod.CQuanCompound drug = method[0];
                Assert.Equal("111-11-1", drug.CAS);
                Assert.Equal(2.5f, drug.RetentionTime);
                Assert.Equal(0.25f, drug.MassWindow);
                Assert.Equal("300.1 > 150.2", drug.QuanTrace);
                // The main row 100 (acquisition 1) gives the quan trace as "parent > product" with
                // ratio 1.
                Assert.Equal(1.0, drug.QuanRatio);
                // Targets follow QuanIonDetails1ID and then QuanIonDetails2ID, that is rows 102
                // and then 101, not the order of the row IDs.
                Assert.Equal("300.1 > 120.5", drug.GetTargetTrace(0));
                Assert.Equal(0.25, drug.GetTargetRatio(0));
                Assert.Equal("300.1 > 99.9", drug.GetTargetTrace(1));
                Assert.Equal(0.5, drug.GetTargetRatio(1));
                // There is no third target, and an unused target trace reads as an empty string.
                Assert.Equal("", drug.GetTargetTrace(2));
                Assert.Equal("Standard B", drug.GetCalCompound());
                // The QuantitationDetails ID 20 in IS1ID and RRTRefID comes out as 1, and Standard
                // B sits at index 1 of the method.
                Assert.Equal(1, drug.GetInternalStandard(0));
                Assert.True(drug.UseRRT);
                Assert.Equal(1, drug.RelativeRetentionTimeRef);
                Assert.Equal("Unknown", drug.Type);

                CQuanMethod.CQuanCompound standard = method[1];
                Assert.Equal(1, standard.RelativeRetentionTimeRef);
                // Standard B's calibration compound is its own name, although its row leaves
                // CalRefID NULL.
                Assert.Equal("Standard B", standard.GetCalCompound());
                // CompoundTypeID 1 gives "Analyte" in place of the template's type.
                Assert.Equal("Analyte", standard.Type);
                // The spectrum comes through IonDetails 2's SpectrumID of 1.
                Assert.Equal("125:100;97:40", standard.MassIntData);
            }
        }

        [Fact]
        public void ExportQuanMethod_Rules()
        {
            // A row with no quantitation details is not exported.
            CompositeAnalysisDataSetMRM dataset = Filled(new CompositeAnalysisDataSetMRM(1));
            ((CompositeBaseDataRow)dataset.Dic[103]).QuantitationDetails_ID = 0;
            // Row 103 is Standard B's only row, so clearing its quantitation ID leaves Drug A
            // alone, although Drug A refers to Standard B.
            using (CQuanMethod method = Export(dataset, "1,1,1,0,0"))
            {
                Assert.Equal(new[] { "Drug A" }, Each(method, c => c.Name));
            }

            // A row in an acquisition slot whose export count is 0 is not exported.
            using (CQuanMethod method = Export(new CompositeAnalysisDataSetMRM(1), "1,0,1,0,0"))
            {
                // Acquisition 2 sits in slot 2 of IonDetails 1, whose count is now 0, so row 102
                // is dropped and row 101's 99.9 trace moves up to target 0.
                Assert.Equal("300.1 > 99.9", method[0].GetTargetTrace(0));
                Assert.Equal("", method[0].GetTargetTrace(1));
            }

            // A compound in two ion modes gives a record for each, named with its ion mode.
            using (CQuanMethod method = Export(new CompositeAnalysisDataSetMRM(2), "1,1,0,0,0"))
            {
                // Drug C's rows are in ion modes 1 and 2, which gives one record per mode, each
                // named with its mode.
                Assert.Equal(new[] { "Drug C (ES+)", "Drug C (ES-)" }, Each(method, c => c.Name));
            }

            // Rows of another method ID are not exported: with none left, no file is written.
            Assert.Null(Export(new CompositeAnalysisDataSetMRM(1), "1,1,1,0,0", 5));
            // No row sets MethodID, so each reads 0 and none matches method ID 5; with nothing to
            // export, no file is written.
            Assert.Equal(QuanMethodGenerator.QuanMethodState.QMS_NO_COMPOUNDS, QuanMethodGenerator.State);

            Assert.Null(Export(new CompositeAnalysisDataSetMRM(1), "1,1,1,0,0", 0, null, Path.Combine(folder, "missing.mdb")));
            Assert.Equal(QuanMethodGenerator.QuanMethodState.QMS_ERROR, QuanMethodGenerator.State);
            // A template that can't be opened sets QMS_ERROR and a message starting with this
            // text.
            Assert.StartsWith("Unable to open an empty method", QuanMethodGenerator.LastError);
        }

        [Fact]
        public void ExportQuanMethod_RawAcquisitionFunctions()
        {
            using (CQuanMethod method = Export(new CompositeAnalysisDataSetMRM(1), "1,1,1,0,0"))
            {
                // With the default Current instrument and no map, Drug A gets function 0 and
                // Standard B gets 1.
                Assert.Equal(new[] { 0, 1 }, Each(method, c => c.RawAcquisitionFunction));
            }

            // The instrument type is global, so it is set back in finally whatever the asserts do.
            MSGlobals.CurrentInstrument.InstrumentType = MSInstrumentType.PreQuattro;
            try
            {
                using (CQuanMethod method = Export(new CompositeAnalysisDataSetMRM(1), "1,1,1,0,0"))
                {
                    // For PreQuattro without a map, both records get 0.
                    Assert.Equal(new[] { 0, 0 }, Each(method, c => c.RawAcquisitionFunction));
                }
                using (CQuanMethod method = Export(new CompositeAnalysisDataSetMRM(1), "1,1,1,0,0", 0, new Dictionary<int, int> { { 1, 3 } }))
                {
                    // The map's entry from 1 to 3 gives Drug A function 3, and Standard B stays at
                    // 0.
                    Assert.Equal(new[] { 3, 0 }, Each(method, c => c.RawAcquisitionFunction));
                }
            }
            finally
            {
                MSGlobals.CurrentInstrument.InstrumentType = MSInstrumentType.Current;
            }

            // The map holds Drug A's ion details (ID 1) only.
            using (CQuanMethod method = Export(new CompositeAnalysisDataSetMRM(1), "1,1,1,0,0", 0, new Dictionary<int, int> { { 1, 3 } }))
            {
                // With the same map, the Current instrument gives the same result, and Standard B
                // gets 0 rather than the 1 it gets without a map.
                Assert.Equal(new[] { 3, 0 }, Each(method, c => c.RawAcquisitionFunction));
            }
        }
    }
}
