/*
 * Reads identification values and configuration data from a device into the wizard form and the
 * current object type. ReadIEDIdentificationParameters opens a session and runs up to three
 * parameter reads in a row: type, then revision, then order number. Each read is started, then
 * awaited on mre while event handlers fill jobStatus and jobDesc. ReadMMIFileFromIED takes one of
 * two routes: an FTP download imported as a file, or two file jobs over a session whose results
 * become channel mappings passed to the object type. The file handlers at the end store
 * fileJobStatus and fileJobDesc and set mre; the waiting code must reset mre before each job. The
 * sIED value set by the first method later selects the channel map used by the second.
 */
namespace ObjectTypeWizard
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Text;
	using System.Windows.Forms;

	using Crownwood.DotNetMagic.Forms;

	using DRAVEVIO.PCM.PCMInterfaces;
	using DRAVEVIO.PCM.PCMInterfaces.Communication;	
	using DRAVEVIO.PCM.PCMConfigurationWizard;	// 24.01.04 - beta 7		
	using DRAVEVIO.PCM.Communication;
	using DRAVEVIO.PCM.Data.EnumTypes;
	using DRAVEVIO.PCM.Utility.Exceptions;
	
	// 25.04.02 Changed to Crownwood Magic dialog wizard
	public partial class ObjectTypeWizardMain : WizardDialog, IPCMConfigurationWizard // 24.01.04 - beta 7	
	{	
		/// <summary>
		/// Reads up to three identification values in one session and writes them into the form;
		/// each step runs only if the previous one finished, and every exit path calls EndSession.
		/// Each step starts a parameter read job, waits on mre, then branches on jobStatus, which
		/// the handlers registered below must set together with jobDesc.
		/// </summary>
		private void ReadIEDIdentificationParameters()
		{
			// A new wrapper and session are created on every call, replacing any earlier
			// communicationWrapper.
			communicationWrapper	= new PCMCommunicationWrapper();
			communicationWrapper.BeginSession( nso, "127.0.0.1", "ObjectTypeWizard", "xx" );
			// Handlers are registered before any job starts, so the completion of the first read
			// cannot arrive unobserved.
			communicationWrapper.PCMParameterJobReadyEventHandler	= new PCMParameterJobReadyEvent( ParameterJobReadyEvent );
			communicationWrapper.PCMParameterJobStatusEventHandler	= new PCMParameterJobStatusEvent( ParameterStatusEvent );			
			// If the dial-up state cannot be determined, the exception is swallowed and the
			// direct-link timings are used.
			bool bIED_dialup = false;
			try
			{
				bIED_dialup = IsParentVLDialup( nso );
			}
			catch
			{
			}
			// First read: the single parameter "F", whose trimmed value becomes sIED;
			// ReadMMIFileFromIED later checks that value by prefix.
			PCMParameterDescription[] typeParameter = new PCMParameterDescription[1];
			typeParameter[0] = new PCMParameterDescription("F");
			// mre must be reset before the job starts; otherwise a signal left from an earlier job
			// would end the wait at once with stale jobStatus and jobDesc.
			mre.Reset();
			// The wait below matches the retry budget: 10 retries × 3000 ms = 30000 ms on a direct
			// link, and 9 × 10000 ms = 90000 ms on dial-up.
			communicationWrapper.RetryCount		= 10;
			communicationWrapper.RetryDelay		= 3000;
			if (bIED_dialup)
				{
					communicationWrapper.RetryCount		= 9;
					communicationWrapper.RetryDelay		= 10000; 				
				}
			communicationWrapper.StartParameterReadJob( typeParameter, ParameterJobControl.Secondary );
		    // typeRead stays false when the timeout expires before mre is set, which leads to the
		    // timeout message.
		    bool typeRead = false;
		    if (bIED_dialup)
				typeRead = mre.WaitOne(90000, false);
			else
				typeRead = mre.WaitOne(30000, false);
			// Between jobs the wrapper is left at one attempt with a 1 ms delay, so any other
			// transfer through it is not retried.
			communicationWrapper.RetryCount		= 1; 
			communicationWrapper.RetryDelay		= 1; //No retry file transfer 
			if( typeRead )
			{
				// Only Finished continues; Failed and any other status end the session, show the
				// communication error and return.
				switch(jobStatus)
				{
					case ParameterJobStatus.Failed:
						communicationWrapper.EndSession();
						MessageBox.Show( this, communicationFailed, resourceManager.GetString("commError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
						return;				
					case ParameterJobStatus.Finished:
						try
						{
							// jobDesc[0] holds the answer to the single requested parameter. Any
							// exception here or in the following calls reaches the catch and shows
							// the type scan failure.
							sIED			= jobDesc[0].Value.ToString().Trim();
							// Order number selections and fields are cleared before the new type's
							// data is loaded, then re-enabled, so the form offers only choices for
							// the type just read.
							ClearOrderNumberCompoSelections();
							ClearOrderNumberTextFields();
							GetIEDTypesFromTheIEDObject(); // 09.11.06 - rev. 1.6
							ProcessXML();	
							EnableOrderNumberCompoSelections();
							FeederTerminalTypeTextBox.Text = sIED;
						}
						catch
						{
							communicationWrapper.EndSession();
							MessageBox.Show( this, resourceManager.GetString("iedTypeScanFail"), resourceManager.GetString("scanCompleteError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
							return;
						}
						break;
					default:
						communicationWrapper.EndSession();
						MessageBox.Show( this, communicationFailed, resourceManager.GetString("commError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
						return;				
				}	
			}
			else
			{
				communicationWrapper.EndSession();	
				MessageBox.Show( this, timeOut, resourceManager.GetString("commError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
				return;
			}
			
			// The second read runs only when asIEDIdentificationParameters has entries, and it
			// requests only the first name in that array. When the array is empty, flow goes to
			// the final else branch, which ends the session.
			if (asIEDIdentificationParameters.Length > 0)
			{
				PCMParameterDescription[] revisionParameter = new PCMParameterDescription[1];
				revisionParameter[0] = new PCMParameterDescription(asIEDIdentificationParameters[0]);
				mre.Reset();
				communicationWrapper.RetryCount		= 10;
				communicationWrapper.RetryDelay		= 3000;
				if (bIED_dialup)
					{
						communicationWrapper.RetryCount		= 9;
						communicationWrapper.RetryDelay		= 10000; 				
					}
				communicationWrapper.StartParameterReadJob( revisionParameter, ParameterJobControl.Secondary );
				bool revisionRead = false;
			    if (bIED_dialup)
					revisionRead = mre.WaitOne(90000,false);
				else
					revisionRead = mre.WaitOne(30000,false);
				communicationWrapper.RetryCount		= 1; 
				communicationWrapper.RetryDelay		= 1; //No retry file transfer 		
				if( revisionRead )
				{
					switch(jobStatus)
					{
						case ParameterJobStatus.Failed:
							communicationWrapper.EndSession();
							MessageBox.Show( this, communicationFailed, resourceManager.GetString("commError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
							return;				
						case ParameterJobStatus.Finished:		
							try
							{
								// The array gets one slot more than the parameter list. Slot 0
								// takes this revision value and slot 1 is filled by the order
								// number read below; for example, one parameter name gives a
								// two-slot array.
								asIEDIdentificationParameterValues = new String[asIEDIdentificationParameters.Length + 1];
								asIEDIdentificationParameterValues[0]	= jobDesc[0].Value.ToString().Trim();
								SetIdentificationParameters();
							}
							catch
							{
								communicationWrapper.EndSession();
								MessageBox.Show( this, resourceManager.GetString("iedRevisionScanFail"), resourceManager.GetString("scanCompleteError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
								return;
							}
							break;
						default:
							communicationWrapper.EndSession();
							MessageBox.Show( this, communicationFailed, resourceManager.GetString("commError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
							return;
					}
				}
				else
				{
					communicationWrapper.EndSession();
					MessageBox.Show( this, timeOut, resourceManager.GetString("commError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}						
			}
				
			// The third read runs only when a revision step took place and
			// SWRevisionInfoLabel.Text contains "3.5" at an index above zero; otherwise the else
			// branch closes the session.
			if (asIEDIdentificationParameters.Length > 0 && (SWRevisionInfoLabel.Text.IndexOf("3.5") > 0))
			{
				PCMParameterDescription[] orderNumberParameter = new PCMParameterDescription[1];
				// Unlike the first two steps, failures in this step use break rather than return.
				// Nothing follows the if/else, so the method ends either way.
				orderNumberParameter[0] = new PCMParameterDescription("1V6");
				mre.Reset();
				communicationWrapper.RetryCount		= 10;
				communicationWrapper.RetryDelay		= 3000;
				if (bIED_dialup)
					{
						communicationWrapper.RetryCount		= 9;
						communicationWrapper.RetryDelay		= 10000; 				
					}
				communicationWrapper.StartParameterReadJob( orderNumberParameter, ParameterJobControl.Secondary );
				bool orderNumberRead = false;
			    if (bIED_dialup)
					orderNumberRead = mre.WaitOne(90000,false);
				else
					orderNumberRead = mre.WaitOne(30000,false);
				communicationWrapper.RetryCount		= 1; 
				communicationWrapper.RetryDelay		= 1; //No retry file transfer 				
				if( orderNumberRead )
				{
					switch( jobStatus )
					{
						case ParameterJobStatus.Failed:
							communicationWrapper.EndSession();
							MessageBox.Show( this, communicationFailed, resourceManager.GetString("commError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
							break;
						case ParameterJobStatus.Finished:
							try
							{
								// Fills slot 1 of the array sized in the revision step.
								asIEDIdentificationParameterValues[1]	= jobDesc[0].Value.ToString().Trim();
								// Fields and selections are enabled before
								// SetOrdernumberParameters runs. When it returns true, both are
								// disabled again; otherwise only the text fields are, leaving the
								// selections open to the user.
								EnableOrderNumberTextFields();
								EnableOrderNumberCompoSelections();
								if (SetOrdernumberParameters())
									{
										DisableOrderNumberTextFields();
										DisableOrderNumberCompoSelections();
									}
								else
									DisableOrderNumberTextFields();
								// On success the session ends here, since no later step uses it.
								communicationWrapper.EndSession();
							}
							catch
							{
								communicationWrapper.EndSession();
								MessageBox.Show( this, resourceManager.GetString("iedOrdernumberScanFail"), resourceManager.GetString("scanCompleteError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
								return;
							}
							break;
						default:
							communicationWrapper.EndSession();
							MessageBox.Show( this, communicationFailed, resourceManager.GetString("commError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
							break;							
					}
				}
				else
				{
					communicationWrapper.EndSession();
					MessageBox.Show( this, timeOut, resourceManager.GetString("commError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
			}
			else // 1. page 3.0 type. 
			{
				// Reached when there is no order number step, so the session opened at the start
				// is closed here.
				communicationWrapper.EndSession();
			}
		}		

		

	
		/// <summary>
		/// Loads a device configuration by one of two routes, chosen by whether GetProtocol(nso)
		/// starts with "IEC61850". That route logs in over FTP, downloads a file into the
		/// imported-CID folder and passes it to ImportFile. The other route reads two files over a
		/// session, parses the second into channel mappings, and hands these with the saved mimic
		/// path to ImportConfigurationFromWizard. Progress is shown in the
		/// MMIFileDownloadResultLabel controls and by enabling or disabling ReadMMIFileButton.
		/// </summary>
		private void ReadMMIFileFromIED()
		{			
			bool NDDService = false;
			string ConfigurationPath = "";	// 24.07.12 - 0220

			// With no data location set, the folder is built in the executing assembly's folder.
			if (PCMDataLocation!="")
				ConfigurationPath        = Path.Combine(Path.Combine(PCMDataLocation, "FIConPackImportedCID"), "spazc40x.cid");	// 24.01.04 - beta 7			
			else
				ConfigurationPath        = Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "FIConPackImportedCID"), "spazc40x.cid");	// 24.01.04 - beta 7	
			
			string ip		= "";
			string	username	= "<username>";
			string	password	= "<password>";
			
			// All result labels are blanked first so that text from a previous run does not
			// remain. Update repaints each label at once, before the blocking work below.
			MMIFileDownloadResultLabel.Text			= "";
			MMIFileDownloadResultLabel.Update();
			MMIFileDownloadResultLabel_2.Text		= "";
			MMIFileDownloadResultLabel_2.Update();	
			MMIFileDownloadResultLabel_3.Text		= "";
			MMIFileDownloadResultLabel_3.Update();
			MMIFileDownloadResultLabel_ok.Text		= "";
			MMIFileDownloadResultLabel_ok.Update();		
			MMIFileDownloadResultLabel_2_ok.Text	= "";
			MMIFileDownloadResultLabel_2_ok.Update();		

			if (GetProtocol(nso).StartsWith("IEC61850"))
				NDDService	= true;
			if (NDDService)
			{
				// Debug mode is switched on only when a kernel exists and reports debug mode
				// enabled.
				if (nso.Kernel != null && nso.Kernel.DebugModeEnabled) SetDebugMode(true);					
				try
				{
					// The address comes from the "IP" property of the Bay parent. A missing
					// property, or any exception during the lookup, shows the unknown-IP warning
					// and stops.
					if ( nso.Dso.GetParent( DataStructureType.Bay ).HasProperty("IP") )
					{	
 						ip	= (string)nso.Dso.GetParent( DataStructureType.Bay ).GetPropertyValue("IP");
					}
 					else
					{
						MessageBox.Show( this, resourceManager.GetString("unknownIP"), resourceManager.GetString("readConf"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
						return;
					}
				}
				catch
				{
						MessageBox.Show( this, resourceManager.GetString("unknownIP"), resourceManager.GetString("readConf"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
						return;
				}
					
				// Connecting to the IED
				try
				{
					// A failed connection calls Cleanup before returning; the earlier IP checks
					// return without it.
					ConnectToDongle( ip );
				}
				catch (Exception e)
				{
					MessageBox.Show( this, resourceManager.GetString("connectionFailed") + "\n" + e.Message, resourceManager.GetString("readConf"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
					Cleanup();
					return;
				}

				try
				{
					// Login first tries the fixed user name and password. If that throws, the user
					// is asked for credentials until a login succeeds or the dialog closes with
					// anything other than OK.
					FTPAuthentication( username, password );
				}
				catch (Exception e)
				{
					bool	again	= true;
					PasswordDialog aPasswordDialog = new PasswordDialog();
					aPasswordDialog.StartPosition = FormStartPosition.CenterParent;
					while(again)
					{	
						// again is cleared on each pass and set only when the typed credentials
						// fail, so a successful login leaves the loop. For example, one failed try
						// followed by a good one gives two dialog passes before the dialog is
						// disposed.
						again		= false;					

						aPasswordDialog.ShowDialog();
						if (aPasswordDialog.DialogResult == DialogResult.OK)
						{							
							try
							{
								FTPAuthentication( aPasswordDialog.GetUserName(), aPasswordDialog.GetPassword() );
							}
							catch
							{
								MessageBox.Show( aPasswordDialog, resourceManager.GetString("loginFailed") + "\n" + e.Message, resourceManager.GetString("readConf"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
								again	= true;
							}
						} 
						else
						{
							// Closing the dialog without OK ends the whole read: the dialog is
							// disposed, Cleanup runs, and nothing is downloaded.
							MessageBox.Show( aPasswordDialog, resourceManager.GetString("loginFailed") + "\n" + e.Message, resourceManager.GetString("readConf"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
							aPasswordDialog.Dispose();
							Cleanup();
							return;
						}
					}
					aPasswordDialog.Dispose();
				}

				try
				{
					// Makes sure the target folder exists and removes any previous copy of the
					// file, so the download writes a fresh one. Errors here are swallowed, and any
					// resulting problem surfaces in the download step.
					if (PCMDataLocation!="")
					{
						if (!Directory.Exists(Path.Combine(PCMDataLocation, "FIConPackImportedCID")))	// 24.01.04 - beta 7			
							Directory.CreateDirectory(Path.Combine(PCMDataLocation, "FIConPackImportedCID"));								// 24.01.04 - beta 7
					}
					else
					{
						if (!Directory.Exists(Path.Combine( Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "FIConPackImportedCID")))	// 24.01.04 - beta 7							
							Directory.CreateDirectory(Path.Combine( Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "FIConPackImportedCID"));				 // 24.01.04 - beta 7							
					}
					if (File.Exists( ConfigurationPath ))
						File.Delete( ConfigurationPath );					
				}
				catch
				{
				}

				try
				{
					// Downloads the remote file spazc40x.cid to ConfigurationPath and closes the
					// FTP connection; any exception reports the failure, marks the label and calls
					// Cleanup.
					FTPDownload( "spazc40x.cid", ConfigurationPath, false );		 // No control	
					FTPClose();
				}
				catch (Exception e)
				{	
					MessageBox.Show( this, resourceManager.GetString("getConfFailed") + "\n" + e.Message, resourceManager.GetString("readConf"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
					MMIFileDownloadResultLabel.Text = resourceManager.GetString("scanCompleteError");					
					Cleanup();
					return;
				}
				// ImportFile runs only after a successful download, and the read button is
				// disabled before it.
				MMIFileDownloadResultLabel_3.Text		= resourceManager.GetString("scanComplete");
				ReadMMIFileButton.Enabled = false;
				ImportFile( ConfigurationPath );
			}
			else
			{
				// Same dial-up check as in ReadIEDIdentificationParameters; a failure leaves the
				// direct-link timings.
				bool	bIED_dialup = false;
				try
				{
					bIED_dialup	= IsParentVLDialup( nso );
				}
				catch
				{
				}			

				// A fresh channel map is built for each read.
				channelMap = new MMI2ChannelMap();

				// use receives the release ID at the index of the first asSWRevisions entry equal
				// to SWRevision_TextBox.Text. It stays empty when nothing matches or when
				// asReleaseIDs is too short for that index.
				string	use = "";
				for ( int i=0; i<asSWRevisions.Length; i++ )
				{
					if (asSWRevisions[i].Equals(SWRevision_TextBox.Text))
					{
						if (asReleaseIDs.Length > i)
							use = asReleaseIDs[i];
						break;
					}
				}

				// The first three characters of sIED, together with use, select which entry is
				// loaded from ChannelNumbers.xml. For example, sIED starting "REF" with use "12"
				// loads the REF 3.5 map, while "REF" with use "7" shows the unsupported version
				// warning and returns. When sIED has fewer than three characters, no map is loaded
				// and the reads still go ahead.
				if ( sIED.Length > 2 )
				{
  				if ( sIED.Substring(0,3).Equals("REM") )
  				{
  					if ( use.Equals("7") )
  						channelMap.ProcessChannelMapFile( this.ConPackRootPath + "\\FI IED Common\\Configuration Wizard\\ChannelNumbers.xml", "REM", "2.5" );
  					else
  					{
  						MessageBox.Show( this, resourceManager.GetString("unsupportedVersion"), resourceManager.GetString("readIDParams"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
  						return;
  					}
  				}
  				else if ( sIED.Substring(0,3).Equals("REF") )
  				{
  					if ( use.Equals("5") )
  						channelMap.ProcessChannelMapFile( this.ConPackRootPath + "\\FI IED Common\\Configuration Wizard\\ChannelNumbers.xml", "REF", "3.0" );
  					else if ( use.Equals("12") )
  						channelMap.ProcessChannelMapFile( this.ConPackRootPath + "\\FI IED Common\\Configuration Wizard\\ChannelNumbers.xml", "REF", "3.5" );
  					else
  					{
  						MessageBox.Show( this, resourceManager.GetString("unsupportedVersion"), resourceManager.GetString("readIDParams"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
  						return;
  					}
  				}
  				else if ( sIED.Substring(0,3).Equals("RET") )
  				{
  					if ( use.Equals("6") )
  						channelMap.ProcessChannelMapFile( this.ConPackRootPath + "\\FI IED Common\\Configuration Wizard\\ChannelNumbers.xml", "RET", "3.0" );
  					else
  					{
  						MessageBox.Show( this, resourceManager.GetString("unsupportedVersion"), resourceManager.GetString("readIDParams"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
  						return;
  					}
  				}
				else
				{
					MessageBox.Show( this, resourceManager.GetString("unsupportedType"), resourceManager.GetString("readIDParams"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
					return;
				}
				}

				MMIFileDownloadResultLabel.Text	= resourceManager.GetString("initConnection");
				MMIFileDownloadResultLabel.Update();
				
				// A new session is begun here, separate from the one
				// ReadIEDIdentificationParameters opened and ended.
				communicationWrapper	= new PCMCommunicationWrapper();
				communicationWrapper.BeginSession( nso, "127.0.0.1", "ObjectTypeWizard", "xx" );

 				// The mimic handlers serve the first file job only; they are replaced by the
 				// function block handlers before the second job starts.
 				communicationWrapper.PCMFileJobReadyEventHandler		= new PCMFileJobReadyEvent( MIMICFileJobReadyEvent );
 				communicationWrapper.PCMFileJobStatusEventHandler		= new PCMFileJobStatusEvent(MIMICFileStatusEvent);
				
 				// First file job: the mimic file, which MIMICFileJobReadyEvent delivers into
 				// fileJobDesc.
 				PCMFileDescription file_desc_mimic		= new PCMFileDescription( FileType.MMIMimicBinaryFile, "5" ); 			
				string mimicFilePath = "";
				
				try
				{
 					if (PCMDataLocation!="")
 						mimicFilePath        = Path.Combine(PCMDataLocation, "FIConPackImportedCID");
 					else
 						mimicFilePath        = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "FIConPackImportedCID");
 					if (!Directory.Exists(mimicFilePath))
 						Directory.CreateDirectory(mimicFilePath);
 					// If creating the folder throws, mimicFilePath may be left as a folder path or
 					// empty, and the save below then goes to that value.
 					mimicFilePath        = Path.Combine(mimicFilePath, "mimic.bin");
				}
				catch
				{
				}					
				
				// mre is reset and the retry budget set as in the parameter reads, but this wait
				// has no timeout. It returns only when a handler sets mre.
				mre.Reset();
				communicationWrapper.RetryCount		= 10;
				communicationWrapper.RetryDelay		= 3000;
				if (bIED_dialup)
					{
						communicationWrapper.RetryCount		= 9;
						communicationWrapper.RetryDelay		= 10000; 				
					}				
				communicationWrapper.StartFileReadJob(file_desc_mimic, FileJobControl.Secondary);
				bool success = mre.WaitOne();
				communicationWrapper.RetryCount		= 1; 
				communicationWrapper.RetryDelay		= 1; //No retry file transfer 				
				// Every outcome except a successfully saved file leaves mimicFilePath empty.
				if (success)
				{
					switch (fileJobStatus)
					{
						case FileJobStatus.Failed:
							// An empty mimicFilePath marks a missing mimic file. It is still passed to
							// the import below, because the function block read goes on
							// regardless.
							mimicFilePath		= "";
							MMIFileDownloadResultLabel.Text			= resourceManager.GetString("mimicscanCompleteError");									
							MMIFileDownloadResultLabel_ok.Text		= "";
							MMIFileDownloadResultLabel_ok.Update();							
							MMIFileDownloadResultLabel_2.Text		= "";
							MMIFileDownloadResultLabel_2.Update();							
							MMIFileDownloadResultLabel_2_ok.Text	= "";
							MMIFileDownloadResultLabel_2_ok.Update();	
							ReadMMIFileButton.Enabled				= true;
							break;
						case FileJobStatus.Finished:
							// save the file
							try
							{
								// Save writes the fileJobDesc stored by MIMICFileJobReadyEvent to
								// mimic.bin in the imported-CID folder.
								fileJobDesc.Save(mimicFilePath);
							}
							catch (Exception e)
							{
								// The exception is passed to a new PCMToolException without being
								// rethrown, and break leaves the switch with mimicFilePath empty.
								new PCMToolException(e);
								mimicFilePath = "";
								MMIFileDownloadResultLabel.Text			= resourceManager.GetString("mimicscanCompleteError");									
								MMIFileDownloadResultLabel_ok.Text		= "";
								MMIFileDownloadResultLabel_ok.Update();							
								MMIFileDownloadResultLabel_2.Text		= "";
								MMIFileDownloadResultLabel_2.Update();							
								MMIFileDownloadResultLabel_2_ok.Text	= "";
								MMIFileDownloadResultLabel_2_ok.Update();	
								ReadMMIFileButton.Enabled				= true;
								break;
							}
							MMIFileDownloadResultLabel.Text			= resourceManager.GetString("mimicDownload");
							MMIFileDownloadResultLabel_ok.Text		= "- " + resourceManager.GetString("ok");												
							MMIFileDownloadResultLabel.Update();						
							MMIFileDownloadResultLabel_ok.Update();						
							ReadMMIFileButton.Enabled				= false;
							break;
						default:
							mimicFilePath		= "";
							MessageBox.Show( this, communicationFailed, resourceManager.GetString("commError"), MessageBoxButtons.OK, MessageBoxIcon.Error );
							break;
					}
				}
				else
				{
					mimicFilePath		= "";
					MMIFileDownloadResultLabel.Text			= resourceManager.GetString("mimicscanCompleteError");									
					MMIFileDownloadResultLabel_ok.Text		= "";
					MMIFileDownloadResultLabel_ok.Update();					
					MMIFileDownloadResultLabel_2.Text		= "";
					MMIFileDownloadResultLabel_2.Update();					
					MMIFileDownloadResultLabel_2_ok.Text	= "";
					MMIFileDownloadResultLabel_2_ok.Update();	
					ReadMMIFileButton.Enabled				= true;
				}
					
				// Second file job: the same file type with "25". Its data is the function block
				// binary parsed below.
				PCMFileDescription file_desc_fb = new PCMFileDescription(FileType.MMIMimicBinaryFile, "25");	// 03.11.03 - rev. 1.28
				mre.Reset();
				communicationWrapper.RetryCount		= 10;
				communicationWrapper.RetryDelay		= 3000;
				if (bIED_dialup)
					{
						communicationWrapper.RetryCount		= 9;
						communicationWrapper.RetryDelay		= 10000; 				
					}				
				// The handlers are replaced before the job starts, so this job's events reach
				// FileJobReadyEvent and FileStatusEvent, which drive the function block progress
				// label.
				communicationWrapper.PCMFileJobReadyEventHandler		= new PCMFileJobReadyEvent(FileJobReadyEvent);
				communicationWrapper.PCMFileJobStatusEventHandler		= new PCMFileJobStatusEvent(FileStatusEvent);
				communicationWrapper.StartFileReadJob(file_desc_fb, FileJobControl.Secondary);								
				success = mre.WaitOne();
				communicationWrapper.RetryCount		= 1; 
				communicationWrapper.RetryDelay		= 1; //No retry file transfer 				
				if (success)
				{
					switch (fileJobStatus)
					{
						case FileJobStatus.Failed:
							communicationWrapper.EndSession();	
							MMIFileDownloadResultLabel_ok.Text		= "";
							MMIFileDownloadResultLabel_ok.Update();							
							MMIFileDownloadResultLabel_2.Text		= "";
							MMIFileDownloadResultLabel_2.Update();							
							MMIFileDownloadResultLabel_2_ok.Text	= "";
							MMIFileDownloadResultLabel_2_ok.Update();	
							MMIFileDownloadResultLabel.Text			= resourceManager.GetString("scanCompleteError");
							ReadMMIFileButton.Enabled				= true;						
							break;
						case FileJobStatus.Finished:
							// 2. Process the function block binary read from the IED
							try
							{
								ChannelParameterMappingStructure[] Channels;
								string[] ChannelMappings;
								// convert the binary file to char* for the analyzer
								ASCIIEncoding encoding = new ASCIIEncoding();
								// ASCIIEncoding turns each byte into one character, decoding bytes
								// above 0x7F as '?', to build the string passed to
								// MMIParser.ReadParameters.
								String FBData = new String(encoding.GetChars(fileJobDesc.Bytes));							
								MMIParser.ReadParameters(FBData, out Channels);
								// The parsed channels are translated through the map selected
								// earlier from sIED and use.
								channelMap.GetChannelBlockMappings(Channels, out ChannelMappings);
								
								Type type = null;
								try
								{
									if (nso != null)
									{
										// ImportConfigurationFromWizard is looked up by name at
										// run time on the actual class of nso.PCMObjectType. It is
										// called with nso, the channel mappings and mimicFilePath,
										// which may be empty.
										type = nso.PCMObjectType.GetType();
										if(type != null) 
											type.InvokeMember("ImportConfigurationFromWizard", System.Reflection.BindingFlags.InvokeMethod, null, nso.PCMObjectType, new Object [] { nso, ChannelMappings, mimicFilePath });
									}
								}										
								catch(Exception exc)
								{											
									// A failed import resets the labels and re-enables the button.
									// break leaves the switch, so the session is still closed at
									// the end of the branch.
									new PCMToolException(exc);
									MMIFileDownloadResultLabel.Text				= resourceManager.GetString("scanCompleteError");
									MMIFileDownloadResultLabel_ok.Text		= "";
									MMIFileDownloadResultLabel_ok.Update();									
									MMIFileDownloadResultLabel_2.Text		= "";
									MMIFileDownloadResultLabel_2.Update();									
									MMIFileDownloadResultLabel_2_ok.Text	= "";
									MMIFileDownloadResultLabel_2_ok.Update();	
									ReadMMIFileButton.Enabled				= true;
									break;
								}		
								MMIFileDownloadResultLabel_3.Text		= resourceManager.GetString("scanComplete");
								MMIFileDownloadResultLabel_3.Update();
							}
							catch
							{
								// Any other exception while parsing or mapping ends the session
								// and returns at once, skipping the final lines of the branch.
								communicationWrapper.EndSession();
								MMIFileDownloadResultLabel.Text					= resourceManager.GetString("iedConfScanFail");
								MMIFileDownloadResultLabel_ok.Text		= "";
								MMIFileDownloadResultLabel_ok.Update();								
								MMIFileDownloadResultLabel_2.Text		= "";
								MMIFileDownloadResultLabel_2.Update();								
								MMIFileDownloadResultLabel_2_ok.Text	= "";
								MMIFileDownloadResultLabel_2_ok.Update();	
								ReadMMIFileButton.Enabled				= true;
								return;
							}
							break;
						default:
							communicationWrapper.EndSession();
							MMIFileDownloadResultLabel.Text					= resourceManager.GetString("scanCompleteError");
							MMIFileDownloadResultLabel_ok.Text		= "";
							MMIFileDownloadResultLabel_ok.Update();							
							MMIFileDownloadResultLabel_2.Text		= "";
							MMIFileDownloadResultLabel_2.Update();							
							MMIFileDownloadResultLabel_2_ok.Text	= "";
							MMIFileDownloadResultLabel_2_ok.Update();	
							ReadMMIFileButton.Enabled				= true;
							break;
					}
				}
				else
				{
					communicationWrapper.EndSession();
					MMIFileDownloadResultLabel.Text					= resourceManager.GetString("scanCompleteError");
					MMIFileDownloadResultLabel_ok.Text		= "";
					MMIFileDownloadResultLabel_ok.Update();					
					MMIFileDownloadResultLabel_2.Text		= "";
					MMIFileDownloadResultLabel_2.Update();					
					MMIFileDownloadResultLabel_2_ok.Text	= "";
					MMIFileDownloadResultLabel_2_ok.Update();	
					ReadMMIFileButton.Enabled				= true;
				}
				// Reached by every path of this branch except the parse failure. The wrapper is
				// then set to null, so the next read creates a new one.
				communicationWrapper.EndSession();			
				communicationWrapper = null;
			}
		}


		/// <summary>
		/// Completion handler for the function block job. It records only a non-failed result: it
		/// marks the download ok, stores the status and description for the waiting code, and sets
		/// mre. A Failed completion is ignored here, because FileStatusEvent signals failure
		/// instead.
		/// </summary>
		private void FileJobReadyEvent(FileJobStatus status, PCMFileDescription description)
		{
			if (status != FileJobStatus.Failed)
			{
				MMIFileDownloadResultLabel_2.Text	= resourceManager.GetString("fbDownload");
				MMIFileDownloadResultLabel_2_ok.Text= "- " + resourceManager.GetString("ok");
				MMIFileDownloadResultLabel_2.Update();				
				MMIFileDownloadResultLabel_2_ok.Update();					
				fileJobStatus	= status;
				fileJobDesc		= description;
				mre.Set();
			}
		}


		/// <summary>
		/// Progress handler for the function block job. Each Executing event appends the next
		/// spinner character to label 2 and advances progressState from 0 to 3 and back; a Failed
		/// event records the status and sets mre, so the wait in ReadMMIFileFromIED returns.
		/// Starting at 0, four Executing events show "-", "\", "|", "/" and leave progressState at
		/// 0.
		/// </summary>
		private void FileStatusEvent(FileJobStatus status)
		{
			if (status == FileJobStatus.Executing)
			{
				switch (progressState)
				{
					case 0:
						MMIFileDownloadResultLabel_2.Text = resourceManager.GetString("fbDownload") + " -";
						progressState		= 1;
						break;
					case 1:
						MMIFileDownloadResultLabel_2.Text = resourceManager.GetString("fbDownload") + " \\";
						progressState		= 2;
						break;
					case 2:
						MMIFileDownloadResultLabel_2.Text = resourceManager.GetString("fbDownload") + " |";
						progressState		= 3;
						break;
					case 3:
						MMIFileDownloadResultLabel_2.Text = resourceManager.GetString("fbDownload") + " /";
						progressState		= 0;
						break;
					// An out-of-range progressState is reset to 0 without changing the label text.
					default:
						progressState		= 0;
						break;
				}
				MMIFileDownloadResultLabel_2.Update();
			}
			if (status == FileJobStatus.Failed)
			{
				fileJobStatus = status;				
				mre.Set();
			}
		}

		/// <summary>
		/// Completion handler for the mimic job. Like FileJobReadyEvent, it records only non-failed
		/// results and sets mre, but it leaves all label updates to ReadMMIFileFromIED.
		/// </summary>
		private void MIMICFileJobReadyEvent(FileJobStatus status, PCMFileDescription description)
		{
			if (status != FileJobStatus.Failed)
			{
				fileJobStatus	= status;
				fileJobDesc		= description;
				mre.Set();
			}
		}
		
	}
}
