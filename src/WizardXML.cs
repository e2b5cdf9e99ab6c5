using System;
using System.Xml;
using System.Xml.XPath;

namespace ObjectTypeWizard {
	/// <summary>
	/// Description of the WizardXML.
	/// </summary>
	public class WizardXML
	{
		private XmlDocument	m_XMLDoc;
		private XPathNavigator m_XMLNavigator;

		public WizardXML()
		{
		}
		
		/// <summary>
		/// The navigator sits on the document node itself, so queries see content loaded after it
		/// is created. With no resolver, external resources named in the file are not fetched.
		/// </summary>
		public void ProcessXML( string xmlPath)
		{
			m_XMLDoc = new XmlDocument();
			m_XMLDoc.XmlResolver = null;
			m_XMLNavigator = m_XMLDoc.CreateNavigator();
		
			m_XMLDoc.Load( xmlPath );
		}

		/// <summary>
		/// This function reads Value elements from the XML
		/// </summary>
		/// <param name="sIED">IED name</param>
		/// <param name="sColumnID">Data type</param>
		/// <param name="asValues">values as string array</param>
		public void ReadValues( string sIED, string sColumnID, out string[] asValues)
		{
			string sFunction;
			// With sIED "X" and sColumnID "Col", this gives //IED[@ID='X']//Col/Value.
			sFunction = "//IED[@ID='" + sIED + "']//" +  sColumnID + "/Value";
			MakeXPathQuery(sFunction, out asValues);
		}

		/// <summary>
		/// This function reads the fields of IED data type and make the correspoinding Value elements
		/// </summary>
		/// <param name="sIED">Name of the IED</param>
		/// <param name="sColumnID">Data type of the element</param>
		/// <param name="sFieldID">Field name</param>
		/// <param name="asValues">Deserialized user inputs</param>
		public void ReadField( string sIED, string sColumnID,string sFieldID ,out string[] asValues)
		{
			string sFunction;
			sFunction = "//IED[@ID='" + sIED + "']//" + sColumnID + "/" + sFieldID ;
			MakeXPathQuery(sFunction, out asValues);
		}

		/// <summary>
		/// Returns the values of the matched nodes in document order, or an empty array, never
		/// null, when nothing matches. CurrentPosition is 1-based, hence the -1.
		/// </summary>
		public void MakeXPathQuery( string sXPath,out string[] asStrings)
		{
			XPathNodeIterator iterator;
			iterator = m_XMLNavigator.Select(sXPath);

			if (iterator.Count != 0)
			{
				asStrings = new String[iterator.Count];

				while (iterator.MoveNext())
				{
					asStrings[iterator.CurrentPosition-1] = iterator.Current.Value;
				}
			}
			else
			{
				asStrings = new String[0];
			}
		}

		/// <summary>
		/// Returns only the first match's value, or "" when nothing matches.
		/// </summary>
		public void MakeXPathQuery( string sXPath,out string sString)
		{
			XPathNodeIterator iterator;
			iterator = m_XMLNavigator.Select(sXPath);

			if (iterator.Count != 0)
			{
				sString = "";
				if (iterator.MoveNext())
				{
					sString = iterator.Current.Value;
				}
			}
			else
			{
				sString = "";
			}
		}

		
		/// <summary>
		/// This is a two-step lookup. It first reads the IDs under
		/// &lt;sColumnID&gt;/&lt;sColumnID&gt;ID, then finds the matching element under
		/// Descriptions. The result keeps the order and count of the IDs, and an ID with no
		/// description gives "".
		/// </summary>
		public void ReadDescriptions( string sIED, string sColumnID,out string[] asDescriptions)
		{
			string sFunction;
			sFunction = "//IED[@ID='" + sIED + "']//" +  sColumnID + "/" + sColumnID + "ID";
			string[] ids;
			MakeXPathQuery(sFunction, out ids);
			asDescriptions = new string[ids.Length];
			for (int ctr = 0; ctr < ids.Length; ctr++) 
			{
				sFunction = "//Descriptions//" + sColumnID +  "[@ID='" + ids[ctr] + "']";
				MakeXPathQuery(sFunction, out asDescriptions[ctr]);
			}
		}

		public void ReadDescriptionsForField( string sIED, string sColumnID, string sField, out string[] asDescriptions)
		{
			string sFunction;
			sFunction = "//IED[@ID='" + sIED + "']//" +  sColumnID + "/" + sField;
			string[] ids;
			MakeXPathQuery(sFunction, out ids);
            asDescriptions = new string[ids.Length];
			for (int ctr = 0; ctr < ids.Length; ctr++) 
			{
                // Only the suffix "ID" is removed: "SensorID" gives "Sensor", and "GRIDID" gives "GRID".
                sFunction = "//Descriptions//" + (sField.EndsWith("ID") ? sField.Substring(0, sField.Length - 2) : sField) + "[@ID='" + ids[ctr] + "']";
				MakeXPathQuery(sFunction, out asDescriptions[ctr]);
			}
		}

		public void ReadParameter( string sIED,out string[] parameters)
		{
			string sFunction;
			// A single slash selects only the direct children of Parameters.
			sFunction = "//IED[@ID='" + sIED + "']/Parameters/*";
			MakeXPathQuery(sFunction, out parameters);
		}
	}
}
