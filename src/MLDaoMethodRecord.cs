/*
 * Wraps a native method record from MLDao.dll behind static members that take the record pointer
 * as their first argument, for reading and setting a compound's name, traces, ratios, retention
 * times, mass windows and locate settings. Text getters are declared privately as returning raw
 * pointers, and public wrappers turn those into managed strings with Marshal.PtrToStringAnsi. The
 * trace-use flags take a 0-based target index that is looked up in TRACE_MAP, so callers never
 * handle the bit values. The pointer comes from elsewhere, for example from CreateRecord or from
 * MLDaoMethodManager.GetMethodRecord, and every call here relies on it staying valid.
 */
using System;
using System.Runtime.InteropServices;

namespace QuantifyClassLibrary
{
	/// <summary>
	/// Wrapper class for the unmanged CMethodRecord object
	/// </summary>
	internal class MLDaoMethodRecord
	{
		/// <summary>
		/// The bitmap representation of the traces in the methods used flags
		/// </summary>
		private enum TRACE_IONS
		{
			/// <summary>
			/// Each member is a single bit: the primary trace is bit 0 and target n is bit n, so
			/// TARGET4 is 1 shifted left by 4, which is 16.
			/// </summary>
			METHOD_USE_PRIMARY = 1,
			METHOD_USE_TARGET1 = 1 << 1, //2
			METHOD_USE_TARGET2 = 1 << 2, //4
			METHOD_USE_TARGET3 = 1 << 3, //8
			METHOD_USE_TARGET4 = 1 << 4	//16
		}

		/// <summary>
		/// The way the compound quantification method is located, by name, RT etc
		/// </summary>
		public enum LocateType
		{
			/// <summary>
			/// GetLocateBy and SetLocateBy below work in plain int, not this enum, so any
			/// conversion to or from these values is left to the caller.
			/// </summary>
			METH_RECORD_NUMBER =0,	
			METH_RT = 1,	
			METH_RRT =2,	
			METH_RESPONSE =3,	
			METH_COMBINATION =4,	
			METH_NAME =5	
		};

		/// <summary>
		/// Index 0 holds the primary-trace bit and index k holds the bit for target k, so the
		/// 0-based target index n maps to element n + 1. The array is static and its elements are
		/// passed by ref, so the native call receives a pointer to the shared element rather than a
		/// fresh local.
		/// </summary>
		private static int[] TRACE_MAP = new int[] 
		{
			(int)TRACE_IONS.METHOD_USE_PRIMARY,
			(int)TRACE_IONS.METHOD_USE_TARGET1,
			(int)TRACE_IONS.METHOD_USE_TARGET2,
			(int)TRACE_IONS.METHOD_USE_TARGET3,
			(int)TRACE_IONS.METHOD_USE_TARGET4
		};

		#region "Methods (30) "
		/// <summary>
		/// creates a new method record from the template record
		/// </summary>
		/// <param name="pTemplateRec"></param>
		/// <returns></returns>
		[DllImport("MLDao.dll", EntryPoint = "?CreateRecord@CMethodRecord@@SAPAV1@PAV1@@Z",
			CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr CreateRecord(IntPtr pTemplateRec);

		/// <summary>
		/// Like CreateRecord, this is a static native function called with Cdecl and no instance
		/// pointer, whereas the instance members below use ThisCall, with ptr passed as the record
		/// object.
		/// </summary>
		[DllImport("MLDao.dll", EntryPoint = "?ReleaseRecord@CMethodRecord@@SAXPAV1@@Z",
			CallingConvention = CallingConvention.Cdecl)]
		public static extern void ReleaseRecord(IntPtr pRec);

		/// <summary>
		/// Kept private because it returns a pointer to native characters; GetName is the public
		/// form.
		/// </summary>
		[DllImport("MLDao.dll", EntryPoint = "?GetNameLPCTSTR@CMethodRecord@@QBEPBDXZ",
			CallingConvention = CallingConvention.ThisCall)]
		private static extern IntPtr GetNameSzString(IntPtr ptr);

		/// <summary>
		/// PtrToStringAnsi copies the characters up to the first null into a new managed string and
		/// returns null when the native call returns IntPtr.Zero.
		/// </summary>
		public static string GetName(IntPtr ptr)
		{
			IntPtr pChrCmpdName = GetNameSzString(ptr);
			string cmpdName = Marshal.PtrToStringAnsi(pChrCmpdName);
			return cmpdName;
		}

		[DllImport("MLDao.dll", EntryPoint = "?GetCasLPCTSTR@CMethodRecord@@QBEPBDXZ",
			CallingConvention = CallingConvention.ThisCall)]
		private static extern IntPtr GetCasSzString(IntPtr ptr);

		/// <summary>
		/// Same pointer-to-string conversion as GetName, applied to the CAS text.
		/// </summary>
		public static string GetCas(IntPtr ptr)
		{
			IntPtr pChrCmpdName = GetCasSzString(ptr);
			string cmpdName = Marshal.PtrToStringAnsi(pChrCmpdName);
			return cmpdName;
		}

		[DllImport("MLDao.dll", EntryPoint = "?GetCompoundTypeLPCTSTR@CMethodRecord@@QBEPBDXZ",
			CallingConvention = CallingConvention.ThisCall)]
		private static extern IntPtr GetCompoundTypeSzString(IntPtr ptr);

		public static string GetCompoundType(IntPtr ptr)
		{
			IntPtr pChrCmpdName = GetCompoundTypeSzString(ptr);
			string cmpdName = Marshal.PtrToStringAnsi(pChrCmpdName);
			return cmpdName;
		}
		[DllImport("MLDao.dll",EntryPoint = "?GetPredRT@CMethodRecord@@QBEMXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern float GetRetentionTime(IntPtr ptr);
		[DllImport("MLDao.dll",EntryPoint = "?GetPredRRT@CMethodRecord@@QBEMXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern float GetRelativeRetentionTime(IntPtr ptr);
		/// <summary>
		/// The index goes by ref because the native signature takes it by reference; callers pass a
		/// local variable.
		/// </summary>
		[DllImport("MLDao.dll", EntryPoint = "?GetIStd@CMethodRecord@@QBEHABH@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern int GetInternalStandard(IntPtr ptr, ref int nIS);
		[DllImport("MLDao.dll", EntryPoint = "?GetRRTRef@CMethodRecord@@QBEHXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern int GetRelativeRetentionTimeRef(IntPtr ptr);


		[DllImport("MLDao.dll",EntryPoint = "?GetQuanTraceLPCTSTR@CMethodRecord@@QBEPBDXZ",
			CallingConvention = CallingConvention.ThisCall)]
		private static extern IntPtr GetQuanTraceSzString(IntPtr ptr);

		[DllImport("MLDao.dll", EntryPoint = "?GetTargetTraceLPCTSTR@CMethodRecord@@QBEPBDABH@Z",
			CallingConvention = CallingConvention.ThisCall)]
		private static extern IntPtr GetTargetTraceSzString(IntPtr ptr,ref int nTrace);
		
		[DllImport("MLDao.dll", EntryPoint = "?GetQuanTraceRatio@CMethodRecord@@QBENXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern double GetQuanTraceRatio(IntPtr ptr);
		[DllImport("MLDao.dll", EntryPoint = "?GetTargetRatio@CMethodRecord@@QBENABH@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern double GetTargetRatio(IntPtr ptr, ref int nTarget);
		/// <summary>
		/// The bool return uses default interop marshaling, a 4-byte Win32 BOOL, so any nonzero
		/// native value reads as true.
		/// </summary>
		[DllImport("MLDao.dll", EntryPoint = "?GetUseTrace@CMethodRecord@@QBEHABH@Z",
			CallingConvention = CallingConvention.ThisCall)]
		private static extern bool GetUseTraceMap(IntPtr ptr, ref int nTrace);
		[DllImport("MLDao.dll", EntryPoint = "?GetRRef@CMethodRecord@@QBEHXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern int GetRRef(IntPtr ptr);

		[DllImport("MLDao.dll", EntryPoint = "?GetCalCompoundLPCTSTR@CMethodRecord@@QBEPBDXZ",
			CallingConvention = CallingConvention.ThisCall)]
		private static extern IntPtr GetCalCompoundSzString(IntPtr ptr);
		[DllImport("MLDao.dll", EntryPoint = "?GetMassIntData@CMethodRecord@@QBEPBDXZ",
			CallingConvention = CallingConvention.ThisCall)]
		private static extern IntPtr GetMassIntDataSzString(IntPtr ptr);

		/// <summary>
		/// GetChroMassWindowAbs, which returns a bool, and GetChroMassWindowABS, which returns a
		/// float, differ only in the case of the last letters; the first reads a flag and the
		/// second a window width, so check which one is meant when editing calls.
		/// </summary>
		[DllImport("MLDao.dll", EntryPoint = "?GetChroMassWindowAbs@CMethodRecord@@QBEHXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern bool GetChroMassWindowAbs(IntPtr ptr);
		[DllImport("MLDao.dll", EntryPoint = "?GetChroMassWindowPPM@CMethodRecord@@QBEMXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern float GetChroMassWindowPPM(IntPtr ptr);
		[DllImport("MLDao.dll", EntryPoint = "?GetChroMassWindowABS@CMethodRecord@@QBEMXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern float GetChroMassWindowABS(IntPtr ptr);
		[DllImport("MLDao.dll", EntryPoint = "?GetLocateBy@CMethodRecord@@QBEHXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern int GetLocateBy(IntPtr ptr);
		[DllImport("MLDao.dll", EntryPoint = "?GetRawAcquisitionFunction@CMethodRecord@@QBEHXZ",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern int GetRawAcquisitionFunction(IntPtr ptr);


		/// <summary>
		/// With no CharSet given, string arguments are marshaled as ANSI, matching the
		/// PtrToStringAnsi decoding used by the getters.
		/// </summary>
		[DllImport("MLDao.dll",EntryPoint = "?SetName@CMethodRecord@@QAEXPBD@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetName(IntPtr ptr, string strName);
		[DllImport("MLDao.dll", EntryPoint = "?SetCas@CMethodRecord@@QAEXPBD@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetCas(IntPtr ptr, string strCas);
		[DllImport("MLDao.dll", EntryPoint = "?SetCompoundType@CMethodRecord@@QAEXPBD@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetCompoundType(IntPtr ptr, string strCompoundType);
		[DllImport("MLDao.dll", EntryPoint = "?SetQuanTrace@CMethodRecord@@QAEXPBD@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetQuanTrace(IntPtr ptr, string strTrace);
		[DllImport("MLDao.dll", EntryPoint = "?SetQuanTraceRatio@CMethodRecord@@QAEXN@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetQuanTraceRatio(IntPtr ptr, double dRatio);
		/// <summary>
		/// The target index goes by ref and the trace text as an ANSI string; no range check is
		/// done here, unlike the use-trace helpers.
		/// </summary>
		[DllImport("MLDao.dll", EntryPoint = "?SetTargetTrace@CMethodRecord@@QAEXABHPBD@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetTargetTrace(IntPtr ptr, ref int nIndex, string strTrace);
		[DllImport("MLDao.dll", EntryPoint = "?SetTargetRatio@CMethodRecord@@QAEXABHABN@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetTargetRatio(IntPtr ptr, ref int nIndex, ref double dRatio);
		[DllImport("MLDao.dll", EntryPoint = "?SetIStd@CMethodRecord@@QAEXABH0@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetInternalStandard(IntPtr ptr, ref int nIndex,ref int nIStd);
		[DllImport("MLDao.dll", EntryPoint = "?SetPredRT@CMethodRecord@@QAEXABM@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetRetentionTime(IntPtr ptr, ref float fRT);
		[DllImport("MLDao.dll", EntryPoint = "?SetPredRRT@CMethodRecord@@QAEXABM@Z",CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetRelativeRetentionTime(IntPtr ptr, ref float fRRT);
		[DllImport("MLDao.dll", EntryPoint = "?SetRRTRef@CMethodRecord@@QAEXABH@Z",CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetRelativeRetentionTimeRef(IntPtr ptr, ref int nRRTRef);
		/// <summary>
		/// Private because callers pass a 0-based target index to SetUseTargetTrace or
		/// SetUseQuanTrace, which look up the bit in TRACE_MAP.
		/// </summary>
		[DllImport("MLDao.dll", EntryPoint = "?SetUseTrace@CMethodRecord@@QAEXABH0@Z",
			CallingConvention = CallingConvention.ThisCall)]
		private static extern void SetUseTraceMap(IntPtr ptr, ref int nTrace, ref bool bUse);
		[DllImport("MLDao.dll",EntryPoint = "?SetRRef@CMethodRecord@@QAEXABH@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetRRef(IntPtr ptr, ref int nRef);
		[DllImport("MLDao.dll", EntryPoint = "?SetCalCompound@CMethodRecord@@QAEXPBD@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetCalCompound(IntPtr ptr, string strName);
		[DllImport("MLDao.dll", EntryPoint = "?SetMassIntData@CMethodRecord@@QAEXPBD@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetMassIntData(IntPtr ptr, string strMassIntData);
		/// <summary>
		/// The bool goes by ref and is marshaled as a 4-byte BOOL, the same width
		/// GetChroMassWindowAbs returns.
		/// </summary>
		[DllImport("MLDao.dll", EntryPoint = "?SetChroMassWindowAbs@CMethodRecord@@QAEXABH@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetChroMassWindowAbs(IntPtr ptr, ref bool bUseAbs);
		[DllImport("MLDao.dll", EntryPoint = "?SetChroMassWindowPPM@CMethodRecord@@QAEXABM@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetChroMassWindowPPM(IntPtr ptr, ref float fMassWindow);
		[DllImport("MLDao.dll", EntryPoint = "?SetChroMassWindowABS@CMethodRecord@@QAEXABM@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetChroMassWindowABS(IntPtr ptr, ref float fMassWindow);
		[DllImport("MLDao.dll", EntryPoint = "?SetLocateBy@CMethodRecord@@QAEXABH@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetLocateBy(IntPtr ptr, ref int nLocateBy);
		[DllImport("MLDao.dll", EntryPoint = "?SetRawAcquisitionFunction@CMethodRecord@@QAEXABH@Z",
			CallingConvention = CallingConvention.ThisCall)]
		public static extern void SetRawAcquisitionFunction(IntPtr ptr, ref int nFunction);

		public static string GetQuanTrace(IntPtr ptr)
		{
			IntPtr pChrCmpdName = GetQuanTraceSzString(ptr);
			string cmpdName = Marshal.PtrToStringAnsi(pChrCmpdName);
			return cmpdName;
		}
		/// <summary>
		/// nTrace arrives by value and is passed by ref to the native call, so any change made
		/// there stays in this local and never reaches the caller.
		/// </summary>
		public static string GetTargetTrace(IntPtr ptr, int nTrace)
		{
			IntPtr pChrCmpdName = GetTargetTraceSzString(ptr,ref nTrace);
			string targetTrace = Marshal.PtrToStringAnsi(pChrCmpdName);
			return targetTrace;
		}

		public static bool GetUseQuanTrace(IntPtr ptr)
		{
			// TRACE_MAP[0] is the primary-trace bit, value 1.
			return GetUseTraceMap(ptr, ref TRACE_MAP[0]);
		}
		public static bool GetUseTargetTrace(IntPtr ptr, int nTrace)
		{
			// Stays false when the index is out of range, so no native call is made and the trace
			// reads as unused.
			bool bUseTrace = false;
			// Only the upper bound is checked. With five map entries, nTrace 0 to 3 pass; for
			// example, 2 reads element 3, bit value 8. nTrace 4 gives 5, which is not below 5, so
			// false is returned. An nTrace of -1 reads element 0, the primary-trace bit, and
			// anything below -1 throws IndexOutOfRangeException.
			if ((nTrace + 1) < TRACE_MAP.Length)
			{
				bUseTrace = GetUseTraceMap(ptr, ref TRACE_MAP[nTrace + 1]);
			}
			return bUseTrace;
		}
		public static string GetCalCompound(IntPtr ptr)
		{
			IntPtr pChrCmpdName = GetCalCompoundSzString(ptr);
			string calCompound = Marshal.PtrToStringAnsi(pChrCmpdName);
			return calCompound;
		}
		public static string GetMassIntData(IntPtr ptr)
		{
			IntPtr pProc = GetMassIntDataSzString(ptr);
			string massIntProc = Marshal.PtrToStringAnsi(pProc);
			return massIntProc;
		}


		public static void SetUseTargetTrace(IntPtr ptr, int nTrace, bool bUse)
		{
			// Same bounds rule as GetUseTargetTrace: an index at or past the last target returns
			// without writing anything and gives no sign that nothing was set.
			if ((nTrace + 1)<TRACE_MAP.Length)
			{
				SetUseTraceMap(ptr, ref TRACE_MAP[nTrace + 1], ref bUse);
			}
		}
		public static void SetUseQuanTrace(IntPtr ptr,bool bUse)
		{
			// bUse is a by-value parameter, so passing it by ref hands the native side a pointer
			// to this local copy.
			SetUseTraceMap(ptr, ref TRACE_MAP[0], ref bUse);
		}

		#endregion

	}
}
