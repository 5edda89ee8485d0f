using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace CompoundDatabaseClassLibrary
{
    /// <summary>
    /// One row of a dataset, keyed by its ID.
    /// </summary>
    public class DataRow
    {
        public int ID { get; set; }
    }

    /// <summary>
    /// Rows read from the database by one query; each column of the query fills the row's
    /// property of the same name.
    /// </summary>
    public abstract class BaseDataSet
    {
        private Dictionary<int, DataRow> dic = new Dictionary<int, DataRow>();

        /// <summary>
        /// The rows keyed by their ID.
        /// </summary>
        public Dictionary<int, DataRow> Dic
        {
            get { return dic; }
        }

        public int Rows
        {
            get { return dic.Count; }
        }

        /// <summary>
        /// The query; it may use the parameter $ID, which takes selectID.
        /// </summary>
        protected abstract string SelectCommand { get; }

        protected int selectID;

        protected abstract DataRow NewRow();

        /// <summary>
        /// Replaces the rows with those that the query reads from the database.
        /// </summary>
        public void FillFromDB(CompoundDatabase db)
        {
            dic.Clear();
            using (SqliteConnection connection = db.Open())
            using (SqliteCommand command = new SqliteCommand(SelectCommand, connection))
            {
                command.Parameters.AddWithValue("$ID", selectID);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        DataRow row = NewRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            if (!reader.IsDBNull(i))
                            {
                                PropertyInfo property = row.GetType().GetProperty(reader.GetName(i));
                                property.SetValue(row, Convert.ChangeType(reader.GetValue(i), property.PropertyType), null);
                            }
                        }
                        dic.Add(row.ID, row);
                    }
                }
            }
        }
    }

    public abstract class BaseDataSet<TRow> : BaseDataSet where TRow : DataRow, new()
    {
        /// <summary>
        /// The row with that ID; throws KeyNotFoundException for an unknown ID.
        /// </summary>
        public TRow this[int id]
        {
            get { return (TRow)Dic[id]; }
        }

        protected override DataRow NewRow()
        {
            return new TRow();
        }
    }

    public class IonModeDataRow : DataRow
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// The ion modes, such as ES+ and ES-.
    /// </summary>
    public class IonModeDataset : BaseDataSet<IonModeDataRow>
    {
        protected override string SelectCommand
        {
            get { return "SELECT ID, Name FROM IonMode"; }
        }
    }

    public class CompoundTypeDataRow : DataRow
    {
        public string Name { get; set; }
    }

    public class CompoundTypeDataSet : BaseDataSet<CompoundTypeDataRow>
    {
        protected override string SelectCommand
        {
            get { return "SELECT ID, Name FROM CompoundType"; }
        }
    }

    public class SpectrumDataRow : DataRow
    {
        public string TokenisedSpectrumString { get; set; }
    }

    public class SpectrumDataset : BaseDataSet<SpectrumDataRow>
    {
        protected override string SelectCommand
        {
            get { return "SELECT ID, TokenisedSpectrumString FROM Spectrum"; }
        }
    }

    /// <summary>
    /// A quantitation's ion details: its spectrum and the acquisition details ID of each of the
    /// five acquisition slots.
    /// </summary>
    public class IonDetailsDataRow : DataRow
    {
        public int SpectrumID { get; set; }
        public int AcquisitionDetails1 { get; set; }
        public int AcquisitionDetails2 { get; set; }
        public int AcquisitionDetails3 { get; set; }
        public int AcquisitionDetails4 { get; set; }
        public int AcquisitionDetails5 { get; set; }
    }

    public class IonDetailsDataSet : BaseDataSet<IonDetailsDataRow>
    {
        protected override string SelectCommand
        {
            get
            {
                return "SELECT ID, SpectrumID, AcquisitionDetails1, AcquisitionDetails2, AcquisitionDetails3, " +
                    "AcquisitionDetails4, AcquisitionDetails5 FROM IonDetails";
            }
        }
    }

    public class AnalysesDataRow : DataRow
    {
        /// <summary>
        /// Five comma-separated export counts, one for each acquisition slot, such as "1,1,0,0,0".
        /// </summary>
        public string IonExportMode { get; set; }
    }

    /// <summary>
    /// The analysis with one ID.
    /// </summary>
    public class AnalysesDataset : BaseDataSet<AnalysesDataRow>
    {
        public AnalysesDataset(int analysisID)
        {
            selectID = analysisID;
        }

        protected override string SelectCommand
        {
            get { return "SELECT ID, IonExportMode FROM Analyses WHERE ID = $ID"; }
        }
    }
}
