/*
 * Drives the object type wizard through a Harness, in xUnit tests, on its offline order number
 * page and the pages after it, and also tests the OrderNumber class directly. Each wizard test
 * builds its Harness from setting strings through Offline, which also moves to the order number
 * page. It then sets controls found by name, clicks buttons and asserts on control text, colours,
 * messages, output and stored properties. Paste sends a real Ctrl+V keystroke through a short
 * message loop, since a value set on a control in code would not reach the key handling.
 */
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObjectTypeWizard;
using Xunit;

namespace Tests
{
	public class OrderNumberTests
	{
		/// <summary>
		/// The type combo lists the text of each entry between "Revision" and "=", so these give
		/// REF601, REF601R and REF610 in this order.
		/// </summary>
		private static readonly string[] Types = { "RevisionREF601=C", "RevisionREF601R=", "RevisionREF610=" };

		/// <summary>
		/// The wizard on the offline order number page of a REF object with these settings.
		/// </summary>
		private static Harness Offline(params string[] settings)
		{
			// ObjectType and the three revision entries come first and the caller's settings
			// follow, so every test starts from the same REF object.
			Harness h = new Harness(new[] { "ObjectType=REF601" }.Concat(Types).Concat(settings).ToArray());
			// Checking the offline radio before Next is what leads to OrderNumberSelection, which
			// the assert below confirms.
			h.Get<RadioButton>("OfflineConfigurationRadio").Checked = true;
			h.Click("Next");
			Assert.Equal("OrderNumberSelection", h.Page);
			return h;
		}

		private static void Type(Harness h, string box, string text)
		{
			h.Get<TextBox>(box).Text = text;
		}

		private static string[] Boxes(Harness h)
		{
			// Gives the six field boxes in the order the order number asserts expect: software
			// revision, functional level, hardware number, auxiliary voltage, sensor support,
			// display support.
			return new[] { "SWRevision_TextBox", "FunctionalLevelTextBox", "HWNumberTextBox", "AuxiliarVoltageTextBox", "SensorSupportTextBox", "DisplaySupportTextBox" }
				.Select(b => h.Get<TextBox>(b).Text).ToArray();
		}

		private static bool NextEnabled(Harness h)
		{
			return h.Get<Button>("Next").Enabled;
		}

		[Fact]
		public void TypeComboOffersTheObjectsTypesAndChoosingOneFillsTheOptions()
		{
			using (Harness h = Offline())
			{
				ComboBox types = h.Get<ComboBox>("FiederTerminalTypeCombo");
				Assert.Equal(new[] { "REF601", "REF601R", "REF610" }, types.Items.Cast<string>());
				types.SelectedIndex = 2;
				Assert.Equal(new[] { "110", "111" }, h.Get<ComboBox>("HWNumberCombo").Items.Cast<string>());
				Assert.Equal(new[] { "B" }, h.Get<ComboBox>("SWRevisionCombo").Items.Cast<string>());
				// Choosing the second hardware entry copies "111" into its text box and shows that
				// number's description in the info label.
				h.Get<ComboBox>("HWNumberCombo").SelectedIndex = 1;
				Assert.Equal("111", h.Get<TextBox>("HWNumberTextBox").Text);
				Assert.Equal("Hardware 111: 16 binary inputs, 12 outputs", h.Get<Label>("HWNumberInfoLabel").Text);
			}
		}

		[Fact]
		public void FieldsAreCheckedAndNextWaitsForAllSevenAndATypeChangeKeepsWhatItOffers()
		{
			using (Harness h = Offline("IEDType=REF601"))
			{
				// A value the type does not offer turns the box yellow and its combo reads
				// "Invalid". Lower-case "b" is accepted as "B" and the box gets the window colour
				// back.
				Type(h, "FunctionalLevelTextBox", "X");
				Assert.Equal(Color.Yellow, h.Get<TextBox>("FunctionalLevelTextBox").BackColor);
				Assert.Equal("Invalid", h.Get<ComboBox>("FunctionalLevelFunCombo").Text);
				Type(h, "FunctionalLevelTextBox", "b");
				Assert.Equal("B", h.Get<ComboBox>("FunctionalLevelFunCombo").Text);
				Assert.Equal("Full protection and control functions", h.Get<Label>("FunctionalityLevelInfoLabel").Text);
				Assert.Equal(SystemColors.Window, h.Get<TextBox>("FunctionalLevelTextBox").BackColor);
				Type(h, "HWNumberTextBox", "102");
				Type(h, "AuxiliarVoltageTextBox", "L");
				Type(h, "SensorSupportTextBox", "S");
				// Next stays disabled until the display support box is also filled.
				Assert.False(NextEnabled(h));
				Type(h, "DisplaySupportTextBox", "D");
				Assert.True(NextEnabled(h));

				// REF610 offers B, A, 110 or 111, L, N and D; a hardware number it lacks falls back
				// to its first.
				h.Get<ComboBox>("FiederTerminalTypeCombo").SelectedIndex = 2;
				// The boxes keep the typed text after the type change. Only the combos show which
				// values the new type offers, so Next is disabled again.
				Assert.Equal(new[] { "C", "B", "110", "L", "S", "D" }, Boxes(h));
				Assert.Equal(new[] { "Invalid", "Invalid", "110", "L", "Invalid", "D" }, new[] { "SWRevisionCombo", "FunctionalLevelFunCombo", "HWNumberCombo", "AuxiliarVoltageRangeCombo", "SensorSupportCombo", "DisplaySupportCombo" }.Select(c => h.Get<ComboBox>(c).Text));
				Assert.False(NextEnabled(h));
			}
		}

		[Fact]
		public void StoredValuesPrefillThePage()
		{
			// HardwareNumber "0102" comes back in the box as "102".
			using (Harness h = Offline("IEDType=REF601", "FunctionalityLevel=B", "HardwareNumber=0102", "AuxiliarVoltage=L", "SensorSupport=S", "DisplaySupport=D"))
			{
				Assert.Equal("REF601", h.Get<TextBox>("FeederTerminalTypeTextBox").Text);
				Assert.Equal(new[] { "C", "B", "102", "L", "S", "D" }, Boxes(h));
				Assert.Equal("Version 3.5", h.Get<Label>("SWRevisionInfoLabel").Text);
				Assert.True(NextEnabled(h));
			}
		}

		[Fact]
		public void PastingAnOrderNumberFillsEveryFieldAndAnotherLengthIsRefused()
		{
			using (Harness h = Offline("IEDType=REF601"))
			{
				// An order number of the full length fills every box and selects the matching type
				// in the combo, with no message.
				Paste(h, "REF601BA201HAND");
				Assert.Equal(new[] { "B", "A", "201", "H", "N", "D" }, Boxes(h));
				Assert.Equal("REF601R", h.Get<ComboBox>("FiederTerminalTypeCombo").Text);
				Assert.Equal(new[] { "B", "A", "201", "H", "N", "D" }, Boxes(h));
				Assert.True(NextEnabled(h));
				Assert.Empty(h.Messages);

				// A shorter order number gives one message instead of filling the fields.
				Paste(h, "REF601BA201HA");
				Assert.Equal(new[] { "Please Make Sure the entered value is a positive number." }, h.Messages);
			}
		}

		/// <summary>
		/// Ctrl+V, as the user presses it, into the software revision box.
		/// </summary>
		private static void Paste(Harness h, string text)
		{
			Clipboard.SetText(text);
			// Focus must be set and pumped before the keystroke, so that xdotool's Ctrl+V goes to
			// this box.
			h.Get<TextBox>("SWRevision_TextBox").Focus();
			Harness.Pump();
			Process.Start("xdotool", "key ctrl+v").WaitForExit();
			// Keys reach ProcessCmdKey only through a message loop, as the dialog runs one.
			ApplicationContext loop = new ApplicationContext();
			System.Windows.Forms.Timer stop = new System.Windows.Forms.Timer { Interval = 500 };
			// The timer disposes of itself and ends the loop, so Application.Run returns after
			// about half a second.
			stop.Tick += delegate { stop.Dispose(); loop.ExitThread(); };
			stop.Start();
			Application.Run(loop);
		}

		[Fact]
		public void ImportRunsTheImportVerbsAndFinishStoresTheOrderNumber()
		{
			using (Harness h = Offline("IEDType=REF601", "FunctionalityLevel=B", "HardwareNumber=0102", "AuxiliarVoltage=L", "SensorSupport=S", "DisplaySupport=D"))
			{
				h.Click("Next");
				h.Click("Next");
				Assert.Equal("ImportARFile", h.Page);
				Assert.Equal("Import may be done either on a CID or an AR file. Please check the file type.", h.Get<Label>("ARInfoLabel").Text);
				// Next is disabled by hand first, so the assert below shows that the import itself
				// enables it again.
				h.Get<Button>("Next").Enabled = false;
				h.Click("ImportAR");
				Assert.Equal(new[] { "Import configuration: IED" }, h.Output);
				Assert.Equal("REF601CB102LASD", h.Property("OrderNumber"));
				Assert.True(NextEnabled(h));
				// The stored order number is cleared, so the later assert shows that Finish writes
				// it again from the fields.
				h.Nso.Dso.SetPropertyValue("OrderNumber", null);
				h.Click("Next");
				Assert.Equal("SetupComplete", h.Page);
				h.Click("Finish");
				Assert.Equal("REF601CB102LASD", h.Property("OrderNumber"));
				Assert.Equal(DialogResult.OK, h.Wizard.DialogResult);
			}
		}

		[Fact]
		public void OrderNumberJoinsTheFieldsAndCutsTheRVariantsR()
		{
			OrderNumber number = new OrderNumber();
			number.SetIdentityStrings(new[] { "REF601", "REF601R" }, new[] { "101", "201" }, new[] { "B", "C" }, new[] { "H", "L" }, new[] { "A", "B" }, new[] { "D", "N" }, new[] { "N", "S" });
			number.IEDType = 1;
			number.HardwareNumber = 1;
			number.SoftwareRevision = 1;
			// IEDType 1 is "REF601R", but the string starts "REF601" without the R. Fields left
			// unset take their first entry, as "A", "H", "N" and "D" show.
			Assert.Equal("REF601CA201HND", number.Get());
			Assert.True(number.CheckFieldValidity(OrderNumber.FieldType.SWRevision, "c"));
			Assert.False(number.CheckFieldValidity(OrderNumber.FieldType.SWRevision, "C"));

			int[] select;
			number.GetComboSelectFromString("CB201LSN", out select);
			Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, select);
			// Only "B" in the second place matches. "X" and the cut-off "20" leave their entries
			// at -1, and so do the fields past the end of the string.
			number.GetComboSelectFromString("XB20", out select);
			Assert.Equal(new[] { -1, 1, -1, -1, -1, -1 }, select);
		}
	}
}
