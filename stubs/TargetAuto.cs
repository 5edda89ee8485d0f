// Stand-in for the host application's automation object (QuanInterfaceLib.IBaseAuto, made as
// TargetLynx.TargetAuto), which can't be had here. A results file is its XML export as text.
using System.IO;

namespace QuanInterfaceLib
{
	public interface IBaseAuto
	{
		void ExportXML(string strFile, ref string strXml);
	}
}

namespace TargetLynx
{
	public class TargetAuto : QuanInterfaceLib.IBaseAuto
	{
		/// <summary>
		/// Fills xml with the results file's text; a file that can't be read leaves xml as it was.
		/// </summary>
		public void ExportXML(string strFile, ref string strXml)
		{
			try
			{
				strXml = File.ReadAllText(strFile);
			}
			catch (IOException)
			{
			}
			catch (System.UnauthorizedAccessException)
			{
			}
		}
	}
}
