/*
 * Loads a channel-mapping XML file and builds a table from channel number to function-block
 * mappings. ProcessXML must run first, because both MakeXPathQuery overloads select through the
 * navigator it stores. ReadChannelMappings chains XPath queries: it lists the channel IDs for an
 * IED and version, then pairs each FB CHECKPARAM with its FB, or, if a channel has none, takes
 * every FB with an empty parameter.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections;

namespace ObjectTypeWizard
{
	public class ChannelXMLParser
	{
		XmlDocument				m_XMLDoc;
		XPathNavigator			m_XMLNavigator;

		public ChannelXMLParser()
		{
		}
		public void ProcessXML( string xmlPath )
		{
			m_XMLDoc = new XmlDocument();
			// A null resolver keeps Load from fetching external DTDs or entities that the file
			// refers to.
			m_XMLDoc.XmlResolver = null;
			m_XMLNavigator =  m_XMLDoc.CreateNavigator();
			m_XMLDoc.Load(xmlPath);
		}

		public void MakeXPathQuery( string sXPath, out string[] asStrings )
		{		
			XPathNodeIterator xpni = m_XMLNavigator.Select( sXPath );
			if( xpni.Count != 0 )
			{
				asStrings = new string[ xpni.Count];
				while( xpni.MoveNext() )
				{
					// CurrentPosition is 1-based, so node n fills slot n-1, and each slot gets
					// that node's string value.
					asStrings[ xpni.CurrentPosition - 1 ] = xpni.Current.Value;
				}
			}
			else
			{
				asStrings =  new string[0]; 
			}
		}

		/// <summary>
		/// Returns only the first match's value, or an empty string when nothing matches.
		/// </summary>
		public void MakeXPathQuery( string sXPath, out string sString )
		{
			XPathNodeIterator xpni = m_XMLNavigator.Select( sXPath );
			if( xpni.Count != 0 )
			{
				sString =  "";
				if( xpni.MoveNext() )
				{
					sString =  xpni.Current.Value;
				}
			}
			else
			{
				sString =  "";
			}
		}

		public void ReadChannelMappings( string sIED, string sVersion, ref Hashtable ht )
		{
			string sSelXPath = "//ChannelMappings//IED[@ID='" + sIED + "']//Version[@ID='" +  sVersion + "']//Channels/Channel/@ID";
			string[] numbers;
			string[] names;
			MakeXPathQuery( sSelXPath, out numbers);

			string cpSel = "";
			int j= 0;
			int i = 0;
			for(j=0; j<numbers.Length; j++ )
			{
				cpSel = "//ChannelMappings/IED[@ID='" + sIED + "']//Version[@ID='" +  sVersion + "']//Channels/Channel[@ID='"+ numbers[j] + "']//FB/@CHECKPARAM";
				MakeXPathQuery( cpSel, out names );
				if( names.Length > 0 )
				{
					FunctionBlockParameterMappingStructure[] fnBlockMaps = new FunctionBlockParameterMappingStructure[ names.Length ];
					for( i = 0; i < names.Length;i++ )
					{
						// The 1-based index (i + 1) picks the i-th FB that carries CHECKPARAM,
						// which lines up with names[i]. For example, two such FBs give entries [0]
						// and [1].
						cpSel = "(//ChannelMappings/IED[@ID='" + sIED + "']//Version[@ID='" +  sVersion + "']//Channels/Channel[@ID='"+ numbers[j] + "']//FB[@CHECKPARAM])[" + (i + 1) + "]";
						string[] fnBlocksForCP;
						MakeXPathQuery( cpSel, out fnBlocksForCP );
						FunctionBlockParameterMappingStructure fbps = new FunctionBlockParameterMappingStructure();
						fbps.FunctionBlockName = fnBlocksForCP[0];
						fbps.IdentificationParameter = names[ i ];
						fnBlockMaps[ i ] = fbps;
					}
					// Hashtable.Add throws on a channel ID that was already added, and
					// Convert.ToUInt16 throws on IDs that are not numbers from 0 to 65535.
					ht.Add( Convert.ToUInt16( numbers[j] ), fnBlockMaps );
				}
				else
				{
					cpSel = "//ChannelMappings/IED[@ID='" + sIED + "']//Version[@ID='" +  sVersion + "']//Channels/Channel[@ID='"+ numbers[j] + "']//FB";
					string[] fbs;
					MakeXPathQuery( cpSel, out fbs );
					FunctionBlockParameterMappingStructure[] fnBlockMaps = new FunctionBlockParameterMappingStructure[ fbs.Length ];
					for( i = 0; i < fbs.Length;i++ )
					{						
						FunctionBlockParameterMappingStructure fbps = new FunctionBlockParameterMappingStructure();
						fbps.FunctionBlockName = fbs[i];
						fbps.IdentificationParameter = "";
						fnBlockMaps[ i ] = fbps;
					}
					// Channels with no FB elements are left out of the table.
					if( fbs.Length > 0 )
						ht.Add( Convert.ToUInt16( numbers[j] ), fnBlockMaps );
				}	
			}
		}
	}
}
