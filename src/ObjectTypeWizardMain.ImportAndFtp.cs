using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Reflection;
using Crownwood.DotNetMagic.Forms;
using Crownwood.DotNetMagic.Controls;
using DRAVEVIO.PCM;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.Communication;
using DRAVEVIO.PCM.Utility;
using DRAVEVIO.PCM.Utility.Logging;
using DRAVEVIO.PCM.PCMConfigurationWizard;
using PCMInterfaces = DRAVEVIO.PCM.PCMInterfaces;

namespace ObjectTypeWizard
{
	/// <summary>
	/// This is the Main Form of the wizard and is made up of a series of control screens.
	/// Each screen has unique screen based functionality and methods local to itself. This 
	/// maintainability and scalability makes it easier to create and maintain.
	/// </summary>
	public partial class ObjectTypeWizardMain : WizardDialog, IPCMConfigurationWizard, IDisposable
	{
        #region file transfer

    /// <summary>
		/// Handle feedback from the MMI file download
		/// </summary>
		private void MIMICFileStatusEvent(PCMInterfaces.Communication.FileJobStatus status)
		{
			// Status info...

			if (status == PCMInterfaces.Communication.FileJobStatus.Reading)
			{
				// Each Reading event advances a four-step spinner (-, \, |, /). Update repaints
				// the label right away rather than waiting for the message loop.
				switch (this.progressState)
				{
						// Draw portable progress indicator
					case 0:
						MMIFileDownloadResultLabel.Text = resourceManager.GetString("mimicDownload")+ " -";
						this.progressState = 1;
						break;
					case 1:
						MMIFileDownloadResultLabel.Text = resourceManager.GetString("mimicDownload")+ " \\";
						this.progressState = 2;
						break;
					case 2:
						MMIFileDownloadResultLabel.Text = resourceManager.GetString("mimicDownload")+ " |";
						this.progressState = 3;
						break;
					case 3:
						MMIFileDownloadResultLabel.Text = resourceManager.GetString("mimicDownload")+ " /";
						this.progressState = 0;
						break;
					default:
						this.progressState = 0;
						break;
				}

				MMIFileDownloadResultLabel.Update();
			}

			// Only ReadComplete releases the waiting thread; Reading events only move the spinner.
			if (status == PCMInterfaces.Communication.FileJobStatus.ReadComplete)
			{
				fileJobStatus = status;
				this.mre.Set();
			}
		}



		/// <summary>
		/// Handle IED read & write completion events.
		/// </summary>
		private void ParameterJobReadyEvent( PCMInterfaces.Communication.ParameterJobStatus status, 
			PCMInterfaces.Communication.PCMParameterDescription [] description )
		{
			// Any status other than Reading counts as finished and releases the wait together with
			// the description.
			if ( status != PCMInterfaces.Communication.ParameterJobStatus.Reading )
			{
                jobStatus = status;

                jobDesc =  description;
				mre.Set();
			}
		}

		/// <summary>
		/// Handle IED read status events. Required by IPCMComm, but implementation is optional.
		/// </summary>
		private void ParameterStatusEvent( PCMInterfaces.Communication.ParameterJobStatus status, 
			PCMInterfaces.Communication.PCMParameterDescription [] description, int count, int totalCount )
		{
			if ( status == PCMInterfaces.Communication.ParameterJobStatus.Reading )
			{
                jobStatus = status;
                jobDesc = description;
                		
				mre.Set();
			}
		}
		#endregion

		/// <summary>
		/// The MMI read is enabled only after the identification parameters have been read.
		/// </summary>
		private void ScanOrderNumberButton_Click(object sender, System.EventArgs e)
		{
			SetWaitCursor(true);
			ReadIEDIdentificationParameters();
            SetWaitCursor(false);

			ReadMMIFileButton.Enabled = true;
			MMIFileDownloadResultLabel.Text = "";
		}

		/// <summary>
		/// Gets the MMI File from IED
		/// </summary>
		private void ReadMMIFileButton_Click(object sender, System.EventArgs e)
		{
			// IEDType is written back with its own current value, only when the DSO has that
			// property.
			if (nso.Dso != null && nso.Dso.HasProperty("IEDType"))
				nso.Dso.SetPropertyValue("IEDType", nso.Dso.GetPropertyValue("IEDType"));

			SetWaitCursor(true);
			ReadMMIFileFromIED();
			SetWaitCursor(false);
		}

		/// <summary>
		/// Global event handler for the import AR button.
		/// </summary>
		private void ImportAR_Click(object sender, System.EventArgs e)
		{
			PCMVerbCollection verbs = new PCMVerbCollection();

			// Save IPCMNavigator and DataStructureGuid of NSO
			IPCMNavigator nav = nso.Kernel.Navigator;
			Guid dsGuid = nso.GuidValue;

			if (nso.PCMObjectType != null)
				verbs = nso.PCMObjectType.GetVerbs(nso);

			if (nso.Dso != null && nso.Dso.HasProperty("IEDType"))
				nso.Dso.SetPropertyValue("IEDType", nso.Dso.GetPropertyValue("IEDType"));

			SetObjectsOrderNumber();

			// Every verb whose text starts with "Import" runs, in collection order.
			for (int i = 0; i < verbs.Count; i++)
			{
				if (verbs[i].Text.StartsWith("Import"))
				{
					verbs[i].PerformClick(nso);
				}
			}

			// Renew GNSO object.
			nso = nav.GetStructure(DataStructureType.Connectivity).GetObject(dsGuid);

			parentWizard.EnableNextButton = Status.Yes;
		}

		/// <summary>
		/// Updates the view when the user selects online or offline radiobuttons.
		/// </summary>
		private void OnlineConfigurationRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			// Update values component based on online or offline radio button selection
			ChangeOnlineOffline(((RadioButton)sender).Checked);
		}

		/// <summary>
		/// Decode text that has been pasted into order number text box
		/// </summary>
		private void OrderNumberPasteEvent()
		{
			ClearOrderNumberTextFields();

			IDataObject iData = Clipboard.GetDataObject();
			string orderNumber="";
			// A clipboard without text returns silently; only text of the wrong length shows a
			// message.
			if (iData.GetDataPresent(DataFormats.StringFormat))
			{
				orderNumber =(string) iData.GetData(DataFormats.StringFormat);
			}
			else
				return;

			// A valid paste has 15 characters. The character at index 12 is dropped, leaving 14:
			// 0-5 type, 6 SW revision, 7 functional level, 8-10 HW number, 11 auxiliary voltage,
			// 12 sensor support, 13 display support.
			if(orderNumber.Length==15)
			{
				orderNumber=orderNumber.Remove(12,1);
				Clipboard.SetDataObject("");

				// When the seventh character is 'R', the fields stay cleared and nothing is filled
				// in.
				if(orderNumber[6]=='R')
				{

				}
				else
				{
					string[] readVal;
					bool RTyp=false;

					// If the HW number is listed for the type name with "R" appended, that "R"
					// name is used for the type.
					wizardXML.ReadValues(orderNumber.Substring(0,6)+"R","HWNumber",out readVal);

					ArrayList aListHWVersion=new ArrayList(readVal);
					if(aListHWVersion.Contains(orderNumber.Substring(8,3)))
						RTyp=true;
					else
						RTyp =false;
				
					if(RTyp)
					{
						// The combo selection is made only when the combo items and asIEDTypes
						// have the same count, so an index in one matches the other.
						if(FiederTerminalTypeCombo.Items.Count == this.asIEDTypes.Count)
						{
							for(int i=0;i<this.asIEDTypes.Count;i++)
							{
								if((orderNumber.Substring(0,6)+"R") == (string)(this.asIEDTypes[i]))
								{
									FiederTerminalTypeCombo.SelectedIndex = i;
									break;
								}
							}

						}
						FeederTerminalTypeTextBox.Text=orderNumber.Substring(0,6)+"R";
					}
					else
					{
						if(FiederTerminalTypeCombo.Items.Count == this.asIEDTypes.Count)
						{
							for(int i=0;i<this.asIEDTypes.Count;i++)
							{
								if((orderNumber.Substring(0,6)) == (string)(this.asIEDTypes[i]))
								{
									FiederTerminalTypeCombo.SelectedIndex = i;
									break;
								}
							}
						}
						FeederTerminalTypeTextBox.Text=orderNumber.Substring(0,6);
					}
				
					SWRevision_TextBox.Focus();
					SWRevision_TextBox.Text=orderNumber[6].ToString();
					FunctionalLevelTextBox.Focus();
					FunctionalLevelTextBox.Text=orderNumber[7].ToString();
					HWNumberTextBox.Focus();
					HWNumberTextBox.Text=orderNumber.Substring(8,3);
					AuxiliarVoltageTextBox.Focus();
					AuxiliarVoltageTextBox.Text=orderNumber[11].ToString();
					SensorSupportTextBox.Focus();
					SensorSupportTextBox.Text=orderNumber[12].ToString();
					DisplaySupportTextBox.Focus();
					DisplaySupportTextBox.Text=orderNumber[13].ToString();
				}
			}
			else
			{
				MessageBox.Show(this, resourceManager.GetString("invalidNumber"), resourceManager.GetString("objectTypeWizard"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		/// <summary>
		/// Set the logo on the wizard to the type of nso that is selected
		/// </summary>
		private void SetWizardRelayImage()
		{
			try
			{
				String objectTypeName = "";
				
					// The image name is the first three characters plus ".jpg", for example
					// "ABC123" gives "ABC.jpg". Only a missing file falls back to the logo.
					if(this.nso.PCMObjectType.Name.Length > 2)
					{
						objectTypeName = nso.PCMObjectType.Name.Substring(0, 3);
					}
					else
					{
						objectTypeName = this.FeederTerminalTypeTextBox.Text.Substring(0, 3);
					}

				Image img = Image.FromFile(Path.Combine(ConnectivityPackagePath, objectTypeName + ".jpg" ));
				Size sz = parentWizard.Picture.Size;
				parentWizard.Picture = img.GetThumbnailImage(64, 64, null, IntPtr.Zero );
				img.Dispose();
			}
			catch(System.IO.FileNotFoundException)
			{
				// Load the standard product image
				SetDRAVEVIOLogo();
			}
		}

		/// <summary>
		/// Copy an DRAVEVIO logo to the wizard
		/// </summary>
		private void SetDRAVEVIOLogo()
		{
			// Get the base directory for any new types add here
			string[] ConnectivityPackagePaths = ConnectivityPackagePath.Split('\\', '/');
			String tempPath = "";

			// The last two path segments are dropped. For example, "C:\A\B\C" splits into 4 parts
			// and joins the first 2 into "C:\A"; with a trailing backslash, the empty last part
			// counts as one of the two.
			if(ConnectivityPackagePaths.Length > 0)
				tempPath = String.Join("\\", ConnectivityPackagePaths, 0, ConnectivityPackagePaths.Length - 2);

			try
			{
				Image img = Image.FromFile(tempPath + @"\FI IED Common\Configuration Wizard\dravevio_logo.gif" );

				parentWizard.Picture = img.GetThumbnailImage(64, 32, null, IntPtr.Zero );
				img.Dispose();
			}
			catch (System.IO.FileNotFoundException exc)
			{
				MessageBox.Show(exc.Message, resourceManager.GetString("fileNotFound"));
			}
		}

		/// <summary>
		/// Set the mouse cursor to the WaitCursor or Default.
		/// </summary>
		private void SetWaitCursor(bool doWait)
		{
			if (doWait == true)
			{
				Cursor.Current = Cursors.WaitCursor;
			}
			else
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Imports SCL into PCMNG databases.
		/// </summary>
		/// <param name="sclFileName">SCL file to import</param>
		/// <returns>true if import successful</returns>
		private bool ImportFile(string sclFileName)
		{
			bool ok = true;
			bool isInitied = false;
			Guid guid;
			IPCMKernel kernel = null;
			DataStructureType structureType;

			// Check that NSO has DSO
			if (nso.Dso == null)
			{
				new PCMToolMessage(resourceManager.GetString("incompleteNso"),Category.Error);
				return false;
			}

			// Store old NSO values in case importing SCL fails
			guid = nso.GuidValue;
			kernel = nso.Kernel;
			structureType = nso.StructureType;
            

			if (nso.StructureType == DataStructureType.Topology)
			{
				if (nso.Kernel == null)
				{
					new PCMToolMessage(resourceManager.GetString("incompleteNso"),Category.Error);
					return false;
				}

				// Pick up SCLImport object
				PCMInterfaces.ISCLImport importer = (PCMInterfaces.ISCLImport) nso.Kernel.GetToolDescriptorInstance("SCLImport");
				if (importer == null)
				{
					nso.Kernel.Navigator.OutputWindow.AddPane().OutputText(resourceManager.GetString("sclImportError"), PCMInterfaces.OutputIcon.Error);
					return false;
				}

				// Import file
				try
				{
					importer.Import(sclFileName, nso.Caption, nso);
				}
				catch
				{
					// restore NSO and show error
					nso = kernel.Navigator.GetStructure(structureType).GetObject(guid);
					new PCMToolMessage(resourceManager.GetString("errorImporting"),Category.Warning);
					ok = false;
				}
            }
			else if (nso.StructureType == DataStructureType.Connectivity)
			{
				if (nso.Kernel == null)
				{
					new PCMToolMessage(resourceManager.GetString("incompleteNso"),Category.Error);
					return false;
				}

				// Pick up SCLHandler object with import options
				try
				{
					object ImportClass=null;
					object ImportType=null;
					object ObjectHandling=null;
					object TechKeyDesignation =null;
					object SCLHandler = null;

					// If any of this setup throws, the outer catch leaves isInitied false and the
					// plain IPCMSCLHandler import is tried instead. A failure inside ImportSCL
					// itself is caught by the inner catch and returns false with no fallback.
					Assembly SCLAssembly = Assembly.LoadWithPartialName("DRAVEVIO.PCM.SCLHandlerCommon");

					Type importtype = SCLAssembly.GetType("DRAVEVIO.PCM.SCLHandlerCommon.enumImportType");
					Type objecthandling = SCLAssembly.GetType("DRAVEVIO.PCM.SCLHandlerCommon.enumObjectTypeHandling");
					Type techkeydesignation = SCLAssembly.GetType("DRAVEVIO.PCM.SCLHandlerCommon.enumTechKeyDesignation");

					// The enum values are static fields, so the argument passed to GetValue is
					// ignored. The args order must match the SCLImportOptions constructor.
					if(importtype.IsEnum)
					{
						ImportType = importtype.GetField("Update").GetValue("Update");
					}

					if(objecthandling.IsEnum)
					{
						ObjectHandling = objecthandling.GetField("DontImportUnknown").GetValue("DontImportUnknown");
					}

					if(techkeydesignation.IsEnum)
					{
						TechKeyDesignation = techkeydesignation.GetField("UseSCLNames").GetValue("UseSCLNames");
					}

					object [] args = { ImportType, TechKeyDesignation,
										ObjectHandling, null,false,true
									 };

					ImportClass =  SCLAssembly.CreateInstance("DRAVEVIO.PCM.SCLHandlerCommon.SCLImportOptions",true,BindingFlags.Default,null,args,null,null);

                    SCLHandler = nso.Kernel.GetToolDescriptorInstance("SCLHandler");
					if (SCLHandler == null)
					{
						nso.Kernel.Navigator.OutputWindow.AddPane().OutputText(resourceManager.GetString("sclHandlerError"), 
							PCMInterfaces.OutputIcon.Error);
						return false;
					}

					// Import file
					try
					{//change current dir to the application base directory before importing
                        // This makes relative paths used during the import resolve against the
                        // application base directory.
                        System.IO.Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
						SCLHandler.GetType().InvokeMember("ImportSCL",BindingFlags.InvokeMethod
							, null, SCLHandler, new object [] {nso,sclFileName,ImportClass});
					}
					catch
					{
						// restore NSO and show error
						nso = kernel.Navigator.GetStructure(structureType).GetObject(guid);
						new PCMToolMessage(resourceManager.GetString("errorImporting"), Category.Warning);
						return false;
					}

					isInitied = true;
				}
				catch
				{
					isInitied = false;
				}

				// Fall back to the plain SCL handler import
				if(isInitied == false)
				{
					// Pick up SCLHandler object
					PCMInterfaces.IPCMSCLHandler SCLHandlerObject = (PCMInterfaces.IPCMSCLHandler) nso.Kernel.GetToolDescriptorInstance("SCLHandler");

                    if (SCLHandlerObject == null)
					{
						nso.Kernel.Navigator.OutputWindow.AddPane().OutputText(resourceManager.GetString("sclHandlerError"), 
							PCMInterfaces.OutputIcon.Error);
						return false;
					}

					// Import file
					try
					{
                        //change current dir to the application base directory before importing
                        System.IO.Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
						SCLHandlerObject.ImportSCL(nso, sclFileName);
					}
					catch
					{
						// restore NSO and show error
						nso = kernel.Navigator.GetStructure(structureType).GetObject(guid);
						new PCMToolMessage(resourceManager.GetString("errorImporting"),Category.Warning);
						ok = false;
					}
				}
			}

			// Renew NSO object.
			nso = kernel.Navigator.GetStructure(structureType).GetObject(guid);

			if (ok == true)
			{
				if (nso != null && nso.Dso != null)
				{
					// After an import, SCLIedType is copied into IEDType. A failing set is ignored
					// and the result stays true.
					if (nso.Dso.HasProperty("SCLIedType"))
					{
						object sclIedType = nso.Dso.GetPropertyValue("SCLIedType");

						try
						{
							nso.Dso.SetPropertyValue("IEDType", sclIedType);
						}
						catch
						{ }
					}
				}
				else
				{
					new PCMToolMessage(resourceManager.GetString("incompleteNso"),Category.Error);
					return false;
				}
			}

			return ok;
		}

		/// <summary>
		/// Finds the protocol name from the parents of the relay in the tree.
		/// </summary>
		private string GetProtocol(IPCMNavigatorStructureObject nso)
		{
			bool foundProtocol = false;
			IPCMNavigatorStructureObject node = null;
			string protocol = "";

                // Outside the Topology view, the object is mapped to its Topology counterpart. If
                // its DSO is not in Topology, or the mapping throws, no protocol is returned.
                if (!nso.Kernel.Navigator.ActiveStructure.Equals(DRAVEVIO.PCM.Data.EnumTypes.DataStructureType.Topology))
                {
                    IPCMNavigatorStructure[] structures = nso.Kernel.Navigator.GetStructures();
                    IPCMNavigatorStructure topologyStructure = null;
                    foreach (IPCMNavigatorStructure strNext in structures)
                    {
                        if (strNext.StructureType.Equals(DataStructureType.Topology))
                        {
                            topologyStructure = strNext;
                            break;
                        }
                    }

                    try
                    {
                        if (
                            (nso.Dso as DRAVEVIO.PCM.Data.DataStructureObject).DataStructureTypeCollection.Contains(
                            DataStructureType.Topology))
                        {
                            node = topologyStructure.GetObject(nso.Dso);
                        }
                        else
                            return "";
                    }
                    catch
                    {
                        return "";
                    }
	            }
	            else
		            node = nso;

	        // The walk goes up through the parents and stops at the first ProtocolName, at an ACD
	        // object, or at the root. The result is "" when none is found.
	        while ( !foundProtocol && node != null && !node.Dso.DataStructureObjectType.Equals(DRAVEVIO.PCM.Data.EnumTypes.DataStructureObjectType.ACD) )

		    {
			    if ( node.Dso.HasProperty( "ProtocolName" ) )
			    {
				    protocol = (string) node.Dso.GetPropertyValue( "ProtocolName" );
				    foundProtocol = true;
			    }

			    node = node.GetParent();
		    }

			return protocol;
		}

		private string GetLanguage()
        {
			string lang="";

			try
			{
				// Get language from current user
				PCMInterfaces.IPCMUserManagement um = (PCMInterfaces.IPCMUserManagement) nso.Kernel.GetToolDescriptorInstance("UMS");
				lang = um.GetCurrentCulture().Name;
				// The full culture name (for example "de-DE") is used when a help folder exists
				// for it; otherwise the two-letter prefix ("de") is used. The result is "EN" only
				// when lang is still empty.
				if (!Directory.Exists(Path.Combine(Path.Combine(ConnectivityPackagePath, HELP_FILE_PATH),lang )))
					lang = um.GetCurrentCulture().Name.Substring(0, 2);
			}
			catch
			{}

			if (lang == "")
				return "EN";
			else
				return lang;
		}

		/// <summary>
		/// Currently hard coded to IEC.  If other protocols are developed then changes to the
		/// GNSO should be made to cover new strandards and this method added to dynamically determine
		/// the IEIdentification standard.
		/// </summary>
		private string GetStandard()
		{
			return "IEC";
		}

		/// <summary>
		/// Used to disable/enable components that require either an online or offline 
		/// communication path
		/// </summary>
		private void ChangeOnlineOffline(bool onlineSelected)
		{
			onlinePathSelected = onlineSelected;

			// Choosing one path marks the other path as not initialized.
			if ( onlinePathSelected )
			{
				OfflinePathNotInitialized=true;
			}
			else
			{
				OnlinePathNotInitialized=true;
			}
		}

		/// <summary>
		/// Sets the help used by a component which is using wizard control in framehost.
		/// </summary>
		private void SetWizardControlHelp(String helpFile, HelpNavigator helpNavigator, string helpKeyword)
		{
			Type ParentWizardType = parentWizard.GetType();

			// Call the SetWizardcontrol help only if both setter and getter methods
			// are available.

			if ( ParentWizardType.GetMethod("UnsetWizardControlHelp") != null  && 
				null != ParentWizardType.GetMethod("SetWizardControlHelp") )
			{
				// DeclaredOnly limits the call to methods declared on the parent wizard's own
				// runtime type, not inherited ones.
				BindingFlags bindingFlags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public 
					| BindingFlags.NonPublic| BindingFlags.InvokeMethod;

				object [] param = {helpFile, helpNavigator, helpKeyword};

				ParentWizardType.InvokeMember("UnsetWizardControlHelp", bindingFlags, null,parentWizard,null); 
				ParentWizardType.InvokeMember("SetWizardControlHelp", bindingFlags, null,parentWizard,param); 
			}
		}
		
		/// <summary>
		/// Unsets. We will be setting when we go to next screen.
		/// </summary>
		private void UnsetWizardControlHelp()
		{
			Type ParentWizardType = parentWizard.GetType();

			if ( ParentWizardType.GetMethod("UnsetWizardControlHelp") != null )
			{
				BindingFlags bindingFlags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public 
					| BindingFlags.NonPublic | BindingFlags.InvokeMethod;

				ParentWizardType.InvokeMember("UnsetWizardControlHelp", bindingFlags, null,parentWizard,null); 
			}
		}


        private string remove_tabs(string t_text)
        {
            return t_text.Replace("\t", "");
        }

        /// <summary>
        /// Dial-up detection of the parent is not supported; always returns false.
        /// </summary>
        private bool IsParentVLDialup(IPCMNavigatorStructureObject selectedNso)
        {
            return false;
        }


        #region FTP Client

        private static int BLOCK_SIZE = 512;

        /// <summary>
        /// Turn debug mode on or off. Debug MUST be turned on when used by other classes.
        /// </summary>
        /// <param name="debugOn">True to turn on debugging output to output window</param>
        private void SetDebugMode( bool debugOn )
        {
            if ( debugOn )
                debug = true;
            else
                debug = false;
        }

        /// <summary>
        /// Setup a tcp connection to the FTP server for commands
        /// </summary>
        /// <param name="ip">IP address</param>
        private void ConnectToDongle( string ip )
        {
            //Create the clientSocket
            clientSocket = new Socket(AddressFamily.InterNetwork,
                SocketType.Stream, ProtocolType.Tcp );

            // Create IPEndPoint used to connect to server on the remote port
            IPEndPoint ep = new IPEndPoint( IPAddress.Parse(ip), remotePort );

            try
            {
                clientSocket.Connect( ep );
            }
            catch ( Exception )
            {
				throw new IOException("Couldn't connect to remote server");
			}

            ReadFTPReply();

            // 220 is the greeting of a ready server. On any other code the connection is closed
            // before throwing with the server's text after the code.
            if ( retValue != 220 )
            {
                FTPClose();
                throw new IOException(reply.Substring(4));
            }

            if ( debug ) 

                nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("Connected to " + ip);
        }

        /// <summary>
        /// Ftp authentication
        /// </summary>
        /// <param name="username">username to use</param>
        /// <param name="pass">password to use</param>
        private void FTPAuthentication( string username, string pass )
        {
            if ( debug )

                nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("USER " + username );

            SendFTPCommand( "USER " + username );

            // 230 after USER means login is complete without a password. 331 asks for PASS, and
            // 202 after PASS is also accepted.
            if ( retValue != 331 && retValue != 230 )
            {
                throw new IOException(reply.Substring(4));
            }

            if ( retValue != 230 )
            {
                if ( debug ) 
                    nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("PASS xxx");

                SendFTPCommand( "PASS " + pass );

                if ( retValue != 230 && retValue != 202 )
                {
                    throw new IOException(reply.Substring(4));
                }
            }
        }

        /// <summary>
        /// Set transfer mode
        /// </summary>
        /// <param name="mode">true for Binary Mode; false for Ascii Mode</param>
        private void SetBinaryMode( bool mode )
        {
            if ( mode )
            {
                SendFTPCommand( "TYPE I" );
            }
            else
            {
                SendFTPCommand( "TYPE A" );
            }
            
            if ( retValue != 200 )
            {
                throw new IOException(reply.Substring(4));
            }
        }

        /// <summary>
        /// Download a file from the server
        /// </summary>
        /// <param name="remFileName">file to get on server</param>
        /// <param name="locFile">local filename</param>
        /// <param name="resume">resume try true/false</param> 
        private void FTPDownload( string remFileName, string locFile, bool resume )
        {
            string fileName = locFile;
            // Binary mode is set first so the downloaded bytes are written unchanged.
            SetBinaryMode( true );

            if ( fileName.Equals( "" ) )
            {
                fileName = remFileName;
            }

            // FileMode.Open needs an existing file, so a missing file is created empty first.
            if ( !File.Exists( fileName ) )
            {
                Stream st= File.Create( fileName );
                st.Close();
            }

            System.IO.FileStream output = new System.IO.FileStream( fileName, FileMode.Open );
            if ( debug ) 
                nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("File stream open");

            try
            {
                CreateDataSocket();
            }
            catch
            {
                output.Close();
                throw;
            }

            long offset = 0;
            if ( resume )
            {
                offset = output.Length;
                if ( offset > 0 )
                {
                    SendFTPCommand( "REST " + offset );

                    // Only a 350 reply confirms the restart point. Any other code sets offset back
                    // to 0, so the file is written from its start.
                    if ( retValue != 350 )
                    {
                        //Server dosent support resuming
                        offset = 0;
                    }
                }
                if ( offset > 0 )
                {
                    if ( debug )
                    {
                        nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("seeking to " + offset);
                    }
                    long npos = output.Seek( offset, SeekOrigin.Begin );

                    if ( debug ) 
                        nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("new pos=" + npos);
                }
            }

            // Without a restart point the file is written from its start, so older bytes past the
            // new end are dropped.
            if ( offset == 0 )
                output.SetLength( 0 );

            SendFTPCommand( "RETR " + remFileName );

            // 125 and 150 both mean the transfer is starting; anything else aborts before any data
            // is read.
            if ( retValue != 150 && retValue != 125 )
            {
                output.Close();
                throw new IOException(reply.Substring(4));
            }

            // The data connection has no length header. The transfer ends when Receive returns 0
            // after the server closes its side, and the zero-length write before the break has no
            // effect.
            while ( true )
            {
                bytes = dataSocket.Receive( buffer, buffer.Length, 0 );
                output.Write( buffer, 0, bytes );

                if ( bytes <= 0 )
                {
                    break;
                }
            }

            output.Close();
            if ( debug ) 
                nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("File stream closed");

            // The data socket is closed before the final reply is read. The 226/250 completion
            // reply follows the end of the data transfer.
            if ( dataSocket.Connected )
            {
                dataSocket.Close();
                dataSocket = null;

                if ( debug ) 
                {
                    nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("Data socket closed");
                }
            }

            ReadFTPReply();

            if ( retValue != 226 && retValue != 250 )
            {
                throw new IOException(reply.Substring(4));
            }
        }

        /// <summary>
        /// Close the ftp connection
        /// </summary>
        private void FTPClose()
        {
            if ( clientSocket != null )
            {
                SendFTPCommand( "QUIT" );
            }

            Cleanup();

            if( debug ) 
                nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("Closed");
        }

        /// <summary>
        /// Read the status codes
        /// </summary>
        private void ReadFTPReply()
        {
            reply = ReadFTPLine();
			retValue = Int32.Parse(reply.Substring(0, 3));
        }

        /// <summary>
        /// Cleanup before exiting program
        /// </summary>
        private void Cleanup()
        {
            ftpKept = "";

            if ( dataSocket != null ) 
            {
                dataSocket.Close();
                dataSocket = null;
            }

            if ( clientSocket != null )
            {
                clientSocket.Close();
                clientSocket = null;

                if ( debug ) 
                    nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("Socket closed");
            }
        }

        /// <summary>
        /// Read ftp server responses
        /// </summary>
        private string ReadFTPLine()
        {
            string retStr = ftpKept;

            // The socket is read only when the text kept from an earlier receive holds no
            // complete line. Reading stops at the first receive that returns less than a full
            // buffer.
            while( retStr.IndexOf( '\n' ) < 0 )
            {
                bytes = clientSocket.Receive( buffer, buffer.Length, 0 );
                retStr += ASCII.GetString( buffer, 0, bytes );

                if ( bytes < buffer.Length )
                {
                    break;
                }
            }

            // One receive can hold several replies, such as the 125 and the 226 of a small
            // download, so only the first line is taken and the rest is kept for the next call.
            // The '\r' stays on the line and so appears in reply.Substring(4).
            char [] seperator = {'\n'};
            string[] replyLines = retStr.Split( seperator, 2 );
            retStr = replyLines[0];
            ftpKept = replyLines.Length > 1 ? replyLines[1] : "";

            // A fourth character other than a space marks a continuation line of a multi-line
            // reply (for example "220-"), so the next line is read until a line with "NNN "
            // arrives. A shorter line followed by more text is a continuation line too.
            if ( ( retStr.Length < 4 && ftpKept.Length > 0 ) || !retStr.Substring(3, 1).Equals( " " ) ) 
            {
                return ReadFTPLine();
            }

            if ( debug ) 
            {
                nso.Kernel.Navigator.OutputWindow.AddPane().OutputText(retStr);
            }

            return retStr;
        }

        /// <summary>
        /// Send a ftp command to the server
        /// </summary>
        /// <param name="command">command to send</param>
        private void SendFTPCommand( string command )
        {
            // CR and LF are stripped so a value cannot end the command line early. Exactly one
            // CRLF is then appended.
            if ( command != null )
                command = command.Replace( "\r", "" ).Replace( "\n", "" );

            Byte[] cmdBytes = Encoding.ASCII.GetBytes( (command + "\r\n").ToCharArray() );
            clientSocket.Send( cmdBytes, cmdBytes.Length, 0);
            // Every command reads its reply right away, so retValue and reply always describe the
            // last command sent. Callers check retValue right after each call.
            ReadFTPReply();
        }

        /// <summary>
        /// Initiate the data socket to be used with the ftp connection
        /// </summary>
        private void CreateDataSocket()
        {
            SendFTPCommand( "PASV" );

            if ( retValue != 227 )
            {
                throw new IOException(reply.Substring(4));
            }

            int index1 = reply.IndexOf('(');
            int index2 = reply.IndexOf(')');
            string ipData = reply.Substring( index1+1, index2-index1-1 );
            int [] parts = new int[6];
            int len = ipData.Length;
            int partCount=0;
            string buf = "";

            // Digits are collected until a comma or the end of the text. Each completed number is
            // stored in parts, and any other character makes the reply malformed.
            for (int i=0; i<len && partCount<=6; i++)
            {
                char ch = Char.Parse( ipData.Substring(i, 1) );
                if ( Char.IsDigit( ch ) )
                    buf += ch;
                else if ( ch != ',' )
                {
                    throw new IOException("Malformed PASV reply: " + reply);
                }
                if ( ch == ',' || i+1 == len )
                {
                    try
                    {
                        parts[partCount++] = Int32.Parse(buf); 
                        buf="";
                    }
                    catch ( Exception )
                    {
                        throw new IOException("Malformed PASV reply: " + reply);
                    }
                }
            }

            string ipAddress = parts[0] + "." + parts[1] + "."+ parts[2] + "." + parts[3];
            int port = (parts[4] << 8) + parts[5];

            dataSocket = new Socket(AddressFamily.InterNetwork,SocketType.Stream, ProtocolType.Tcp );
            IPEndPoint ep = new IPEndPoint( IPAddress.Parse(ipAddress), port );

            try
            {
                dataSocket.Connect( ep );

                if ( debug ) 
                    nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("Data Socket connected");
            }
            catch ( Exception )
            {
                throw new IOException("Can't connect to remote server");
            }
        }

        #endregion

        /// <summary>
        /// References are dropped before the form itself is disposed; it runs only through an
        /// IDisposable reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            nso = null;
            communicationWizard = null;
            communicationWrapper = null;
            parentWizard = null;
            Dispose();
        }

        /// <summary>
        /// One static manager serves all instances and reads texts from the resources embedded in
        /// this assembly.
        /// </summary>
        static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("ObjectTypeWizard.Dyn_WizardUITexts",System.Reflection.Assembly.GetExecutingAssembly());

	}
}
