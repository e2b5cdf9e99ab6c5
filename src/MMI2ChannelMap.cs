using System;
using System.Collections;

namespace ObjectTypeWizard
{
	/// <summary>
	/// Summary description for MMI2ChannelMap.
	/// </summary>
	public class MMI2ChannelMap
	{
		Hashtable ht = null;
		public MMI2ChannelMap()
		{
			ht = new Hashtable();
		}

		public void ProcessChannelMapFile( string filePath, string sIED, string sVersion )
		{

			ChannelXMLParser channelParser = new ChannelXMLParser();
			// load the xml channel mapping file!!
			channelParser.ProcessXML( filePath );
			// add channel mappings in the above XML to the has table !!.
			// this will be the equvalent to the fn block mappingss xml !!
			channelParser.ReadChannelMappings( sIED, sVersion, ref ht );

		}


		/// <summary>
		/// Each block name appears once in the output, in order of first appearance across the
		/// channels. Channels with no table entry add nothing.
		/// </summary>
		public void GetChannelBlockMappings( ChannelParameterMappingStructure[] mmiChannelMappings, out string[] functionBlockList )
		{
			// The idea is to process the channels taken from MMI and add a list of fn blocks
			// that need to be instatiated in the PCM
			ArrayList arr = new ArrayList();
			FunctionBlockParameterMappingStructure[] fnBlockMappings = null;
			foreach( ChannelParameterMappingStructure channel in mmiChannelMappings )
			{
				// The table keys are boxed ushort values, so the lookup must cast. A boxed int key
				// never matches.
				fnBlockMappings = ( FunctionBlockParameterMappingStructure[] )ht[ ( ushort )channel.ChannelNumber ];
				if( fnBlockMappings != null )
				{
					foreach( FunctionBlockParameterMappingStructure fbps in fnBlockMappings )
					{
						// A block with an empty identification parameter is added for its channel
						// unconditionally.
						if( fbps.IdentificationParameter.Length > 0 )
						{
							// This is a substring match: parameter "AB" matches a channel string
							// "XABY".
							if( ( channel.IdentificationParameters.IndexOf( fbps.IdentificationParameter ) ) >= 0 )
							{
								if( !( arr.Contains( fbps.FunctionBlockName ) ) )
									arr.Add( fbps.FunctionBlockName );
							}
						}
						else
						{
							if( !( arr.Contains( fbps.FunctionBlockName ) ) )
								arr.Add( fbps.FunctionBlockName );
						}
					}
				}
			}
			functionBlockList = ( string[] )arr.ToArray( typeof( string ) );
		}
	}
}
