/*
 * Wraps a quantitation method held behind an instance handle and exposes its records as
 * CQuanCompound objects. A method is either read from a file with LoadMethodFile or started empty
 * with CreateMethodFile. CreateMethodFile also loads a template, and the template's first record
 * seeds every compound that AddNewQuanCompound creates. Either call can succeed at most once per
 * instance, because bMethodOpen is set on success and nothing here clears it. Compound wrappers
 * are cached by record pointer, so values kept only on the wrapper, such as database IDs and
 * target ions, survive later lookups by index or name.
 */
using System;
using System.Collections.Generic;

namespace QuantifyClassLibrary
{
    public class CQuanMethod : CQuanFileHandler, IDisposable
    {
        /// <summary>
        /// Set only by CreateMethodFile and kept for the life of this object, because
        /// AddNewQuanCompound reads its record 0 each time a compound is added.
        /// </summary>
        private CQuanMethod templateMethod = null;

        /// <summary>
        /// Becomes true after a successful load or create and is never reset here. A second
        /// LoadMethodFile or CreateMethodFile on the same instance therefore fails with "Method
        /// already created".
        /// </summary>
        private bool bMethodOpen;

        public IntPtr InstanceHandle
        { get { return instanceHandle; } }

        /// <summary>
        /// Cache of wrappers, keyed by the record pointer each one wraps. Handing back the same
        /// wrapper for the same pointer keeps the wrapper-only fields (database IDs, TargetIons)
        /// attached to a record between lookups.
        /// </summary>
        private Dictionary<IntPtr, CQuanCompound> compounds = new Dictionary<IntPtr, CQuanCompound>();

        public CQuanMethod()
        {
        }

        /// <summary>
        /// base.Dispose runs first. Then an open file is closed, the template (itself a
        /// CQuanMethod) is disposed, and the records behind a nonzero handle are cleared.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (this.bFileLoaded)
            {
                this.CloseFile();
            }
            if (templateMethod != null)
            {
                templateMethod.Dispose();
                templateMethod = null;
            }
            if (this.instanceHandle != IntPtr.Zero)
            {
                MLDaoMethodManager.ClearRecords(instanceHandle);
            }
        }

        /// <summary>
        /// Asks the manager for the record pointer and maps it through the cache. An index at or
        /// past NumberOfRecords gives null; with 3 records, index 3 returns null.
        /// </summary>
        public CQuanCompound this[int nIndex]
        {
            get
            {
                if (nIndex < this.NumberOfRecords)
                {
                    IntPtr pRec = MLDaoMethodManager.GetMethodRecord(instanceHandle, ref nIndex);
                    return getCompoundForRecordPtr(pRec);                        
                }
                return null;
            }
        }

        /// <summary>
        /// Scans records from index 0 and returns the first whose name equals strName. The
        /// comparison is ordinal and case-sensitive, so with duplicate names the lowest index wins.
        /// Each lookup makes one manager call per record scanned, and a null name or no match gives
        /// null.
        /// </summary>
        public CQuanCompound this[string strName]        
        {
            get
            {
                if (strName != null)
                {
                    int nNum = this.NumberOfRecords;
                    for (int i = 0; i < nNum; i++)
                    {
                        IntPtr pRec = MLDaoMethodManager.GetMethodRecord(instanceHandle, ref i);
                        string strCompName = MLDaoMethodRecord.GetName(pRec);
                        if (strCompName == strName)
                        {
                            return getCompoundForRecordPtr(pRec);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Creates and caches a wrapper the first time a pointer is seen. Later calls with the same
        /// pointer return that same object.
        /// </summary>
        private CQuanCompound getCompoundForRecordPtr(IntPtr pRec)
        {
            CQuanCompound retComp = null;
            if (!compounds.TryGetValue(pRec, out retComp))
            {
                retComp = CQuanCompound.CreateQuanCompound(pRec, this);
                compounds.Add(pRec, retComp);
            }
            return retComp;
        }

        /// <summary>
        /// The file is closed again whether or not it held records. Only a file with at least one
        /// record marks the method open and empties the wrapper cache. A file that opens but has no
        /// records returns false without setting an error message.
        /// </summary>
        public bool LoadMethodFile(string strMethodFile)
        {
            bool bRet = false;
            if (!bMethodOpen)
            {
                if (this.OpenMethod(strMethodFile))
                {
                    int iNum = this.NumberOfRecords;
                    if (iNum > 0)
                    {
                        bMethodOpen = bRet = true;
                        this.compounds.Clear();
                    }
                    this.CloseFile();
                }
                else
                {
                    this.m_strLastError = "Failed to open file";
                }
            }
            else
            {
                this.m_strLastError = "Method already created";
            }

            return bRet;
        }

        /// <summary>
        /// Loads strTemplateMethod into a separate CQuanMethod and then calls NewMethod on this
        /// instance. NewMethod is skipped when the template fails to load, and both failures report
        /// the same message.
        /// </summary>
        public bool CreateMethodFile(string strTemplateMethod)
        {
            bool bRet = false;
            if (!bMethodOpen)
            {
                // A template from a failed earlier call is disposed before it is replaced.
                if (templateMethod != null)
                {
                    templateMethod.Dispose();
                }
                templateMethod = new CQuanMethod();
                if ((this.templateMethod.LoadMethodFile(strTemplateMethod)) &&
                    (this.NewMethod()))
                {
                    // The template is accepted only if it has records, because AddNewQuanCompound
                    // reads its record 0.
                    if (templateMethod.NumberOfRecords > 0)
                    {
                        bMethodOpen = bRet = true;
                        compounds.Clear();
                    }
                    else
                    {
                        m_strLastError = "Template method has no compounds";
                    }
                }
                else
                {
                    m_strLastError = "Failed to create a new method";
                }
            }
            else
            {
                m_strLastError = "Method already created";
            }

            return bRet;
        }

        /// <summary>
        /// Each new compound starts from a record created from the template's first compound and
        /// registered with this method, so callers must overwrite every field they need. The new
        /// wrapper is cached under its own record handle. A method opened with LoadMethodFile has
        /// no template, so it gets null here and an error message.
        /// </summary>
        public CQuanCompound AddNewQuanCompound()
        {
            CQuanCompound retCmpd = null;
            if (bMethodOpen && templateMethod != null)
            {
                retCmpd = CQuanCompound.CreateQuanCompound(templateMethod[0], this);
                if (retCmpd == null)
                {
                    m_strLastError = "Failed to create new CQuanCompound";
                }
                else
                {
                    compounds.Add(retCmpd.InstanceHandle, retCmpd);
                }
            }
            else
            {
                m_strLastError = "No method to add compounds to";
            }
            return retCmpd;
        }

        /// <summary>
        /// Read from the manager on every access, so the count includes compounds added since the
        /// last call.
        /// </summary>
        public int NumberOfRecords
        {
            get { return MLDaoMethodManager.GetNumRecords(this.instanceHandle); }
        }

        /// <summary>
        /// Pairs a method record pointer with fields the record itself does not hold: database IDs
        /// for the compound and its references, and the list of target ions. All other properties
        /// read and write the record directly through MLDaoMethodRecord.
        /// </summary>
        public class CQuanCompound
        {
            /// <summary>
            /// Creates a fresh record from the template's record rather than sharing the template's
            /// pointer.
            /// </summary>
            private CQuanCompound(CQuanCompound template, CQuanMethod owner)
            {
                methodRecord = MLDaoMethodRecord.CreateRecord(template.InstanceHandle);
                this.ownerMethod = owner;
            }

            private CQuanCompound(IntPtr pMethodRecord, CQuanMethod owner)
            {
                methodRecord = pMethodRecord;
                this.ownerMethod = owner;
            }

            /// <summary>
            /// Returns null unless both template and owner are given. Otherwise the new record is
            /// added to the owner's method through AddEntry, so the owner's NumberOfRecords grows
            /// by one.
            /// </summary>
            public static CQuanCompound CreateQuanCompound(CQuanCompound template, CQuanMethod owner)
            {
                CQuanCompound ret = null;
                if ((template != null) && (owner != null))
                {
                    ret = new CQuanCompound(template, owner);
                    MLDaoMethodManager.AddEntry(owner.InstanceHandle, ret.InstanceHandle);
                }
                return ret;
            }

            /// <summary>
            /// Wraps an existing record without adding it anywhere. A zero pointer gives null.
            /// </summary>
            public static CQuanCompound CreateQuanCompound(IntPtr pMethodRecord, CQuanMethod owner)
            {
                CQuanCompound ret = null;
                if (pMethodRecord != IntPtr.Zero)
                {
                    ret = new CQuanCompound(pMethodRecord, owner);
                }
                return ret;
            }
            private CQuanMethod ownerMethod;

            /// <summary>
            /// Database ID of this compound's quantitation details row. It is kept only on the
            /// wrapper, and the generator uses it to match references between compounds.
            /// </summary>
            private int databaseQuantitationDetailsTableID = 0;
            public int QuantitationDetailsTableID
            {
                get { return databaseQuantitationDetailsTableID; }
                set { databaseQuantitationDetailsTableID = value; }
            }

            /// <summary>
            /// Database IDs of up to six internal standards, in slots 0 to 5. A value of 0 means no
            /// standard. The generator later turns them into record indexes through
            /// SetInternalStandard.
            /// </summary>
            private int[] internalStandardsQuantitationDetailsID = new int[6];
            /// <summary>
            /// An index of 6 or more is ignored.
            /// </summary>
            public void SetQuantitationDetailsInternalStandard(int IDX, int quantitationID)
            {
                if (IDX < internalStandardsQuantitationDetailsID.Length)
                {
                    internalStandardsQuantitationDetailsID[IDX] = quantitationID;
                }
            }

            /// <summary>
            /// Returns 0 for an index of 6 or more, the same value as an unset slot.
            /// </summary>
            public int GetQuantitationDetailsInternalStandard(int IDX)
            {
                int ret = 0;
                if (IDX < internalStandardsQuantitationDetailsID.Length)
                {
                    ret = internalStandardsQuantitationDetailsID[IDX];
                }
                return ret;
            }

            /// <summary>
            /// Number of target trace slots, 0 to 4, that the generator blanks on each new
            /// compound.
            /// </summary>
            public static int MAX_TARGET_IONS = 5;

            /// <summary>
            /// Database ID of the calibration reference. It stays 0 when none was given.
            /// </summary>
            private int calibrationRefQuantitationDetailsID = 0;
            public int CalibrationRefQuantitationDetailsID
            {
                get { return calibrationRefQuantitationDetailsID; }
                set { calibrationRefQuantitationDetailsID = value; }
            }

            /// <summary>
            /// Database ID of the relative retention time reference. It stays 0 unless the compound
            /// locates by RRT.
            /// </summary>
            private int relativeRetentionTimeRefQuanitationDetailsID = 0;
            public int RelativeRetentionTimeRefQuantitationDetailsID
            {
                get { return relativeRetentionTimeRefQuanitationDetailsID; }
                set { relativeRetentionTimeRefQuanitationDetailsID = value; }
            }

            private int ionDetailsID = 0;
            public int IonDetailsID
            {
                get { return ionDetailsID; }
                set { ionDetailsID = value; }
            }

            // Collection of Target Ion trace and ratios.
            private List<TargetIon> targetIons = new List<TargetIon>();
            /// <summary>
            /// The list is exposed directly, so callers add to it and sort it in place.
            /// </summary>
            public List<TargetIon> TargetIons
            {
                get { return targetIons; }
            }

            private IntPtr methodRecord = IntPtr.Zero;
            public IntPtr InstanceHandle
            { get { return methodRecord; } }

            // Scalar values
            public string Name
            {
                get { return MLDaoMethodRecord.GetName(this.methodRecord); }
                set { MLDaoMethodRecord.SetName(this.methodRecord, value); }
            }

            public string CAS
            {
                get { return MLDaoMethodRecord.GetCas(this.methodRecord); }
                set { MLDaoMethodRecord.SetCas(this.methodRecord, value); }
            }
            public string Type
            {
                get { return MLDaoMethodRecord.GetCompoundType(this.methodRecord); }
                set { MLDaoMethodRecord.SetCompoundType(this.methodRecord, value); }
            }

            public string QuanTrace
            {
                get { return MLDaoMethodRecord.GetQuanTrace(this.methodRecord); }
                set { MLDaoMethodRecord.SetQuanTrace(this.methodRecord, value); }
            }

            public double QuanRatio
            {
                get { return MLDaoMethodRecord.GetQuanTraceRatio(this.methodRecord); }
                set { MLDaoMethodRecord.SetQuanTraceRatio(this.methodRecord, value); }
            }
            public string MassIntData
            {
                get { return MLDaoMethodRecord.GetMassIntData(this.methodRecord); }
                set { MLDaoMethodRecord.SetMassIntData(this.methodRecord, value); }
            }

            /// <summary>
            /// The generator fills this from its ion-details mapping or from a running counter.
            /// </summary>
            public int RawAcquisitionFunction
            {
                get { return MLDaoMethodRecord.GetRawAcquisitionFunction(this.methodRecord); }
                set { MLDaoMethodRecord.SetRawAcquisitionFunction(this.methodRecord, ref value); }
            }

            // Array logic
            public void SetTargetTrace(int nTrace, string strTrace)
            {
                MLDaoMethodRecord.SetTargetTrace(this.methodRecord, ref nTrace, strTrace);
            }

            public string GetTargetTrace(int nTrace)
            {
                return MLDaoMethodRecord.GetTargetTrace(this.methodRecord, nTrace);
            }

            public void SetUseTargetTrace(int nTrace, bool bUse)
            {
                MLDaoMethodRecord.SetUseTargetTrace(this.methodRecord, nTrace, bUse);
            }

            public bool GetUseTargetTrace(int nTrace)
            {
                return MLDaoMethodRecord.GetUseTargetTrace(this.methodRecord, nTrace);
            }

            // Scalar value
            public bool UseQuanTrace
            {
                get { return MLDaoMethodRecord.GetUseQuanTrace(this.methodRecord); }
                set { MLDaoMethodRecord.SetUseQuanTrace(this.methodRecord, value); }
            }

            // Array logic
            public void SetTargetRatio(int nTarget, double dRatio)
            {
                MLDaoMethodRecord.SetTargetRatio(this.methodRecord, ref nTarget, ref dRatio);
            }

            // Array logic
            public double GetTargetRatio(int nTarget)
            {
                return MLDaoMethodRecord.GetTargetRatio(this.methodRecord, ref nTarget);
            }

            // Scalar value
            public float RetentionTime
            {
                get { return MLDaoMethodRecord.GetRetentionTime(this.methodRecord); }
                set { MLDaoMethodRecord.SetRetentionTime(this.methodRecord, ref value); }
            }

            // Scalar value        
            public float RelativeRetentionTime
            {
                get { return MLDaoMethodRecord.GetRelativeRetentionTime(this.methodRecord); }
                set { MLDaoMethodRecord.SetRelativeRetentionTime(this.methodRecord, ref value); }
            }

            // Scalar value : index of record in method        
            public int RelativeRetentionTimeRef
            {
                get { return MLDaoMethodRecord.GetRelativeRetentionTimeRef(this.methodRecord); }
                // The index is written only when ownerMethod[value] finds a record, so an index at
                // or past NumberOfRecords is silently dropped. With 4 records, setting 4 leaves
                // the old reference in place.
                set
                {
                    if (ownerMethod[value] != null)
                    {
                        MLDaoMethodRecord.SetRelativeRetentionTimeRef(methodRecord, ref value);
                    }
                }
            }

            // Sets the index reference to the index for the calibration compound in method        
            public void SetCalRef(int nRef)
            {
                MLDaoMethodRecord.SetRRef(this.methodRecord, ref nRef);
            }

            // Retrieves the index reference to the index for the calibration compound in method        
            public int GetCalRef()
            {
                return MLDaoMethodRecord.GetRRef(this.methodRecord);
            }

            /// <summary>
            /// Stores the calibration compound by name, unlike SetCalRef, which stores an index.
            /// The generator uses this name form.
            /// </summary>
            public void SetCalCompound(string strCompoundName)
            {
                MLDaoMethodRecord.SetCalCompound(methodRecord, strCompoundName);
            }

            public string GetCalCompound()
            {
                return MLDaoMethodRecord.GetCalCompound(methodRecord);
            }

            // Array logic: up to 6 internal standards could be set        
            public int GetInternalStandard(int nID)
            {
                return MLDaoMethodRecord.GetInternalStandard(methodRecord, ref nID);
            }

            /// <summary>
            /// Always returns true; the value stored in the record is not checked.
            /// </summary>
            public bool SetInternalStandard(int nID, int nISIDX)
            {
                bool ret = false;
                MLDaoMethodRecord.SetInternalStandard(this.methodRecord, ref nID, ref nISIDX);
                ret = true;
                return ret;
            }

            /// <summary>
            /// The window is read and written in whichever unit the record's absolute flag selects,
            /// absolute or ppm, and the setter never changes that flag. Setting 10 stores 10 ppm
            /// when the record is in ppm mode, or an absolute window of 10 otherwise. For new
            /// compounds the flag comes from the template's first compound.
            /// </summary>
            public float MassWindow
            {
                get 
                {
                    float fRet = 0;
                    bool bAbs = MLDaoMethodRecord.GetChroMassWindowAbs(methodRecord);
                    if (bAbs)
                    {
                        fRet = MLDaoMethodRecord.GetChroMassWindowABS(methodRecord);
                    }
                    else
                    {
                        fRet = MLDaoMethodRecord.GetChroMassWindowPPM(methodRecord);
                    }
                    return fRet; 
                }
                set 
                {
                    bool bWin = MLDaoMethodRecord.GetChroMassWindowAbs(methodRecord);
                    if (bWin)
                    {
                        MLDaoMethodRecord.SetChroMassWindowABS(methodRecord, ref value);
                    }
                    else
                    {
                        MLDaoMethodRecord.SetChroMassWindowPPM(methodRecord, ref value);
                    }
                }
            }

            /// <summary>
            /// The getter gives true only when the locate type is exactly METH_RRT; any other
            /// stored value reads as false.
            /// </summary>
            public bool UseRRT
            {
                set
                {
                    // 1 = locate by RT
                    // 2 = locate by RRT
                    int newValue = (int)(value ? MLDaoMethodRecord.LocateType.METH_RRT : MLDaoMethodRecord.LocateType.METH_RT);
                    MLDaoMethodRecord.SetLocateBy(methodRecord, ref newValue);
                }
                get
                {
                    int iRet = MLDaoMethodRecord.GetLocateBy(methodRecord);
                    return (iRet == (int)MLDaoMethodRecord.LocateType.METH_RRT);
                }
            }

            /// <summary>
            /// TargetIon class, encapsulating Trace, Ratio and Sum remembering the DB to method Target mapping
            /// </summary>
            public class TargetIon
            {                
                private float ratio = 1.0f;
                public float Ratio
                {
                    get { return ratio; }
                }

                private string trace = "";
                public string Trace
                {
                    get { return trace; }
                }

                private bool sum = false;
                public bool Sum
                {
                    get { return sum; }
                }

                /// <summary>
                /// Stored under the name dbID, but the generator sets it to the target slot index,
                /// 0 to 4, and its comparer sorts on it.
                /// </summary>
                private int dbID = 0;
                public int ID
                {
                    get { return dbID; }
                }

                /// <summary>
                /// All values are fixed here, since the class has no setters.
                /// </summary>
                public TargetIon(int databaseID, float ionRatio, string ionTrace, bool ionSum)
                {
                    dbID = databaseID;
                    ratio = ionRatio;
                    trace = ionTrace;
                    sum = ionSum;
                }
            }
        }
    }
}
