using System;
using System.IO;
using MassLynxSecurity;

namespace QuantifyClassLibrary
{
	/// <summary>
	/// Owns one native CMethodManager instance from construction until Dispose; do not use the
	/// object after Dispose, since the handle is then zero.
	/// </summary>
	public class CQuanFileHandler:IDisposable
	{
		#region "Constructors (1) "
		/// <summary>
		/// QuanFileHandler constructor 
		/// </summary>
		public CQuanFileHandler()
		{
			instanceHandle = MLDaoMethodManager.CreateInstance();
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public virtual void Dispose()
		{
			// Closes first, since CloseFile needs the instance that is released on the next line.
			if (bFileLoaded)
			{
				this.CloseFile();
			}
			MLDaoMethodManager.ReleaseInstance(instanceHandle);
			// Zeroed so the released native pointer cannot be used again through this object.
			instanceHandle = IntPtr.Zero;
		}
		#endregion

		#region "Fields (2) "

		/// <summary>
		/// Stores a value that indicates if the method file is loaded or not, used to 
		/// check the status before calling various methods
		/// </summary>
		protected bool bFileLoaded;
		/// <summary>
		/// Stores the last error string from a method call
		/// </summary>
		protected string m_strLastError = "OK";

		/// <summary>
		/// Set in the constructor from CreateInstance and passed as the native this pointer on
		/// every call.
		/// </summary>
		protected IntPtr instanceHandle = IntPtr.Zero;
		#endregion "Fields "

		#region "Properties (1) "
		/// <summary>
		/// (Read Only) The last error from a call to the unmanaged dll
		/// </summary>
		public string LastError
		{
			get
			{
				return m_strLastError;
			}
		}
		#endregion "Properties "

		#region "Methods (8) "

		/// <summary>
		/// Open a Method file
		/// </summary>
		/// <param name="methodFile">Supply the full qualified path to the file</param>
		/// <returns></returns>
		protected bool OpenMethod(string methodFile)
		{
			// Unload an already loaded file
			if (bFileLoaded)
			{
				// The old method is closed before loading so the single native instance never
				// holds two files.
				CloseFile();
			}

			// Load new file
			bFileLoaded = MLDaoMethodManager.LoadMethodFile(instanceHandle, methodFile);
			// The flag mirrors the load result, so a failed load leaves the handler marked as not
			// loaded.
			return bFileLoaded;
		}

		/// <summary>
		/// Creates a new Method file
		/// </summary>
		/// <returns></returns>
		protected bool NewMethod()
		{
			// Unload an already loaded file
			if (bFileLoaded)
			{
				CloseFile();
			}
			// The new method is not marked as loaded, so Dispose will not close it.
			return MLDaoMethodManager.CreateNew(instanceHandle);
		}

		/// <summary>
		/// Closes the current method file
		/// </summary>
		/// <returns></returns>
		public bool CloseFile()
		{
			// The flag is cleared even when the native close fails, so a later Dispose does not
			// try to close again.
			bool bClosed = MLDaoMethodManager.CloseFile(instanceHandle);
			bFileLoaded = false;
			return bClosed;
		}


		/// <summary>
		/// Securely saves the method
		/// </summary>
		/// <returns></returns>
		public bool SaveMethod(string strMethodFile)
		{
			// Only the file name part is passed as the display name; the full path goes
			// separately.
			string strFriendlyName = System.IO.Path.GetFileName(strMethodFile);
			// Create and prepare for the call back.
			SecureApp.SecuritySaveCallback saveHandler = new SecureApp.SecuritySaveCallback(this.SaveHandler);
			// Request permission and log on if necessary and then it will call
			// back to the SaveHandler method.
			if (false == SecureApp.RequestSave(15202,
				3009,
				3008,
				strMethodFile /* full filename (including path) */,
				strFriendlyName /* short file name name only*/,
				saveHandler /* address of idle/save handler */,
				IntPtr.Zero /*IntPtr.Zero for new files, IntPtr of CMDSPFileObject for existing filed*/,
				IntPtr.Zero /* CSignature struct*/))
			{
				// True only means the save request was accepted; write failures in SaveHandler
				// show up in LastError.
				return false;
			}

			// Successfully requested save.
			return true;
		}

		/// <summary>
		/// Call back from the SecureApp object- calls the ML writing methods
		/// </summary>
		/// <param name="strFile"></param>
		/// <param name="ptr"></param>
		/// <param name="sigStruct"></param>
		/// <returns></returns>
		private bool SaveHandler(string strFile, IntPtr ptr, IntPtr sigStruct)
		{
			// Steps run in order open, write, close, and stop at the first failure, which sets
			// LastError to that step.
			bool bSuccess = false;

			if (MLDaoMethodManager.OpenFile(instanceHandle, strFile))
			{
				if (MLDaoMethodManager.WriteFile(instanceHandle))
				{
					// CloseFile writes and closes, so a failure here can still mean the file is
					// incomplete.
					if (this.CloseFile())
					{
						bSuccess = true;
					}
					else
					{
						m_strLastError = "Failed to close file";
					}
				}
				else
				{
					m_strLastError = "Failed to write to file";
					this.CloseFile();
				}
			}
			else
			{
				m_strLastError = "Failed to open file";
			}
			return bSuccess;
		}
		#endregion "Methods "
	}

}
