/*
 * Drives the wizard against a fake device, which is a temporary folder of files. It covers the
 * path from the order number scan, through reading the mimic and function-block data, to Finish,
 * and it checks the error paths. Folder builds each device or data folder, Online builds a Harness
 * already on the order number page, and ScannedAndChosen goes one step further to the download
 * page. Each test names device files and their contents, and the tests that leave a file out show
 * which step reads it. The last test calls the parser and channel map directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObjectTypeWizard;
using Xunit;

namespace Tests
{
	public class OnlineTests
	{
		/// <summary>
		/// Content for the device file named 25, which the tests read as the function-block list;
		/// with it the import reports PHLPTOC1, PHHPTOC1 and DARREC1.
		/// </summary>
		private const string FunctionBlockFile = "REF601 function blocks                            F029F031ARF045";

		/// <summary>
		/// A new folder with these files, as name and content pairs.
		/// </summary>
		internal static string Folder(params string[] files)
		{
			// A fresh GUID name keeps each call's folder apart from every other test's.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			// Arguments come as name and content pairs, so an odd count throws
			// IndexOutOfRangeException when the last name has no content.
			for (int i = 0; i < files.Length; i += 2)
				File.WriteAllText(Path.Combine(folder, files[i]), files[i + 1]);
			return folder;
		}

		/// <summary>
		/// The wizard on the online order number page, reading from a device with these files.
		/// </summary>
		private static Harness Online(params string[] device)
		{
			// DataLocation gets an empty folder of its own, so the imported mimic file lands in a
			// known place rather than beside the plug-in.
			Harness h = new Harness("ObjectType=REF601", "RevisionREF601=", "RevisionREF601R=", "RevisionREF610=", "IEDType=REF601", "Bay.ProtocolName=SPA", "Bay.DeviceFolder=" + Folder(device), "DataLocation=" + Folder());
			// Two Next clicks pass the start page and the unnamed page that Navigation shows
			// before the order number page.
			h.Click("Next");
			h.Click("Next");
			Assert.Equal("OrderNumberSelection", h.Page);
			return h;
		}

		[Fact]
		public void ScanReadsTypeRevisionAndOrderNumberThenReadAndFinish()
		{
			using (Harness h = Online("F", "REF601\n", "0V1", "C\n", "1V6", "REF601CA101HASD\n", "5", "mimic", "25", FunctionBlockFile))
			{
				h.Click("ScanOrderNumberButton");
				// The scanned order number REF601CA101HASD splits into REF601, C, A, 101, H, S and
				// D across these seven boxes in this order.
				Assert.Equal(new[] { "REF601", "C", "A", "101", "H", "S", "D" }, new[] { "FeederTerminalTypeTextBox", "SWRevision_TextBox", "FunctionalLevelTextBox", "HWNumberTextBox", "AuxiliarVoltageTextBox", "SensorSupportTextBox", "DisplaySupportTextBox" }.Select(b => h.Get<TextBox>(b).Text));
				Assert.False(h.Get<TextBox>("HWNumberTextBox").Enabled);
				Assert.False(h.Get<ComboBox>("HWNumberCombo").Enabled);
				h.Click("Next");
				Assert.Equal("MMIFileDownload", h.Page);
				h.Click("ReadMMIFileButton");
				// The mimic lands in FIConPackImportedCID under the DataLocation folder given in
				// Online.
				string mimic = Path.Combine(Path.Combine(h.Nso.Kernel.PCMDataLocation, "FIConPackImportedCID"), "mimic.bin");
				Assert.Equal(new[] { "Mimic file: " + mimic, "Function blocks: PHLPTOC1, PHHPTOC1, DARREC1" }, h.Output);
				// The copied file holds the content of the device file named 5.
				Assert.Equal("mimic", File.ReadAllText(mimic));
				Assert.Equal("Wizard has successfully collected parameter configuration data.", h.Get<Label>("MMIFileDownloadResultLabel_3").Text);
				Assert.False(h.Get<Button>("ReadMMIFileButton").Enabled);
				h.Click("Next");
				Assert.Equal("SetupComplete", h.Page);
				h.Click("Finish");
				// Finish writes the scanned order number back as the OrderNumber property.
				Assert.Equal("REF601CA101HASD", h.Property("OrderNumber"));
				Assert.Empty(h.Messages);
			}
		}

		[Fact]
		public void WithNoDataLocationTheMimicFileGoesBesideThePlugIn()
		{
			// Unlike Online, this harness has no DataLocation setting.
			using (Harness h = new Harness("ObjectType=REF601", "RevisionREF601=", "IEDType=REF601", "Bay.ProtocolName=SPA", "Bay.DeviceFolder=" + Folder("F", "REF601", "0V1", "C", "1V6", "REF601CA101HASD", "5", "mimic", "25", FunctionBlockFile)))
			{
				h.Click("Next");
				h.Click("Next");
				h.Click("ScanOrderNumberButton");
				h.Click("Next");
				h.Click("ReadMMIFileButton");
				// Without DataLocation, the path is built from the folder of the wizard assembly.
				string mimic = Path.Combine(Path.Combine(Path.GetDirectoryName(typeof(ObjectTypeWizardMain).Assembly.Location), "FIConPackImportedCID"), "mimic.bin");
				Assert.Equal("Mimic file: " + mimic, h.Output[0]);
				Assert.Equal("mimic", File.ReadAllText(mimic));
			}
		}

		[Fact]
		public void AFailedReadShowsCommErrorAndAnUnknownTypeIsInvalid()
		{
			// With no file named F on the device, the scan fails with a communication message.
			using (Harness h = Online("0V1", "C"))
			{
				h.Click("ScanOrderNumberButton");
				Assert.Equal(new[] { "Communication failed. Could not send command" }, h.Messages);
			}
			// A type name the wizard does not know marks the type combo Invalid and blocks Next
			// without showing a message.
			using (Harness h = Online("F", "REF699"))
			{
				h.Click("ScanOrderNumberButton");
				Assert.Equal("Invalid", h.Get<ComboBox>("FiederTerminalTypeCombo").Text);
				Assert.False(h.Get<Button>("Next").Enabled);
				Assert.Empty(h.Messages);
			}
		}

		/// <summary>
		/// A scan that reads no order number, with the other fields chosen by hand.
		/// </summary>
		private static Harness ScannedAndChosen(params string[] device)
		{
			Harness h = Online(device);
			h.Click("ScanOrderNumberButton");
			// The device has no order number file, so each field the scan would fill gets its
			// first entry by hand before Next can reach the download page.
			foreach (string combo in new[] { "FunctionalLevelFunCombo", "HWNumberCombo", "AuxiliarVoltageRangeCombo", "SensorSupportCombo", "DisplaySupportCombo" })
				h.Get<ComboBox>(combo).SelectedIndex = 0;
			h.Click("Next");
			Assert.Equal("MMIFileDownload", h.Page);
			return h;
		}

		[Fact]
		public void AnUnsupportedReleaseShowsItsMessage()
		{
			// The file named 0V1 holds D here, where the first test uses C, and the read stops
			// before any import output.
			using (Harness h = ScannedAndChosen("F", "REF601", "0V1", "D", "5", "mimic", "25", FunctionBlockFile))
			{
				h.Click("ReadMMIFileButton");
				Assert.Equal(new[] { "The IED does not support the selected IED firmware version." }, h.Messages);
				Assert.Empty(h.Output);
			}
		}

		[Fact]
		public void AMissingMimicFileShowsCommErrorAndTheFunctionBlocksStillReachTheImport()
		{
			// Without the file named 5, the mimic read fails, yet the function blocks are still
			// imported and the mimic path is reported empty.
			using (Harness h = Online("F", "REF601", "0V1", "C", "1V6", "REF601CA101HASD", "25", FunctionBlockFile))
			{
				h.Click("ScanOrderNumberButton");
				h.Click("Next");
				h.Click("ReadMMIFileButton");
				Assert.Equal(new[] { "Communication failed. Could not send command" }, h.Messages);
				Assert.Equal(new[] { "Mimic file: ", "Function blocks: PHLPTOC1, PHHPTOC1, DARREC1" }, h.Output);
			}
		}

		[Fact]
		public void AMissingFunctionBlockFileShowsScanCompleteErrorAndEnablesReadAgain()
		{
			// There is no file named 25 here, and the read button comes back enabled so the read
			// can be tried again.
			using (Harness h = ScannedAndChosen("F", "REF601", "0V1", "B", "5", "mimic"))
			{
				h.Click("ReadMMIFileButton");
				Assert.Equal("The parameter configuration data could not be read.", h.Get<Label>("MMIFileDownloadResultLabel").Text);
				Assert.True(h.Get<Button>("ReadMMIFileButton").Enabled);
				Assert.Empty(h.Output);
			}
		}

		[Fact]
		public void ParserKeepsChannelsAbove28AndTheMapListsEachBlockOnce()
		{
			ChannelParameterMappingStructure[] channels;
			// The 50 leading characters hold no markers. F028 is dropped as not above 28, and the
			// text between F031 and F032, xCBx, becomes the third channel's identification
			// parameters.
			MMIParser.ReadParameters(new string('h', 50) + "F028XYF029F030F031xCBxF032", out channels);
			Assert.Equal(new[] { 29, 30, 31, 32 }, channels.Select(c => c.ChannelNumber));
			Assert.Equal("xCBx", channels[2].IdentificationParameters);

			// REF 3.5: 29 and 32 both hold PHLPTOC1 unconditionally; in 31 only the CHECKPARAM
			// that the channel's parameters contain counts.
			string map = Path.Combine(Path.GetDirectoryName(typeof(OnlineTests).Assembly.Location), "../../FI IED Common/Configuration Wizard/ChannelNumbers.xml");
			MMI2ChannelMap channelMap = new MMI2ChannelMap();
			channelMap.ProcessChannelMapFile(map, "REF", "3.5");
			string[] blocks;
			channelMap.GetChannelBlockMappings(channels, out blocks);
			// Each block appears once, even though two channels hold PHLPTOC1.
			Assert.Equal(new[] { "PHLPTOC1", "PHHPTOC1", "EFLPTOC1", "EFHPTOC1", "CCBRBRF1", "T1PTTR1" }, blocks);
		}
	}
}
