using System;
using System.Runtime.InteropServices;

namespace QuantifyClassLibrary
{
	/// <summary>
	/// Static P/Invoke wrapper around the native CMethodManager; every member takes the unmanaged
	/// instance pointer from CreateInstance, which the caller owns and must pass to
	/// ReleaseInstance.
	/// </summary>
	internal class MLDaoMethodManager
	{
		/// <summary>
		/// Flag values passed unchanged to the native open calls; they are bit flags, so create is
		/// combined with a mode by OR.
		/// </summary>
		private enum OpenFlags
		{
			modeRead = 0x0000,
			modeWrite = 0x0001,
			modeReadWrite = 0x0002,
			/// <summary>
			/// Used together with modeReadWrite: 0x0002 | 0x1000 gives 0x1002.
			/// </summary>
			modeCreate = 0x1000
		};

		#region "Methods (4) "

		/// <summary>
		/// Load the Method file
		/// </summary>
		/// <returns></returns>
		[DllImport("MLDao.dll", EntryPoint = "?Open@CRecordManager@@UAE_NPBDI@Z",
			CallingConvention = CallingConvention.ThisCall)]
		private static extern bool LoadMethodFile(IntPtr pThis, string strFilename, int nFlag);

		/// <summary>
		/// Load the Method file
		/// </summary>
		/// <returns></returns>
		[DllImport("MLDao.dll", EntryPoint = "?OpenFile@CMethodManager@@UAE_NPBDI@Z",
			CallingConvention = CallingConvention.ThisCall)]
		private static extern bool OpenFile(IntPtr pThis, string strFilename, int uiFlag);

		/// <summary>
		/// Clears the records from the loaded method file
		/// </summary>
		/// <returns></returns>
		[DllImport("MLDao.dll", EntryPoint = "?Close@CRecordManager@@UAEXXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void ClearRecords(IntPtr pThis);

		#endregion

		/// <summary>  Creates an instance of the CMethodManager object
		///
		/// </summary>

		/// <returns> pointer to an instance of a CMethodManager object
		/// </returns>
		[DllImport("MLDao.dll", EntryPoint = "?CreateInstance@CMethodManager@@SAPAV1@XZ")]
		public static extern IntPtr CreateInstance();

		/// <summary>
		/// Destroys the instance CMethodManager object
		/// </summary>
		/// <param name="ptr">the pointer to the CMethodManager instance </param>
		[DllImport("MLDao.dll", EntryPoint = "?ReleaseInstance@CMethodManager@@SAXPAV1@@Z",
			CallingConvention = CallingConvention.Cdecl)]
		public static extern void ReleaseInstance(IntPtr ptr);

		#region "Methods (13) "

		/// <summary>
		/// Gets the number of records present in the method file
		/// </summary>
		/// <param name="pThis">unmanged pointer to instance of CMethodManager object</param>
		/// <returns></returns>
		[DllImport("MLDao.dll",  EntryPoint = "?GetSize@CRecordManager@@QBEHXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern int GetNumRecords(IntPtr pThis);

		/// <summary>
		/// Retrieves the method record
		/// </summary>
		/// <param name="pThis"></param>
		/// <param name="nRecord">The number of the record to be retreived, 0 based</param>
		/// <returns>Pointer to a CMethodRecord object</returns>
		[DllImport("MLDao.dll",  EntryPoint = "?GetAt@CRecordManager@@UBEPAVCRecord@@ABH@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern IntPtr GetMethodRecord(IntPtr pThis, ref int nRecord);

		/// <summary>
		/// Creates a new method
		/// </summary>
		/// <param name="pThis"></param>
		/// <returns></returns>
		[DllImport("MLDao.dll",  EntryPoint = "?New@CMethodManager@@UAE_NXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern bool CreateNew(IntPtr pThis);

		/// <summary>
		/// Add the record to the method, does not resave file
		/// </summary>
		/// <param name="pThis"></param>
		/// <param name="pRecord"></param>
		[DllImport("MLDao.dll", EntryPoint = "?AddEntry@CRecordManager@@UAEXPAVCRecord@@@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void AddEntry(IntPtr pThis, IntPtr pRecord);

		/// <summary>
		/// Writes to the qld file
		/// </summary>
		/// <param name="pThis"></param>
		/// <returns></returns>
		[DllImport("MLDao.dll",  EntryPoint = "?WriteFile@CMethodManager@@UAE_NXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern bool WriteFile(IntPtr pThis);

		/// <summary>
		/// Writes file and closes it
		/// </summary>
		/// <param name="pThis"></param>
		/// <returns></returns>
		[DllImport("MLDao.dll", EntryPoint = "?CloseFile@CMethodManager@@UAE_NXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern bool CloseFile(IntPtr pThis);
		#endregion
		/// <summary>
		/// Explicit call to load method
		/// </summary>
		/// <param name="pThis"></param>
		/// <param name="strFilename"></param>
		/// <returns></returns>
		public static bool LoadMethodFile(IntPtr pThis, string strFilename)
		{
			// Read-only open of an existing method; no create bit, so a missing file is not made
			// here.
			int flags =(int)OpenFlags.modeRead;
			// Resolves to the three-argument extern overload, not back to this method, because the
			// int argument picks that signature.
			return LoadMethodFile(pThis, strFilename, flags);
		}

		/// <summary>
		/// Explicit call to load method
		/// </summary>
		/// <param name="pThis"></param>
		/// <param name="strFilename"></param>
		/// <returns></returns>
		public static bool OpenFile(IntPtr pThis, string strFilename)
		{
			//read/write | create new file if it doesn't already exist
			int flags = (int)OpenFlags.modeReadWrite | (int)OpenFlags.modeCreate;

			// Used on the save path, so the target file is created when absent and opened writable
			// when present.
			return OpenFile(pThis, strFilename, flags);
		}

	}
}
