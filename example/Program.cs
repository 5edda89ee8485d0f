using System;
using System.Windows.Forms;
using CompoundDatabaseClassLibrary;
using QuantifyClassLibrary;

namespace QuantifyExample
{
    /// <summary>
    /// Opens the compound database file named on the command line and shows the quan method
    /// dialog for it.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            CompoundDatabase db = new CompoundDatabase(args[0]);
            IonModeDataset ionModes = new IonModeDataset();
            ionModes.FillFromDB(db);
            Application.Run(new SelectQuanMethod(db, ionModes, CompoundDatabase.TransMode.Export));
        }
    }
}
