/*
 * Drives the wizard's IEC 61850 read page against a local FTP server run as a child process, and
 * checks what the read downloads, imports and shows. ReadPage builds a Harness from settings,
 * queues login answers for the password dialog, and clicks through to the MMIFileDownload page.
 * Each test then clicks the read button and checks the harness's recorded message boxes, output
 * lines, IED properties and labels. The server is made before the harness and disposed after it,
 * which the nested using blocks keep.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using ObjectTypeWizard;
using Xunit;

namespace Tests
{
	public class Iec61850Tests
	{
		/// <summary>
		/// A file of some KB fits in the socket buffers, so the server's "125" and "226 Transfer
		/// complete" replies to RETR come in one receive.
		/// </summary>
		private static readonly string Cid = "<SCL xmlns=\"http://www.iec.ch/61850/2003/SCL\"><IED name=\"IED1\" type=\"REF601R\" /><!--" + new string('-', 4 << 10).Replace("--", "- ") + "--></SCL>";

		/// <summary>
		/// Debian's FTP server on 127.0.0.1 port 21, serving these files to user relay, password
		/// secret.
		/// </summary>
		private sealed class FtpServer : IDisposable
		{
			private readonly Process server;

			public FtpServer(params string[] files)
			{
				server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p 21 -u relay -P secret -d " + OnlineTests.Folder(files)) { UseShellExecute = false, RedirectStandardError = true });
				// Standard error is redirected, so it is read and dropped here to keep the pipe
				// from filling and stalling the server.
				server.ErrorDataReceived += delegate { };
				server.BeginErrorReadLine();
				// Tries a TCP connect up to 100 times, 100 ms apart (about 10 s), until the server
				// listens; if it never does, the constructor still returns and the test fails at
				// the read.
				for (int i = 0; i < 100; i++)
				{
					try
					{
						new TcpClient("127.0.0.1", 21).Close();
						return;
					}
					catch (SocketException)
					{
						Thread.Sleep(100);
					}
				}
			}

			public void Dispose()
			{
				server.Kill();
				// Waiting for the exit frees port 21 before the next server starts on it.
				server.WaitForExit();
			}
		}

		/// <summary>
		/// The wizard on the read page of an IEC 61850 IED, after a scan; logins are answered
		/// from the list, user and password in turn, and Cancel when it runs out.
		/// </summary>
		private static Harness ReadPage(string structure, string[] bay, params string[] logins)
		{
			string device = OnlineTests.Folder("F", "REF601", "0V1", "C", "1V6", "REF601CA101HASD");
			Harness h = new Harness(new[] { "ObjectType=REF601", "RevisionREF601=", "RevisionREF601R=", "IEDType=REF601", "Bay.ProtocolName=IEC61850", "Bay.DeviceFolder=" + device, "DataLocation=" + OnlineTests.Folder(), "Structure=" + structure }.Concat(bay).ToArray());
			Queue<string> answers = new Queue<string>(logins);
			h.OnDialog = dialog =>
			{
				// Each dialog takes two answers, user then password; with none left it presses
				// Cancel, ending the login attempts.
				if (answers.Count == 0)
				{
					((Button)dialog.Controls.Find("cancelButton", false)[0]).PerformClick();
					return;
				}
				dialog.Controls.Find("usernameBox", false)[0].Text = answers.Dequeue();
				dialog.Controls.Find("passwordBox", false)[0].Text = answers.Dequeue();
				((Button)dialog.Controls.Find("OKButton", false)[0]).PerformClick();
			};
			// Next, Next, the order number scan and Next lead to the read page; Click asserts that
			// each button is shown and enabled first.
			h.Click("Next");
			h.Click("Next");
			h.Click("ScanOrderNumberButton");
			h.Click("Next");
			Assert.Equal("MMIFileDownload", h.Page);
			return h;
		}

		private static readonly string[] LocalBay = { "Bay.IP=127.0.0.1" };

		[Fact]
		public void ReadDownloadsTheCidAfterAWrongAndARightLoginAndImportsIt()
		{
			using (new FtpServer("spazc40x.cid", Cid))
			using (Harness h = ReadPage("Connectivity", LocalBay, "relay", "wrong", "relay", "secret"))
			{
				h.Click("ReadMMIFileButton");
				// Carriage returns are dropped so the message compares with only \n as the line
				// break.
				Assert.Equal(new[] { "The device could not be accessed. Please check if the device is in service mode.\nAuthentication failed." }, h.Messages.Select(m => m.Replace("\r", "")));
				// The downloaded CID is expected under FIConPackImportedCID in the project's data
				// location.
				string cid = Path.Combine(Path.Combine(h.Nso.Kernel.PCMDataLocation, "FIConPackImportedCID"), "spazc40x.cid");
				Assert.Equal(Cid, File.ReadAllText(cid));
				Assert.Equal(new[] { "Imported " + cid + " into IED" }, h.Output);
				Assert.Equal("REF601R", h.Property("IEDType"));
				Assert.False(h.Get<Button>("ReadMMIFileButton").Enabled);
				Assert.Equal("Wizard has successfully collected parameter configuration data.", h.Get<Label>("MMIFileDownloadResultLabel_3").Text);
			}
			// With no data location the CID goes to a folder beside the plug-in.
			using (new FtpServer("spazc40x.cid", Cid))
			using (Harness h = ReadPage("Connectivity", new[] { "Bay.IP=127.0.0.1", "DataLocation=" }, "relay", "secret"))
			{
				h.Click("ReadMMIFileButton");
				// With DataLocation set empty, the same folder name is expected beside the
				// wizard's assembly.
				string cid = Path.Combine(Path.Combine(Path.GetDirectoryName(typeof(ObjectTypeWizardMain).Assembly.Location), "FIConPackImportedCID"), "spazc40x.cid");
				Assert.Equal(new[] { "Imported " + cid + " into IED" }, h.Output);
				Assert.Equal(Cid, File.ReadAllText(cid));
			}
		}

		/// <summary>
		/// The first line of each message the read shows.
		/// </summary>
		private static string[] Read(Harness h)
		{
			h.Click("ReadMMIFileButton");
			// Keeps only the text before the first \n of each message.
			return h.Messages.Select(m => m.Split('\n')[0]).ToArray();
		}

		[Fact]
		public void ReadErrorsShowTheirMessages()
		{
			// No Bay.IP is set, so the read fails before any connection is tried.
			using (Harness h = ReadPage("Connectivity", new string[0]))
				Assert.Equal(new[] { "Unknown IP address…enter parameter :/Comm ID." }, Read(h));
			// An IP is set but no server listens, so the connection fails.
			using (Harness h = ReadPage("Connectivity", LocalBay))
				Assert.Equal(new[] { "Connection Failed. Host communications problem suspected." }, Read(h));
			using (new FtpServer())
			{
				// With no logins queued the dialog is cancelled, so the device is not accessed.
				using (Harness h = ReadPage("Connectivity", LocalBay))
					Assert.Equal(new[] { "The device could not be accessed. Please check if the device is in service mode." }, Read(h));
				// The login succeeds but the server's folder is empty, so no configuration is
				// read.
				using (Harness h = ReadPage("Connectivity", LocalBay, "relay", "secret"))
				{
					Assert.Equal(new[] { "Failed to acquire parameter configuration." }, Read(h));
					Assert.Equal("The parameter configuration data could not be read.", h.Get<Label>("MMIFileDownloadResultLabel").Text);
				}
			}
		}

		[Fact]
		public void ACidThatDoesNotImportShowsTheErrorImportingWarning()
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			using (new FtpServer("spazc40x.cid", "not SCL"))
			using (Harness h = ReadPage("Topology", LocalBay, "relay", "secret"))
			{
				// The warning goes to the console, so output is captured only around the click and
				// restored in finally even when the click fails.
				Console.SetOut(log);
				try
				{
					h.Click("ReadMMIFileButton");
				}
				finally
				{
					Console.SetOut(console);
				}
				Assert.Contains("[Warning] An error occurred while importing data from the CID file.", log.ToString());
				// The import failed, so IEDType keeps its setting instead of the CID's type.
				Assert.Equal("REF601", h.Property("IEDType"));
			}
		}

		[Fact]
		public void TheImportPageAsksForACidFile()
		{
			using (Harness h = new Harness("ObjectType=REF601", "RevisionREF601=C", "IEDType=REF601", "FunctionalityLevel=B", "HardwareNumber=0102", "AuxiliarVoltage=L", "SensorSupport=S", "DisplaySupport=D", "Bay.ProtocolName=IEC61850"))
			{
				// Selecting offline configuration sends the Next steps to the import page instead
				// of the read page.
				h.Get<RadioButton>("OfflineConfigurationRadio").Checked = true;
				h.Click("Next");
				h.Click("Next");
				h.Click("Next");
				Assert.Equal("ImportARFile", h.Page);
				Assert.Equal("You are gong to import a CID file into the project. Do you want to proceed?", h.Get<Label>("ARInfoLabel").Text);
			}
		}
	}
}
