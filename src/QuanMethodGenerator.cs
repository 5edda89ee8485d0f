/*
 * Builds a quantitation method file from database rows. ExportQuanMethod creates an empty method
 * from a template. PopulateQuanMethod then walks the rows that pass the ion export mode and method
 * ID filters, creates one compound per compound name, and adds each row's ion as the quan trace or
 * as a target trace. ConvertReferenceIDs afterwards turns the stored database IDs into record
 * indexes and names, and the method is saved only when a row was exported. Results go to static
 * State and LastError, and the static ionModes is set by ExportQuanMethod and read by
 * CheckDataset, so each call overwrites what the previous one left.
 */
using System;
using System.Collections.Generic;
using CompoundDatabaseClassLibrary;
using MassSpectrometerClassLibrary;

namespace QuantifyClassLibrary
{
    public class QuanMethodGenerator
    {
        /// <summary>
        /// Orders target ions by ascending ID, which is the target slot index, so slot 0 comes
        /// first.
        /// </summary>
        private class TargetIonComparer : IComparer<CQuanMethod.CQuanCompound.TargetIon>
        {
            public int Compare(CQuanMethod.CQuanCompound.TargetIon tia, CQuanMethod.CQuanCompound.TargetIon tib)
            {
                if (tia.ID > tib.ID)
                {
                    return 1;
                }
                else if (tia.ID < tib.ID)
                {
                    return -1;
                }
                return 0;
            }
        }

        /// <summary>
        /// QMS_NO_COMPOUNDS means no row passed the filters. The export then still returns true but
        /// writes no file.
        /// </summary>
        public enum QuanMethodState
        {
            QMS_OK,
            QMS_NO_COMPOUNDS,
            QMS_ERROR
        }
        private static QuanMethodState state;

        public static QuanMethodState State
        {
            get { return state; }
        }

        private static string lastError;

        public static string LastError
        {
            get { return lastError; }
            set { lastError = value; }
        }

        /// <summary>
        /// Set at the start of each export and read by CheckDataset when it fills an empty dataset.
        /// </summary>
        private static IonModeDataset ionModes;

        /// <summary>
        /// LastError is written only on failure, so after a success it may still hold an earlier
        /// message. Callers should rely on the return value and State.
        /// </summary>
        public static bool ExportQuanMethod(CompoundDatabase db, CompositeBaseDataSet dataset, IonModeDataset ims, Dictionary<int, int> ionDetailsToFunc, SpectrumDataset spectrumDS, IonDetailsDataSet ionDetailsDS, int methodID, string strMethodTemplate, string strMethodFile, IonExportModeConfiguration ionExportModeConfig)
        {
            ionModes = ims;
            // The using block disposes the method, and through it the template and its records, on
            // every return path.
            using (CQuanMethod method = new CQuanMethod())
            {
                if (!method.CreateMethodFile(strMethodTemplate))
                {
                    LastError = "Unable to open an empty method (" + method.LastError + ")";
                    state = QuanMethodState.QMS_ERROR;
                    return false;
                }

                state = PopulateQuanMethod(db, dataset, spectrumDS, ionDetailsDS, ionDetailsToFunc, methodID, method, ionExportModeConfig);
                if (state == QuanMethodState.QMS_ERROR)
                {
                    return false;
                }
                // A method with no exported compounds is left unsaved.
                if (state != QuanMethodState.QMS_NO_COMPOUNDS)
                {
                    if (!method.SaveMethod(strMethodFile))
                    {
                        LastError = "Unable to save method (" + method.LastError + ")";
                        state = QuanMethodState.QMS_ERROR;
                        return false;
                    }
                }
            }
            return true;
        }

        // Where no ionDetailsToFunc is supplied, assume MassLynx methods
        private static QuanMethodState PopulateQuanMethod(CompoundDatabase db, CompositeBaseDataSet dataset, SpectrumDataset spectrumDS, IonDetailsDataSet ionDetailsDS, Dictionary<int, int> ionDetailsToFunc, int methodID, CQuanMethod method, IonExportModeConfiguration ionExportModeConfig)
        {
            // ret becomes QMS_NO_COMPOUNDS once the dataset has rows, and QMS_OK again after the
            // first exported row. If the dataset is still empty after CheckDataset, QMS_OK is
            // returned and the empty method is saved.
            QuanMethodState ret = QuanMethodState.QMS_OK;
            // Running function number, handed out only when no function mapping exists.
            int nextFunction = 0;
            bool haveFuctionDetails = (ionDetailsToFunc != null && ionDetailsToFunc.Count > 0);

            CompoundTypeDataSet typeDS = new CompoundTypeDataSet();
            typeDS.FillFromDB(db);

            // no dataset loaded
            if (CheckDataset(db, dataset))
            {
                ret = QuanMethodState.QMS_NO_COMPOUNDS;

                // A compound can appear in several rows, one per ion. The first row with a given
                // name creates and fills the compound; later rows with that name only add their
                // ion through PopulateQuanIonDetails.
                foreach (KeyValuePair<int, DataRow> kvp in dataset.Dic)
                {
                    DataRow row = kvp.Value;
                    CompositeBaseDataRow compRow = (CompositeBaseDataRow)row;

                    // IsOKToExport is evaluated first and looks up the row's ion details, so that
                    // lookup happens even for rows that belong to other methods.
                    if (!IsOKToExport(compRow, ionDetailsDS, ionExportModeConfig) ||    
                        compRow.QuantitationDetails_ID <= 0 || 
                        compRow.QuantitationDetails_MethodID != methodID)
                    {
                        continue;
                    }

                    // Compounds are matched by name, so two database compounds with the same name
                    // end up as one record.
                    CQuanMethod.CQuanCompound qCmpd = method[compRow.Compound_Name];
                    if (qCmpd == null)
                    {
                        // create new compound for method
                        qCmpd = method.AddNewQuanCompound();
                        qCmpd.QuantitationDetailsTableID = compRow.QuantitationDetails_ID;
                        qCmpd.Name = compRow.Compound_Name;
                        qCmpd.CAS = compRow.Compound_CAS;
                        qCmpd.RetentionTime = compRow.QuantitationDetails_RT;
                        qCmpd.MassWindow = compRow.QuantitationDetails_MassWindow;
                        qCmpd.UseRRT = compRow.QuantitationDetails_UseRRT;

                        // The new record was created from the template's first compound, so any
                        // target traces it carried are blanked before this compound's ions are
                        // written.
                        for (int i = 0; i < CQuanMethod.CQuanCompound.MAX_TARGET_IONS; i++)
                        {
                            qCmpd.SetTargetTrace(i, "");
                        }
                        if (spectrumDS != null)
                        {
                            IonDetailsDataRow ionDetailsRow = ionDetailsDS[compRow.QuantitationDetails_IonDetailsID];
                            int spectrumID = ionDetailsRow.SpectrumID;
                            if (spectrumID > 0)
                            {
                                // Note spectrumDS is filtered by user selection so spectrum may not exist even though spectrumID > 0
                                // In this case the Quan will not be able to show the spectrum, but the quantitation should still work as this information is self contained in the method
                                qCmpd.MassIntData = spectrumDS[spectrumID].TokenisedSpectrumString;
                            }
                        }
                        // If the type ID is not found, the exception is swallowed and Type keeps
                        // the value taken from the template record.
                        try
                        {
                            CompoundTypeDataRow typeRow = typeDS[compRow.QuantitationDetails_CompoundTypeID];
                            qCmpd.Type = typeRow != null ? typeRow.Name : "";
                        }
                        catch (KeyNotFoundException)
                        {
                            // Compound may not have a type - especially if Import from TargetLynx
                        }
                        // When the mapping is non-empty but lacks this ion details ID, TryGetValue
                        // leaves function at 0 and the counter is not used. With no mapping on an
                        // instrument other than PreQuattro, three new compounds get 0, 1 and 2 in
                        // the order they are created.
                        int function = 0;
                        // A mapped function is always used. Sequential functions 0, 1, 2, ... are
                        // given only when no mapping exists at all and the instrument is not
                        // PreQuattro; a PreQuattro with no mapping gets function 0.
                        if ( (ionDetailsToFunc == null || !ionDetailsToFunc.TryGetValue(compRow.QuantitationDetails_IonDetailsID, out function)) &&
                             (MSGlobals.CurrentInstrument.InstrumentType != MSInstrumentType.PreQuattro) &&
                             (!haveFuctionDetails) )
                        {
                            // Have no function data (e.g. TargetLynx)
                            function = nextFunction++;
                        }
                        qCmpd.RawAcquisitionFunction = function;

                        // Add relative retention time information
                        // Note two ways Quan handles "UseRRT" :
                        // 1. UseRRT == true and RRT Ref  == self (set using relative RT setting to "Itself" in the method editor). This seems to give the same effect as #2
                        // 2. UseRRT == false or UseRRT == true and RRT Ref == another compound
                        if (qCmpd.UseRRT)
                        {
                            if (compRow.QuantitationDetails_RRTRefID <= 0)
                            {
                                // Its own database ID, which ConvertReferenceIDs turns into its
                                // own record index.
                                qCmpd.RelativeRetentionTimeRefQuantitationDetailsID = qCmpd.QuantitationDetailsTableID;
                            }
                            else
                            {
                                qCmpd.RelativeRetentionTimeRefQuantitationDetailsID = compRow.QuantitationDetails_RRTRefID;
                            }
                        }

                        // Add calibration compound information
                        if (compRow.QuantitationDetails_CalRefID <= 0)
                        {
                            // With no calibration reference, the compound calibrates against
                            // itself by name. CalibrationRefQuantitationDetailsID then stays 0,
                            // which matches no compound created here, since those all carry IDs
                            // above 0.
                            qCmpd.SetCalCompound(qCmpd.Name);
                        }
                        else
                        {
                            qCmpd.CalibrationRefQuantitationDetailsID = compRow.QuantitationDetails_CalRefID;
                        }

                        // Add internal standards information
                        qCmpd.SetQuantitationDetailsInternalStandard(0, compRow.QuantitationDetails_IS1ID);
                        qCmpd.SetQuantitationDetailsInternalStandard(1, compRow.QuantitationDetails_IS2ID);
                        qCmpd.SetQuantitationDetailsInternalStandard(2, compRow.QuantitationDetails_IS3ID);
                        qCmpd.SetQuantitationDetailsInternalStandard(3, compRow.QuantitationDetails_IS4ID);
                        qCmpd.SetQuantitationDetailsInternalStandard(4, compRow.QuantitationDetails_IS5ID);
                        qCmpd.SetQuantitationDetailsInternalStandard(5, compRow.QuantitationDetails_IS6ID);
                    }
                    // Runs for every exported row, including the one that created the compound, so
                    // each row contributes exactly one ion.
                    PopulateQuanIonDetails(compRow, qCmpd);

                    ret = QuanMethodState.QMS_OK;
                }

                // Runs once after all rows, because a reference may point to a compound that a
                // later row created.
                ConvertReferenceIDs(method);
            }

            return ret;
        }

        /// <summary>
        /// Compares each compound with every record, n squared pairs, using the wrapper-only
        /// database IDs. This relies on the method's wrapper cache handing back the same objects
        /// that were filled during population. For example, if the compound at index 0 has IS1 ID
        /// 12 and the compound with table ID 12 sits at index 2, internal standard slot 0 is set to
        /// 2. If two records share an ID, the higher index wins.
        /// </summary>
        private static void ConvertReferenceIDs(CQuanMethod method)
        {
            // Convert Database IDs into Method indexes For Relative RT Ref and Int Stds        
            for (int i = 0; i < method.NumberOfRecords; i++)
            {
                CQuanMethod.CQuanCompound cCompound = method[i];
                for (int j = 0; j < method.NumberOfRecords; j++)
                {
                    CQuanMethod.CQuanCompound cInternal = method[j];
                    for (int k = 0; k < 6; k++)
                    {
                        // Slot values of 0 or below mean an empty slot and are skipped.
                        if ((cCompound.GetQuantitationDetailsInternalStandard(k) > 0) && (cCompound.GetQuantitationDetailsInternalStandard(k) == cInternal.QuantitationDetailsTableID))
                        {
                            cCompound.SetInternalStandard(k, j);
                        }
                    }

                    if (cCompound.CalibrationRefQuantitationDetailsID == cInternal.QuantitationDetailsTableID)
                    {
                        // The calibration reference is stored by name, not by index.
                        cCompound.SetCalCompound(cInternal.Name);
                    }

                    if (cCompound.RelativeRetentionTimeRefQuantitationDetailsID == cInternal.QuantitationDetailsTableID)
                    {
                        // j is always below NumberOfRecords here, so the setter's range check
                        // passes.
                        cCompound.RelativeRetentionTimeRef = j;
                    }
                }
            }
        }
        
        /// <summary>
        /// The trace string is "parent &gt; product" for MRM rows and the parent mass alone for
        /// other rows. A main ion sets the quan trace and ratio; any other ion becomes a target
        /// ion, and the whole target list is rewritten each time. Always returns true, and the
        /// caller ignores the result.
        /// </summary>
        private static bool PopulateQuanIonDetails(CompositeBaseDataRow row, CQuanMethod.CQuanCompound compound)
        {
            bool ret = false;

            string traceString;
            if (row is CompositeDataRowMRM)
            {
                traceString = row.AcquisitionDetails_ParentMass + " > " + row.AcquisitionDetails_ProductMass;
            }
            else
            {
                traceString = row.AcquisitionDetails_ParentMass.ToString();
            }

            if (row.QuanIonDetails_Main)
            {
                compound.QuanTrace = traceString;
                compound.QuanRatio = row.QuanIonDetails_Ratio;
                ret = true;
            }
            else
            {
                // An ion ID that matches none of the five quan ion detail IDs falls back to slot
                // 0.
                int targetIONIDX = 0;
                if (row.QuanIonDetails_ID == row.QuantitationDetails_QuanIonDetails1ID)
                {
                    targetIONIDX = 0;
                }
                else if (row.QuanIonDetails_ID == row.QuantitationDetails_QuanIonDetails2ID)
                {
                    targetIONIDX = 1;
                }
                else if (row.QuanIonDetails_ID == row.QuantitationDetails_QuanIonDetails3ID)
                {
                    targetIONIDX = 2;
                }
                else if (row.QuanIonDetails_ID == row.QuantitationDetails_QuanIonDetails4ID)
                {
                    targetIONIDX = 3;
                }
                else if (row.QuanIonDetails_ID == row.QuantitationDetails_QuanIonDetails5ID)
                {
                    targetIONIDX = 4;
                }

                // Add IonDetails identifier so can re-use user selection from Target Editor
                // ... but keep targets in order.
                compound.TargetIons.Add(new CQuanMethod.CQuanCompound.TargetIon(targetIONIDX, row.QuanIonDetails_Ratio, traceString, row.QuanIonDetails_Sum));

                // Sort so that placement in the list doesn't matter - but who would be silly enough to make it unordered!
                compound.TargetIons.Sort(new TargetIonComparer());

                // Transfer to traces and ratios
                for (int i = 0; i < compound.TargetIons.Count; ++i)
                {
                    // Targets are written compactly in sorted rank, not at their original slot.
                    // Ions from slots 3 and 1 land at positions 0 and 1, with slot 1's ion first.
                    CQuanMethod.CQuanCompound.TargetIon tIon = compound.TargetIons[i];
                    compound.SetTargetRatio(i, tIon.Ratio);
                    compound.SetTargetTrace(i, tIon.Trace);
                }

                ret = true;
            }
            return ret;
        }

        // same as IsMemberOfExportMode
        private static bool IsOKToExport(CompositeBaseDataRow compRow, IonDetailsDataSet ionDetailsDS, IonExportModeConfiguration ionExportModeConfig)
        {
            return IsMemberOfIonExportMode(compRow, ionDetailsDS, ionExportModeConfig);
        }

        /// <summary>
        /// Finds which of the five acquisition slots of the row's ion details matches the row's
        /// acquisition ID. It then asks the export mode configuration at the same position whether
        /// rule 0 holds. A null row, or an acquisition ID found in none of the slots, gives false.
        /// </summary>
        private static bool IsMemberOfIonExportMode(CompositeBaseDataRow compRow, IonDetailsDataSet ionDetailsDS, IonExportModeConfiguration ionExportModeConfig)
        {
            if (compRow != null)
            {
                IonDetailsDataRow ionDetailsRow = ionDetailsDS[compRow.QuantitationDetails_IonDetailsID];
                if (ionDetailsRow.AcquisitionDetails1 == compRow.AcquisitionDetails_ID)
                {
                    // Can't really do MRM filtering in Quan (presumably because no resetOnParentChange in summary
                    return ionExportModeConfig[0].IsRuleValid(0);
                }
                else if (ionDetailsRow.AcquisitionDetails2 == compRow.AcquisitionDetails_ID)
                {
                    return ionExportModeConfig[1].IsRuleValid(0);
                }
                else if (ionDetailsRow.AcquisitionDetails3 == compRow.AcquisitionDetails_ID)
                {
                    return ionExportModeConfig[2].IsRuleValid(0);
                }
                else if (ionDetailsRow.AcquisitionDetails4 == compRow.AcquisitionDetails_ID)
                {
                    return ionExportModeConfig[3].IsRuleValid(0);
                }
                else if (ionDetailsRow.AcquisitionDetails5 == compRow.AcquisitionDetails_ID)
                {
                    return ionExportModeConfig[4].IsRuleValid(0);

                }
            }
            return false;
        }

        /// <summary>
        /// A dataset that already has rows is used as it is. An empty one is filled from the
        /// database, and its names are reassigned with the ionModes stored by ExportQuanMethod.
        /// Returns false only when the dataset is still empty afterwards.
        /// </summary>
        private static bool CheckDataset(CompoundDatabase db, CompositeBaseDataSet dataset)
        {
            bool ret = true;
            if (dataset.Rows == 0)
            {
                dataset.FillFromDB(db);
                dataset.ReAssignCompoundNames(ionModes);
                ret = (dataset.Rows != 0);
            }
            return ret;
        }
    }
}
