/*
 * Reads, for one analysis, one flat row for each quan ion, joined with its quantitation, compound
 * and acquisition details. It can also tell apart compounds measured in more than one ion mode.
 * The inherited FillFromDB runs SelectCommand with $ID bound to the analysis ID given to the
 * constructor. It makes each row through NewRow and sets the property named by each column alias,
 * keying rows by the quan ion's ID. ReAssignCompoundNames works on the filled rows and needs an
 * ion mode dataset that is already filled.
 */
using System.Collections.Generic;

namespace CompoundDatabaseClassLibrary
{
    /// <summary>
    /// One quan ion of a quantitation, with its quantitation details, compound and acquisition
    /// details; the row's ID is the quan ion's.
    /// </summary>
    public class CompositeBaseDataRow : DataRow
    {
        /// <summary>
        /// Each property name must equal a column alias in SelectCommand exactly, because
        /// FillFromDB finds the property by the column's name and an alias with no matching
        /// property makes the fill fail.
        /// </summary>
        public string Compound_Name { get; set; }
        /// <summary>
        /// FillFromDB skips a NULL column, so a NULL CAS leaves this null and a NULL ID column
        /// leaves 0, as for Drug C in the tests' data.
        /// </summary>
        public string Compound_CAS { get; set; }

        public int QuantitationDetails_ID { get; set; }
        public int QuantitationDetails_MethodID { get; set; }
        public float QuantitationDetails_RT { get; set; }
        public float QuantitationDetails_MassWindow { get; set; }
        /// <summary>
        /// SQLite stores this as an integer, and Convert.ChangeType turns any nonzero value into
        /// true.
        /// </summary>
        public bool QuantitationDetails_UseRRT { get; set; }
        public int QuantitationDetails_IonDetailsID { get; set; }
        public int QuantitationDetails_CompoundTypeID { get; set; }
        /// <summary>
        /// These read 0 when NULL; in the tests' data RRTRefID, CalRefID and IS1ID hold the
        /// QuantitationDetails ID of another compound of the same analysis.
        /// </summary>
        public int QuantitationDetails_RRTRefID { get; set; }
        public int QuantitationDetails_CalRefID { get; set; }
        public int QuantitationDetails_IS1ID { get; set; }
        public int QuantitationDetails_IS2ID { get; set; }
        public int QuantitationDetails_IS3ID { get; set; }
        public int QuantitationDetails_IS4ID { get; set; }
        public int QuantitationDetails_IS5ID { get; set; }
        public int QuantitationDetails_IS6ID { get; set; }
        /// <summary>
        /// In the tests' data these hold QuanIonDetails IDs, and the exported target traces follow
        /// their order rather than the order of the quan ion IDs.
        /// </summary>
        public int QuantitationDetails_QuanIonDetails1ID { get; set; }
        public int QuantitationDetails_QuanIonDetails2ID { get; set; }
        public int QuantitationDetails_QuanIonDetails3ID { get; set; }
        public int QuantitationDetails_QuanIonDetails4ID { get; set; }
        public int QuantitationDetails_QuanIonDetails5ID { get; set; }

        public int AcquisitionDetails_ID { get; set; }
        public int AcquisitionDetails_IonModeID { get; set; }
        public double AcquisitionDetails_ParentMass { get; set; }
        /// <summary>
        /// Read for MRM rows only.
        /// </summary>
        public double AcquisitionDetails_ProductMass { get; set; }

        /// <summary>
        /// Selected from the same column as ID, so it always equals the row's key.
        /// </summary>
        public int QuanIonDetails_ID { get; set; }
        public bool QuanIonDetails_Main { get; set; }
        public float QuanIonDetails_Ratio { get; set; }
        public bool QuanIonDetails_Sum { get; set; }
    }

    /// <summary>
    /// Adds no members; NewRow returns this type, while the indexer inherited from
    /// BaseDataSet&lt;CompositeBaseDataRow&gt; casts rows to the base class.
    /// </summary>
    public class CompositeDataRowMRM : CompositeBaseDataRow
    {
    }

    public abstract class CompositeBaseDataSet : BaseDataSet<CompositeBaseDataRow>
    {
        /// <summary>
        /// A compound whose rows come in more than one ion mode gets its ion mode's name added,
        /// such as "Caffeine (ES+)", so that each becomes a method record of its own.
        /// </summary>
        public void ReAssignCompoundNames(IonModeDataset ionModes)
        {
            // First pass: for each compound name, collect the set of ion mode IDs among its rows;
            // names compare case-sensitively.
            Dictionary<string, HashSet<int>> compoundIonModes = new Dictionary<string, HashSet<int>>();
            foreach (CompositeBaseDataRow row in Dic.Values)
            {
                HashSet<int> modes;
                if (!compoundIonModes.TryGetValue(row.Compound_Name, out modes))
                {
                    modes = new HashSet<int>();
                    compoundIonModes.Add(row.Compound_Name, modes);
                }
                modes.Add(row.AcquisitionDetails_IonModeID);
            }
            // The second pass runs only after the first has seen every row, because a name's mode
            // count depends on all its rows, and renaming during the first pass would split one
            // compound into separate keys.
            foreach (CompositeBaseDataRow row in Dic.Values)
            {
                // With the tests' analysis 2, Drug C has a row in mode 1 and one in mode 2, so the
                // count is 2 and the rows become "Drug C (ES+)" and "Drug C (ES-)". A compound
                // whose rows share one mode keeps its name. Each row is looked up by its own name
                // before it is renamed.
                if (compoundIonModes[row.Compound_Name].Count > 1)
                {
                    // The ion mode indexer throws KeyNotFoundException for a mode ID that ionModes
                    // does not hold.
                    row.Compound_Name += " (" + ionModes[row.AcquisitionDetails_IonModeID].Name + ")";
                }
            }
        }
    }

    /// <summary>
    /// The MRM rows of one analysis: a row for each quan ion of each of its quantitations.
    /// </summary>
    public class CompositeAnalysisDataSetMRM : CompositeBaseDataSet
    {
        public CompositeAnalysisDataSetMRM(int analysisID)
        {
            selectID = analysisID;
        }

        /// <summary>
        /// Overrides the generic NewRow so that each row is a CompositeDataRowMRM.
        /// </summary>
        protected override DataRow NewRow()
        {
            return new CompositeDataRowMRM();
        }

        protected override string SelectCommand
        {
            get
            {
                // Inner joins drop any quan ion whose quantitation, compound or acquisition record
                // is missing, and only quantitations of the selected analysis are read.
                return @"SELECT QuanIonDetails.ID AS ID,
    Compound.Name AS Compound_Name, Compound.CAS AS Compound_CAS,
    QuantitationDetails.ID AS QuantitationDetails_ID,
    QuantitationDetails.MethodID AS QuantitationDetails_MethodID,
    QuantitationDetails.RT AS QuantitationDetails_RT,
    QuantitationDetails.MassWindow AS QuantitationDetails_MassWindow,
    QuantitationDetails.UseRRT AS QuantitationDetails_UseRRT,
    QuantitationDetails.IonDetailsID AS QuantitationDetails_IonDetailsID,
    QuantitationDetails.CompoundTypeID AS QuantitationDetails_CompoundTypeID,
    QuantitationDetails.RRTRefID AS QuantitationDetails_RRTRefID,
    QuantitationDetails.CalRefID AS QuantitationDetails_CalRefID,
    QuantitationDetails.IS1ID AS QuantitationDetails_IS1ID,
    QuantitationDetails.IS2ID AS QuantitationDetails_IS2ID,
    QuantitationDetails.IS3ID AS QuantitationDetails_IS3ID,
    QuantitationDetails.IS4ID AS QuantitationDetails_IS4ID,
    QuantitationDetails.IS5ID AS QuantitationDetails_IS5ID,
    QuantitationDetails.IS6ID AS QuantitationDetails_IS6ID,
    QuantitationDetails.QuanIonDetails1ID AS QuantitationDetails_QuanIonDetails1ID,
    QuantitationDetails.QuanIonDetails2ID AS QuantitationDetails_QuanIonDetails2ID,
    QuantitationDetails.QuanIonDetails3ID AS QuantitationDetails_QuanIonDetails3ID,
    QuantitationDetails.QuanIonDetails4ID AS QuantitationDetails_QuanIonDetails4ID,
    QuantitationDetails.QuanIonDetails5ID AS QuantitationDetails_QuanIonDetails5ID,
    AcquisitionDetails.ID AS AcquisitionDetails_ID,
    AcquisitionDetails.IonModeID AS AcquisitionDetails_IonModeID,
    AcquisitionDetails.ParentMass AS AcquisitionDetails_ParentMass,
    AcquisitionDetails.ProductMass AS AcquisitionDetails_ProductMass,
    QuanIonDetails.ID AS QuanIonDetails_ID,
    QuanIonDetails.Main AS QuanIonDetails_Main,
    QuanIonDetails.Ratio AS QuanIonDetails_Ratio,
    QuanIonDetails.Sum AS QuanIonDetails_Sum
FROM QuanIonDetails
    JOIN QuantitationDetails ON QuantitationDetails.ID = QuanIonDetails.QuantitationDetailsID
    JOIN Compound ON Compound.ID = QuantitationDetails.CompoundID
    JOIN AcquisitionDetails ON AcquisitionDetails.ID = QuanIonDetails.AcquisitionDetailsID
WHERE QuantitationDetails.AnalysisID = $ID
ORDER BY QuanIonDetails.ID";
            }
        }
    }
}
