/*
 * Defines the function-block mapping record that ChannelXMLParser fills, and parses an MMI string
 * into channel records.
 */
using System;
using System.Collections;

namespace ObjectTypeWizard
{
	public class FunctionBlockParameterMappingStructure
	{
		private string functionBlockName = "";
		private string identificationParameter = "";
		public FunctionBlockParameterMappingStructure()
		{
			functionBlockName = "";
			identificationParameter = "";
		}
		public string FunctionBlockName
		{
			get
			{
				return functionBlockName;
			}
			set
			{
				functionBlockName = value;
			}
		}
		public string IdentificationParameter
		{
			get
			{
				return identificationParameter;
			}
			set
			{
				identificationParameter = value;
			}
		}
	}
	public class MMIParser
	{
		public MMIParser()
		{
		}
		public static void ReadParameters( String mmiFile, out ChannelParameterMappingStructure[] channelMappings )
		{
			// Skips the first 51 characters, then splits on 'F'. The first three characters of
			// each piece are the channel number and the rest are its parameters: "031AB" gives
			// channel 31 with parameters "AB". Only numbers above 28 are kept.
			String CH = mmiFile.Substring( 51, mmiFile.Length - 51 );

			string[] hexString = CH.Split( 'F' );
			ChannelParameterMappingStructure cpms = null;
			ArrayList arr = new ArrayList();
			foreach( string channels in hexString )
			{
				// A piece shorter than three characters, such as the empty one after a trailing
				// 'F', makes Substring throw.
				ushort chNumber = Convert.ToUInt16( channels.Substring( 0, 3 ) );
				if( chNumber > 28 ) 
				{
					cpms = new ChannelParameterMappingStructure();
					cpms.ChannelNumber= chNumber;
					cpms.IdentificationParameters  = channels.Substring( 3, channels.Length - 3 );
					arr.Add( cpms );	
				}
			}
			channelMappings = ( ChannelParameterMappingStructure[] )arr.ToArray( typeof( ChannelParameterMappingStructure ) );			
		}
	}
}
