/*
 * Checks the wizard's page order under Next, Back and the offline choice, and checks that both
 * mapping readers reject malformed XML.
 */
using System.IO;
using System.Xml;
using ObjectTypeWizard;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void Navigation()
		{
			using (Harness h = new Harness("ObjectType=REF601", "RevisionREF601=C", "IEDType=REF601"))
			{
				Assert.Equal("OnlineOffline", h.Page);
				Assert.Equal("PCM Object Type Configuration", h.Wizard.WizardControl.Title);
				h.Click("Next");
				// The second page has an empty name.
				Assert.Equal("", h.Page);
				h.Click("Next");
				Assert.Equal("OrderNumberSelection", h.Page);
				h.Click("Back");
				Assert.Equal("", h.Page);
				h.Click("Back");
				Assert.Equal("OnlineOffline", h.Page);
				// Choosing offline skips the unnamed page, so one Next reaches the order number
				// page.
				h.Get<System.Windows.Forms.RadioButton>("OfflineConfigurationRadio").Checked = true;
				h.Click("Next");
				Assert.Equal("OrderNumberSelection", h.Page);
				Assert.Empty(h.Messages);
				h.Click("Cancel");
				Assert.False(h.Wizard.Visible);
			}
		}

		[Fact]
		public void AMalformedMappingFileIsNotReadAsEmpty()
		{
			// The XML is cut off before its closing tags.
			string file = Path.Combine(OnlineTests.Folder("bad.xml", "<ChannelMappings><IED ID='REF'>"), "bad.xml");
			// Both readers must throw here rather than return an empty mapping.
			Assert.Throws<XmlException>(() => new WizardXML().ProcessXML(file));
			Assert.Throws<XmlException>(() => new MMI2ChannelMap().ProcessChannelMapFile(file, "REF", "3.5"));
		}
	}
}
