/*
 * Holds one channel read from an MMI string: its number and the identification-parameter text that
 * MMI2ChannelMap.GetChannelBlockMappings searches for each function block's parameter.
 */
namespace ObjectTypeWizard
{
	/// <summary>
	/// Summary description for MMIChannelStructure.
	/// </summary>
	public class ChannelParameterMappingStructure
	{
		/// <summary>
		/// Stays -1 unless set.
		/// </summary>
		private int channelNumber = -1;
		private string identificationParameters = "";
		public ChannelParameterMappingStructure()
		{
			channelNumber = -1;
			identificationParameters = "";
		}
		public int ChannelNumber
		{
			get
			{
				return channelNumber;
			}
			set
			{
				channelNumber = value;
			}
		}
		public string IdentificationParameters
		{
			get
			{
				return identificationParameters;
			}
			set
			{
				identificationParameters = value;
			}
		}
	}
}
