// Stand-in for the host's security service (MassLynxSecurity.SecureApp), a sign-in service that
// can't be had here: it grants every save request and calls the save handler once.
using System;

namespace MassLynxSecurity
{
	public static class SecureApp
	{
		public delegate bool SecuritySaveCallback(string strFile, IntPtr ptr, IntPtr sigStruct);

		/// <summary>
		/// Grants the request: calls the handler with the full file name and the two pointers, and
		/// returns true whatever the handler returns (the request was accepted).
		/// </summary>
		public static bool RequestSave(int nAppID, int nTitleID, int nPromptID, string strFile, string strFriendlyName,
			SecuritySaveCallback saveHandler, IntPtr fileObject, IntPtr signature)
		{
			saveHandler(strFile, fileObject, signature);
			return true;
		}
	}
}
