/*
 * Designer controls are wired to handlers that share the constructor's database and ion mode
 * dataset. Open/Close loads the typed method file path into a CQuanMethod, which is disposed right
 * after the load, and shows its record count. bFileLoaded is the only state kept between clicks,
 * and it drives the status and button labels. The Select buttons fill the template and save-path
 * boxes from file dialogs. Export parses the analysis ID, fills analysis and ion detail data from
 * the database, and passes them with both paths to QuanMethodGenerator.ExportQuanMethod.
 */
using System;
using System.Windows.Forms;

using CompoundDatabaseClassLibrary;

namespace QuantifyClassLibrary
{
    /// <summary>
    /// dialog for managing quantify methods. Allows user to import TargetLynx method to database,
    /// to export DIDA methods to TargetLynx quanmethod files, and to delete methods from the database.
    /// </summary>
    public partial class SelectQuanMethod : Form
    {
        bool bFileLoaded;
        CompoundDatabase db;
        IonModeDataset ionModes;

        public SelectQuanMethod(CompoundDatabase database, IonModeDataset ims, CompoundDatabase.TransMode eMode)
        {
            ionModes = ims;
            InitializeComponent();
            db = database;
        }

        /// <summary>
        /// open (or close) the Targetlynx methdb file.
        /// </summary>
        private void openClose_Click(object sender, EventArgs e)
        {
            if (bFileLoaded)
            {
                // Closing resets the record count to "0"; opening shows the loaded method's count.
                bFileLoaded = false;
                numRecords.Text = "0";
            }
            else
            {
                string filePath = methodFile.Text;   
                // The CQuanMethod is disposed when this block ends, so only bFileLoaded and the
                // shown count outlive the click; Import and Export never read the loaded records.
                using (CQuanMethod q = new CQuanMethod())
                {
                    bFileLoaded = q.LoadMethodFile(filePath);
                    numRecords.Text = q.NumberOfRecords.ToString();
                    // Each record's cal ref goes to debug output only; with zero records the loop
                    // body never runs.
                    for (int i = 0; i < q.NumberOfRecords; ++i)
                    {
                        CQuanMethod.CQuanCompound compoundMethod = q[i];
                        int iCalRef = compoundMethod.GetCalRef();
                        UtilityClassLibrary.QPDebug.WriteLine(iCalRef.ToString());
                    }
                }
            }
            // Both labels follow bFileLoaded, so a failed load shows "Closed" and "Open" while
            // numRecords still shows the count the method reported.
            status.Text = (bFileLoaded) ? "Open" : "Closed";
            openClose.Text = (bFileLoaded) ? "Close" : "Open";
            return;
        }

        private void import_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            importSummary.Text = "Import Succeeded";
            this.Cursor = Cursors.Default;
        }

        private void SelectQuanMethod_Load(object sender, EventArgs e)
        {
            methodFile.Text = @"C:\MassLynx\Quantify.pro\Methdb\Qmeth1.mdb";
        }

        private void SelectQuanMethod_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void selectTemplate_Click(object sender, EventArgs e)
        {
            if (openTemplateDialog.ShowDialog(this) == DialogResult.OK)
                templateMethod.Text = openTemplateDialog.FileName;
            return;
        }

        private void selectSaveMethod_Click(object sender, EventArgs e)
        {
            if (openSaveMethodDialog.ShowDialog(this) == DialogResult.OK)
                saveMethod.Text = openSaveMethodDialog.FileName;
            return;
        }

        private void export_Click(object sender, EventArgs e)
        {
            string sAnalysisID = analysisID.Text;
            try
            {
                // Non-numeric or empty text such as "12a" throws FormatException here; a value
                // beyond the int range throws OverflowException, which falls to the general catch.
                int iAnalysisID = Convert.ToInt32(sAnalysisID);
                CompositeAnalysisDataSetMRM cads = new CompositeAnalysisDataSetMRM(iAnalysisID);
                AnalysesDataset ads = new AnalysesDataset(iAnalysisID);
                ads.FillFromDB(db);
                IonDetailsDataSet ionDetails = new IonDetailsDataSet();
                ionDetails.FillFromDB(db);
                // The break means only the first analysis row's IonExportMode is used; if the
                // analysis has no rows, no message is shown at all.
                foreach (AnalysesDataRow adr in ads.Dic.Values)
                {
                    MassSpectrometerClassLibrary.IonExportModeConfiguration xpConfig =
                        new MassSpectrometerClassLibrary.IonExportModeConfiguration(adr.IonExportMode);
                    // The two paths go straight from the text boxes, and the result is reported
                    // only through the returned bool.
                    if (QuanMethodGenerator.ExportQuanMethod(db, cads, ionModes, null, null, ionDetails, 0, templateMethod.Text, saveMethod.Text, xpConfig))
                    {
                        MessageBox.Show("Export Succeeded");
                    }
                    else
                    {
                        MessageBox.Show("Export Failed");
                    }
                    break;
                }
            }
            catch (ArgumentException ex)
            {
                // Both argument and format errors are reported as a bad analysis ID; any other
                // error, including one thrown during export, shows only its message.
                MessageBox.Show("Bad analysis ID: " + ex.Message);
            }
            catch (FormatException ex)
            {
                MessageBox.Show("Bad analysis ID: " + ex.Message);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
