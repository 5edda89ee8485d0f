using System;
using System.Collections.Generic;
using System.Xml;
using QuanInterfaceLib;
using TargetLynx;

namespace QuantifyClassLibrary
{
	/// <summary>
	/// Reads found retention times for compounds from quantitation methods through XML export.
	/// </summary>
	public class QuanInterface
	{
		#region "Properties (1) "

		/// <summary>
		/// Take a path to a qld file, return all retention times in the file
		/// </summary>
		/// <param name="qldFile">Path to the qld file to read retention times from</param>
		/// <returns>A dictionary of name/retention time pairs. The name is the compound name
		/// stored in the quantitation method.</returns>
		public static Dictionary<string, float> GetRTsFromQLD(string qldFile)
		{
			// The native export fills xml by reference; if it leaves xml empty, LoadXml fails and
			// an empty dictionary is returned.
			IBaseAuto targetApp = new TargetAuto();
			String xml = "";
			targetApp.ExportXML(qldFile, ref xml);
			
			return GetRTsFromXML(xml);

		}

		/// <summary>
		/// Take the XML exported from a qld file, return all retention times in it
		/// STRONGLY consider using "GetRTsFromQLD(string qldFile)"
		/// </summary>
		/// <param name="xml">XML exported from the qld file to read retention times from</param>
		/// <returns>A dictionary of name/retention time pairs. The name is the compound name
		/// stored in the quantitation method.</returns>
		public static Dictionary<string, float> GetRTsFromXML(string xml)
		{
			Dictionary<string, float> rtList = new Dictionary<string, float>();

			XmlDocument xmlQLD = new XmlDocument();
			// No resolver, so external DTDs and entities in the exported XML are not fetched.
			xmlQLD.XmlResolver = null;

			// Load XML
			try
			{
				xmlQLD.LoadXml(xml);
			}
			catch (XmlException)
			{
				// Badly formed XML gives an empty result instead of an exception, so empty means
				// either no compounds or bad input.
				return rtList;
			}

			XmlNodeList compoundNodes = xmlQLD.GetElementsByTagName("COMPOUND");
			foreach (XmlNode compoundNode in compoundNodes)
			{
				// The reader starts before the node; one Read moves it onto the COMPOUND element
				// so GetAttribute works.
				XmlNodeReader compoundNodeReader = new XmlNodeReader(compoundNode);

				//Advance to element
				compoundNodeReader.Read();

				string compoundName = compoundNodeReader.GetAttribute("name");
				if (compoundName == null) { continue; }
				if (compoundName.Length <= 0) { continue; }

				// Names are trimmed and lowercased, so " Caffeine " and "caffeine" become one key
				// and the first one seen wins.
				compoundName = compoundName.Trim().ToLower();
			
				// Only the first PEAK child element is read; any later peaks are ignored.
				XmlElement peak = compoundNode["PEAK"];
				if (peak == null) { continue; }

				try
				{
					string foundRTString = peak.GetAttribute("foundrt");
					if (foundRTString == null) { continue; }
					if (foundRTString.Length <= 0) { continue; }

					// Get rt
					float foundRT = Single.NaN;
					// The file writes times with a dot, so they are parsed with the invariant culture.
					if (!Single.TryParse(foundRTString, System.Globalization.NumberStyles.Float,
						System.Globalization.CultureInfo.InvariantCulture, out foundRT)) { continue; }

					// Don't want duplicates
					if (rtList.ContainsKey(compoundName)) { continue; }

					// Don't want blank retention times
					if (Single.IsNaN(foundRT)) { continue; }
					// Zero and negative times count as not found; 0.0 is not stored.
					if (foundRT <= 0.0) { continue; }

					// Add Compound and RT to the list
					rtList.Add(compoundName.Trim().ToLower(), foundRT);
				}
				catch (ArgumentException)
				{
				}
			}	

			return rtList;
		}
		#endregion
	}
}
