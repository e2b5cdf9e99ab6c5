/*
 * Prepares the order-number page and the page sequence of a configuration wizard for one object,
 * whose data lives in nso.Dso. Init creates wizardXML from a type-specific hardware version
 * mappings file, creates orderNumber and picks a help file; ProcessXML reads the per-field values
 * from wizardXML and PopulateOrderNumberControls fills the combos, so both depend on Init having
 * run. Order numbers flow in two directions: stored IEDType and OrderNumber properties are split
 * into combo selections or text boxes, and SetObjectsOrderNumber writes the string assembled by
 * orderNumber back to the Dso. InitializeWizardPageArray merges imported communication pages into
 * a fixed page list, and each page's Enter handler resizes the form, sets button states and help
 * keywords. Flags such as OrderNumberNotInitialized and OfflinePathNotInitialized decide which
 * Enter calls reload data.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Threading;
using Microsoft.Win32;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Forms;
using Crownwood.DotNetMagic.Controls;

using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMConfigurationWizard;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.Utility.Logging;

namespace ObjectTypeWizard
{
	public partial class ObjectTypeWizardMain : WizardDialog, IPCMConfigurationWizard
	{
		#region Member functions

        /// <summary>
        /// This function gets the ordernumber and IEDType for the object from the db
        /// </summary>
        private void GetObjectOrderNumberParameters()
        {
            // o stays null when there is no Dso or no IEDType property, and then every control
            // keeps its current value.
            object o = null;
            if (nso.Dso != null && nso.Dso.HasProperty("IEDType"))
                o = nso.Dso.GetPropertyValue("IEDType");
            if (o != null)
            {
                string IEDType = o.ToString();
                FeederTerminalTypeTextBox.Text = IEDType;
                
                // OrderNumber is read without a HasProperty check, unlike IEDType above.
                o = nso.Dso.GetPropertyValue("OrderNumber");
                if (o != null)
                {
                    string orderNum = o.ToString();
                    // The stored order number starts with the IED type, so only the part after it
                    // is parsed. For example, a 7-character type and a 15-character order number
                    // pass an 8-character suffix. If the order number is not longer than the type,
                    // the combos are left untouched.
                    if (orderNum.Length > IEDType.Length)
                    {
                        int[] indexes;
                        // The six indexes are taken in this order: SW revision, functional level,
                        // HW number, auxiliary voltage, sensor support, display support. Note that
                        // sensor comes before display here.
                        orderNumber.GetComboSelectFromString(orderNum.Remove(0, IEDType.Length), out indexes); 
                        SWRevisionCombo.SelectedIndex = indexes[0];
                        FunctionalLevelFunCombo.SelectedIndex = indexes[1];
                        HWNumberCombo.SelectedIndex = indexes[2];
                        AuxiliarVoltageRangeCombo.SelectedIndex = indexes[3];
                        SensorSupportCombo.SelectedIndex = indexes[4];
                        DisplaySupportCombo.SelectedIndex = indexes[5];
                    }
                }
            }
        }

        /// <summary>
        /// This function combines order Number and then saves it into the dso
        /// </summary>
        /// <returns>returns true of false depending on the result</returns>
		private bool SetObjectsOrderNumber()
		{
			// The "R" test reads index 6, so the assembled string needs at least 7 characters, and
			// the inserts below need at least 13 or 12.
			String orderNumberString = orderNumber.Get();
            // Add "AR" number on the last position if the order number contains
            // an "R" meaning that AR file is used.
            if (orderNumberString.Substring(6, 1).Equals("R"))
            {// Hardware order number
                // With "R" at index 6 the "A" goes one position later than in the software case.
                // For a 14-character string without "R", inserting at 12 gives 15 characters with
                // "A" at index 12, the position SetOrderNumber removes when it reads a
                // 15-character number.
                orderNumberString = orderNumberString.Insert(13, "A");
            }
            else
            {// Software order number
                orderNumberString = orderNumberString.Insert(12, "A");
            }

            // The Dso is checked only after the string is built. On null a PCMToolMessage is
            // constructed and false is returned without writing anything.
            if (nso.Dso == null)
            {
                new PCMToolMessage(resourceManager.GetString("incompleteNso"),Category.ExceptionThrown);
                return false;
            }

            //Add order number to DB
            try
            {
                // Any exception thrown while setting the property is reported as an order number
                // conflict, and false is returned.
                nso.Dso.SetPropertyValue("OrderNumber", orderNumberString);
                return true;
            }
            catch
            {
                MessageBox.Show(resourceManager.GetString("orderNumberConflict"));
                return false;
            }
		}

        /// <summary>
        /// This function iniitializes the ordernumbers so that the parameter settings are shown properly
        /// </summary>
		private void InitializeOrderNumber()
		{
			// When there is no IEDType property, sIED keeps whatever value it already had; Init
			// presets it to "".
			if (nso.Dso != null && nso.Dso.HasProperty("IEDType"))
				sIED = nso.Dso.GetPropertyValue("IEDType").ToString();
			
			// All combos and texts are cleared before ProcessXML. PopulateOrderNumberControls
			// appends with AddRange, so repeated calls would otherwise duplicate the items.
			ClearOrderNumberTextFields();
			SWRevisionCombo.Items.Clear();
			FunctionalLevelFunCombo.Items.Clear();
			HWNumberCombo.Items.Clear();
			AuxiliarVoltageRangeCombo.Items.Clear();
			DisplaySupportCombo.Items.Clear();
			SensorSupportCombo.Items.Clear();
			SWRevisionCombo.Text = "";
			FunctionalLevelFunCombo.Text = "";
			HWNumberCombo.Text = "";
			AuxiliarVoltageRangeCombo.Text = "";
			DisplaySupportCombo.Text = "";
			SensorSupportCombo.Text = "";
			ClearOrderNumberInfoLabels();

			ProcessXML();

			// If nso.Dso is null, the first HasProperty call below throws and this outer catch
			// ends the method, leaving the fields cleared. Each inner catch lets a single failing
			// property be skipped without stopping the rest.
			try
			{
				try
				{
					FeederTerminalTypeTextBox.Text = sIED;
					
				}
				catch
				{
				}
				// The revision property name is built from the IED type, so each type reads its
				// own revision property.
				if (nso.Dso.HasProperty("Revision" + sIED))
				{
					try
					{
						SWRevision_TextBox.Text = nso.Dso.GetPropertyValue("Revision" + sIED).ToString();
					}
					catch
					{
					}
				}
				if (nso.Dso.HasProperty("FunctionalityLevel"))
				{
					try
					{
						FunctionalLevelTextBox.Text = nso.Dso.GetPropertyValue("FunctionalityLevel").ToString();
					}
					catch
					{
					}
				}
				if (nso.Dso.HasProperty("HardwareNumber"))
				{
					try
					{
						// Substring(1) drops the first character of the stored hardware number. An
						// empty value throws and is swallowed, leaving the box empty.
						HWNumberTextBox.Text = nso.Dso.GetPropertyValue("HardwareNumber").ToString().Substring(1);
					}
					catch
					{
					}
				}
				if (nso.Dso.HasProperty("AuxiliarVoltage"))
				{
					try
					{
						AuxiliarVoltageTextBox.Text = nso.Dso.GetPropertyValue("AuxiliarVoltage").ToString();
					}
					catch
					{
					}
				}
				if (nso.Dso.HasProperty("DisplaySupport"))
				{
					try
					{
						DisplaySupportTextBox.Text = nso.Dso.GetPropertyValue("DisplaySupport").ToString();
					}
					catch
					{
					}
				}
				if (nso.Dso.HasProperty("SensorSupport"))
				{
					try
					{
						SensorSupportTextBox.Text = nso.Dso.GetPropertyValue("SensorSupport").ToString();
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// This function creates new instances of all object created by the ObjectTypeWizardMain constructor
        /// </summary>
		private void Init()
		{

			//Presetting IED type.
			sIED = "";
			wizardXML = new WizardXML();	

			// Splitting on both separators and rejoining with backslashes drops the last two path
			// segments. For example, "C:\a\b\c" splits into C:, a, b, c and yields "C:\a".
			string[] fileNames = ConnectivityPackagePath.Split('\\', '/');
			if (fileNames.Length > 0)
						ConPackRootPath =  string.Join("\\", fileNames, 0, fileNames.Length-2);
			string type="";
			
			// The mapping file prefix is the first three characters of the object type name when
			// that name has at least 3 characters. Otherwise it comes from the IED type text box.
			if (nso.PCMObjectType.Name.Length > 2)
				type = nso.PCMObjectType.Name.Substring(0,3);
			else 
				type = FeederTerminalTypeTextBox.Text.Substring(0,3);
			// The mappings are read from ConnectivityPackagePath, not from ConPackRootPath. For
			// example, prefix "ABC" reads "ABCHWVersionMappings.xml".
			wizardXML.ProcessXML(Path.Combine(ConnectivityPackagePath, type + "HWVersionMappings.xml"));

			orderNumber = new OrderNumber();
			// One validity flag for each of seven order number fields, all starting invalid.
			ValidOrderNumberFields = new bool[7] {false, false, false, false, false, false, false};

			// The event is created unsignaled.
			mre = new ManualResetEvent(false);
			FeederTerminalTypeTextBox.Enabled = false;
			string filename = "";
			try
			{
				// The help file is looked up in this order: language with standard, language with
				// IEC, EN with standard, and EN with IEC. The last candidate is used even if it
				// does not exist.
				if (nso != null)
				{
					//Set help file path. This is done here so that it won't slow down application loading
					filename = Path.Combine(Path.Combine(Path.Combine(Path.Combine(ConnectivityPackagePath, HELP_FILE_PATH), GetLanguage()), GetStandard()), HELP_FILE_NAME);
					if (!File.Exists(filename))
					{
						filename = Path.Combine(Path.Combine(Path.Combine(Path.Combine(ConnectivityPackagePath, HELP_FILE_PATH), GetLanguage()), "IEC"), HELP_FILE_NAME);
						if (!File.Exists(filename))
						{
							filename = Path.Combine(Path.Combine(Path.Combine(Path.Combine(ConnectivityPackagePath, HELP_FILE_PATH), "EN"), GetStandard()), HELP_FILE_NAME);
						}
						if (!File.Exists(filename))
						{
							filename = Path.Combine(Path.Combine(Path.Combine(Path.Combine(ConnectivityPackagePath, HELP_FILE_PATH), "EN"), "IEC"), HELP_FILE_NAME);
						}
					}
				}
			}
			catch (Exception ex)
			{   
				// Any failure while building paths or checking files is wrapped in a
				// PCMToolException.
				throw new PCMToolException(ex);
			}

			// When nso is null, filename stays "" and that is assigned as the help namespace.
			helpProvider1.HelpNamespace = filename;
		}

		#region Methods called when wizard is initializing

        /// <summary>
        /// Reads the order number fields of the IED type sIED, with their descriptions, release IDs
        /// and identification parameters, from the hardware version mappings, then populates the combos
        /// </summary>
		private void ProcessXML()
		{
			// Each field's values and descriptions are read for the current sIED, so sIED must be
			// set before this call.
			wizardXML.ReadValues(sIED, "SWRevision", out asSWRevisions);
			wizardXML.ReadValues(sIED, "FunctionalLevelFun", out asFunctionalLevelFuns);
			wizardXML.ReadValues(sIED, "HWNumber", out asHWNumbers);
			wizardXML.ReadValues(sIED, "AuxiliarVoltageRange", out asAuxiliarVoltageRanges);
			wizardXML.ReadValues(sIED, "SensorSupport", out asSensorSupports);
			wizardXML.ReadValues(sIED, "DisplaySupport", out asDisplaySupports);
			wizardXML.ReadDescriptions(sIED, "SWRevision", out asSWRevisionDescriptions);
			wizardXML.ReadDescriptions(sIED, "FunctionalLevelFun", out asFunctionalLevelFunDescriptions);
			wizardXML.ReadDescriptions(sIED, "HWNumber", out asHWNumberDescriptions);
			wizardXML.ReadDescriptions(sIED, "AuxiliarVoltageRange", out asAuxiliarVoltageRangeDescriptions);
			wizardXML.ReadDescriptions(sIED, "SensorSupport", out asSensorSupportDescriptions);
			wizardXML.ReadDescriptions(sIED, "DisplaySupport", out asDisplaySupportDescriptions);
			// One release ID per software revision, in the same order.
			wizardXML.ReadField(sIED, "SWRevision", "ReleaseID", out asReleaseIDs);
			// Identification parameters for sIED are stored in asIEDIdentificationParameters.
			wizardXML.ReadParameter(sIED, out asIEDIdentificationParameters);
			// Fills the combos from the arrays just read; the caller is expected to have cleared
			// them first.
			PopulateOrderNumberControls();
		}

        /// <summary>
        /// Populates all combo controls
        /// </summary>
		private void PopulateOrderNumberControls()
		{
			// AddRange appends rather than replaces, which is why InitializeOrderNumber clears the
			// items first.
			AuxiliarVoltageRangeCombo.Items.AddRange(asAuxiliarVoltageRanges);
			FunctionalLevelFunCombo.Items.AddRange(asFunctionalLevelFuns);
			DisplaySupportCombo.Items.AddRange(asDisplaySupports);
			SensorSupportCombo.Items.AddRange(asSensorSupports);
			SWRevisionCombo.Items.AddRange(asSWRevisions);
			HWNumberCombo.Items.AddRange(asHWNumbers);
			// The arguments are in a different order from the combos: IED types, HW, SW, auxiliary
			// voltage, functional level, display, sensor. asIEDTypes is an ArrayList and is
			// converted to a string array.
			orderNumber.SetIdentityStrings((String[])asIEDTypes.ToArray(typeof(string)), asHWNumbers, asSWRevisions, asAuxiliarVoltageRanges, asFunctionalLevelFuns, asDisplaySupports, asSensorSupports);
			OrderNumberStringLabel.Text = resourceManager.GetString("ordernumber") + ":";
		}

        /// <summary>
        /// This function adds the WizardPages to the WizardControl. Communication WizardPages included
        /// </summary>
		private void AddWizardPagesToWizardControl()
		{
			// Clearing first lets this be called again without duplicating pages. Selecting index
			// 0 starts on OnlineOffline.
			wizardControl.WizardPages.Clear();
			wizardControl.WizardPages.AddRange(wizardPages);
			wizardControl.SelectedIndex = 0;
		}

        /// <summary>
        /// This function initializes the WizarPageOffsetArrays, wizardPages and importedWizardPages arrays
        /// </summary>
		private void InitializeWizardPageArray()
		{
            // The number of imported communication pages, N, decides the page layout and the
            // offset values.
            importedWizardPages = communicationWizard.GetWizardPages();
            numOfCommunicationWizardPages = importedWizardPages.Length;

			// N = 0 needs its own branch. The general formulas below would write index 0 twice and
			// set index 1 to -1, giving offline offsets {1,-1,1,0,0} instead of {0,0,1,0,0}.
			if (numOfCommunicationWizardPages == 0)
			{
				this.wizardPages = new WizardPage[5]{
                OnlineOffline,
				OrderNumberSelection, ImportARFile, MMIFileDownload, SetupComplete};
				WizardPageOfflineOffsetValues = new int[5] {0,0,0,0,0};
				WizardPageOnlineOffsetValues = new int[5] {0,1,0,0,0};
				WizardPageOfflineOffsetValues[2] = 1;
			}
			else
			{
				// Layout: OnlineOffline, then the N imported pages, then the four fixed pages. For
				// N = 2 the pages are 0 OnlineOffline, 1 and 2 imported, 3 OrderNumberSelection, 4
				// ImportARFile, 5 MMIFileDownload and 6 SetupComplete.
				this.wizardPages = new WizardPage[5 + importedWizardPages.GetLength(0)];
                wizardPages[0] = OnlineOffline;
				for(int i = 0; i < importedWizardPages.GetLength(0); i++)
                    wizardPages[i + 1] = importedWizardPages[i];
				wizardPages[importedWizardPages.GetLength(0) + 1] = OrderNumberSelection;
				wizardPages[importedWizardPages.GetLength(0) + 2] = ImportARFile;
				wizardPages[importedWizardPages.GetLength(0) + 3] = MMIFileDownload;
				wizardPages[importedWizardPages.GetLength(0) + 4] = SetupComplete;
				// The online offset is 1 only at OrderNumberSelection (index N+1). Every other
				// entry stays 0.
				WizardPageOnlineOffsetValues = new int[this.wizardPages.Length];
				WizardPageOnlineOffsetValues[numOfCommunicationWizardPages + 1] = 1;
				// For N = 2 the offline offsets are [0]=2, [2]=1, [3]=-3, [4]=1 and 0 elsewhere.
				// Index 0 and index N differ because N is at least 1 here.
				WizardPageOfflineOffsetValues = new int[this.wizardPages.Length];
				WizardPageOfflineOffsetValues[0] = numOfCommunicationWizardPages;
				WizardPageOfflineOffsetValues[numOfCommunicationWizardPages + 1] = (-numOfCommunicationWizardPages - 1);
				WizardPageOfflineOffsetValues[numOfCommunicationWizardPages] = 1;
				WizardPageOfflineOffsetValues[numOfCommunicationWizardPages + 2] = 1;
			}
			
		}
		#endregion Methods called when wizard is initializing

		/// <summary>
		/// This function is called when Setup revision is set.
		/// </summary>
		private void SetIdentificationParameters() 
		{
			// Index 0 of the identification parameter values is shown as the SW revision. The
			// result of SetObjectsOrderNumber is ignored.
			SWRevision_TextBox.Text = asIEDIdentificationParameterValues[0];
            SetObjectsOrderNumber();	
		}
	
        /// <summary>
        /// This function is called when Setup revision is set.
        /// </summary>
        private bool SetOrdernumberParameters()
        {
            bool success = true;
            // Index 1 is treated as the order number and must be exactly 15 characters.
            if (asIEDIdentificationParameterValues[1].Length == 15)
                success = SetOrderNumber(asIEDIdentificationParameterValues[1]);
            else 
            {
                MessageBox.Show(this, resourceManager.GetString("invalidNumber"),
                    resourceManager.GetString("readIDParams"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                     success = false;
            }

            // On failure the IED type comes from orderNumber and the revision from the parameters.
            // The order number is saved in either case, and its result does not change the
            // returned value.
            if (!success)
            {
                FeederTerminalTypeTextBox.Text = orderNumber.GetIEDType();
                SWRevision_TextBox.Text = asIEDIdentificationParameterValues[0];
            }
            SetObjectsOrderNumber();
            return success;
        }

        /// <summary>
        /// This function sets the ordernumber and checks for validity
        /// </summary>
        /// <param name="oNumber">ordernumber as a string</param>
        /// <returns>returns true if the ordernumber could be set properly otherwise the function returns false</returns>
		private bool SetOrderNumber(string oNumber)
		{
			// The text fields are cleared before any check, so even a null or invalid input leaves
			// them empty.
			ClearOrderNumberTextFields();
			
			string orderNum="";
			if (oNumber != null)
			{
				orderNum = oNumber;
			}
			else
				return false;

			// After removing index 12, the 14 characters are laid out as follows: 0–5 type base, 6
			// SW revision, 7 functional level, 8–10 HW number, 11 auxiliary voltage, 12 sensor, 13
			// display. For example, "ABCDEFGHIJKLMNO" becomes "ABCDEFGHIJKLNO": type base
			// "ABCDEF", SW "G", functional "H", HW "IJK", auxiliary "L", sensor "N", display "O".
			if (orderNum.Length == 15) // Update order number info with valid entered Order Number.
			{
				// Order number 15 char -> 14 char (for SPACom OrderNumber checking).
				orderNum = orderNum.Remove(12, 1); 

				string[] validHWNumbers;
				bool validHWNumber = false;
				// The IED type is chosen by the HW number. If "IJK" is listed among the HW numbers
				// of type base plus "R" ("ABCDEFR"), that type is used; otherwise the plain base
				// "ABCDEF" is used.
				wizardXML.ReadValues(orderNum.Substring(0,6) + "R", "HWNumber", out validHWNumbers);
				ArrayList alValidHWNum  = new ArrayList(validHWNumbers);
				if (alValidHWNum.Contains(orderNum.Substring(8,3)))
					validHWNumber = true;
				else
					validHWNumber = false;
				if (validHWNumber)
				{
					FeederTerminalTypeTextBox.Text = orderNum.Substring(0,6) + "R";
				}
				else
				{
					FeederTerminalTypeTextBox.Text = orderNum.Substring(0,6);
				}
				

				// Focusing each box raises its Enter handler, which selects all its text. Focus
				// ends on DisplaySupportTextBox.
				SWRevision_TextBox.Focus();
				SWRevision_TextBox.Text = orderNum[6].ToString();
				FunctionalLevelTextBox.Focus();
				FunctionalLevelTextBox.Text = orderNum[7].ToString();
				HWNumberTextBox.Focus();
				HWNumberTextBox.Text = orderNum.Substring(8,3);
				AuxiliarVoltageTextBox.Focus();
				AuxiliarVoltageTextBox.Text = orderNum[11].ToString();
				SensorSupportTextBox.Focus();
				SensorSupportTextBox.Text = orderNum[12].ToString();
				DisplaySupportTextBox.Focus();
				DisplaySupportTextBox.Text = orderNum[13].ToString();				
			}
			else
			{
				MessageBox.Show(this, resourceManager.GetString("invalidNumber"), resourceManager.GetString("objectTypeWizard"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

        /// <summary>
        /// This function changes the location of the wizard form on the Desktop
        /// </summary>
		private void InitializeLocation()
		{
			// The wizard form has been too far down -> change location (position).
			if ((this.DesktopLocation.Y - 50 ) > 0)
				this.DesktopLocation = new Point(this.DesktopLocation.X, this.DesktopLocation.Y - 50);
		}


		#region Methods set as delegates to wizard page events
		private void OrderNumberSelection_Enter(object sender, EventArgs e)
		{
			// This page uses 650x550, while the other pages shown here use 430x460.
			Size s = new Size(650,550);
			((WizardPage)sender).FindForm().Size = s;
			// A separate ResourceManager for this class supplies the help keywords; the
			// resourceManager field supplies the display texts.
			System.Resources.ResourceManager resMgrLocal = new System.Resources.ResourceManager(typeof(ObjectTypeWizardMain));
			string keyword = resMgrLocal.GetString("OrderNumberSelection.HelpKeyword");
			// The online branch runs only once: it disables manual entry and shows the scan
			// button. On later visits along the online path none of this block runs, and the
			// default keyword is kept.
			if (onlinePathSelected && OnlinePathNotInitialized)
			{
				ClearOrderNumberCompoSelections();
				ClearOrderNumberTextFields();
				ClearOrderNumberInfoLabels();
				DisableOrderNumberTextFields();
				DisableOrderNumberCompoSelections();

				ScanOrderNumberButton.Show();
				OrderNumberLabel.Text = resourceManager.GetString("scanOrderNumber");
				keyword = resMgrLocal.GetString("ReadMMIFileButton.HelpKeyword");
				OnlinePathNotInitialized = false;
			}
			else if (!onlinePathSelected)
			{
				// The offline type list and stored parameters are loaded only on the first offline
				// visit, but the fields are re-enabled on every visit.
				if (OfflinePathNotInitialized)
				{
					ClearOrderNumberCompoSelections();
					ClearOrderNumberTextFields();
					ClearOrderNumberInfoLabels();
					GetIEDTypesFromTheIEDObject();
					OfflinePathNotInitialized = false;

					GetObjectOrderNumberParameters();
				}
				EnableOrderNumberTextFields();
				EnableOrderNumberCompoSelections();
			
				ScanOrderNumberButton.Hide();
				OrderNumberLabel.Text = resourceManager.GetString("insertOrderNumber");
				SetWizardRelayImage();

				// OnlineOffline_Enter and MMIFileDownload_Enter set OrderNumberNotInitialized back
				// to true, so the order number is reinitialized after visiting either page.
				if (OrderNumberNotInitialized)
				{
					InitializeOrderNumber();
					OrderNumberNotInitialized = false;
				}
			}

			// Every control on the page gets the same keyword, so help is the same wherever focus
			// is.
			helpProvider1.SetHelpKeyword(OrderNumberSelection,keyword);
			helpProvider1.SetHelpKeyword(OrderNumberGroup,keyword);
			helpProvider1.SetHelpKeyword(panel12,keyword);
			helpProvider1.SetHelpKeyword(SWRevision_TextBox,keyword);
			helpProvider1.SetHelpKeyword(FunctionalLevelTextBox,keyword);
			helpProvider1.SetHelpKeyword(HWNumberTextBox,keyword);
			helpProvider1.SetHelpKeyword(AuxiliarVoltageTextBox,keyword);
			helpProvider1.SetHelpKeyword(SensorSupportTextBox,keyword);
			helpProvider1.SetHelpKeyword(DisplaySupportTextBox,keyword);
			helpProvider1.SetHelpKeyword(panel13,keyword);
			helpProvider1.SetHelpKeyword(FiederTerminalTypeCombo,keyword);
			helpProvider1.SetHelpKeyword(SWRevisionCombo,keyword);
			helpProvider1.SetHelpKeyword(FunctionalLevelFunCombo,keyword);
			helpProvider1.SetHelpKeyword(HWNumberCombo,keyword);
			helpProvider1.SetHelpKeyword(AuxiliarVoltageRangeCombo,keyword);
			helpProvider1.SetHelpKeyword(SensorSupportCombo,keyword);
			helpProvider1.SetHelpKeyword(DisplaySupportCombo,keyword);

			SetWizardControlHelp(helpProvider1.HelpNamespace, helpProvider1.GetHelpNavigator(OrderNumberSelection), keyword);

			parentWizard.EnableBackButton = Status.Yes;
			parentWizard.ShowFinishButton = Status.No;
			// Runs after the buttons are set, so the validity check can still change them.
			CheckAllOrderNumberFieldValidities();
		}
		
		private void SWRevision_TextBox_Enter(object sender, EventArgs e)
		{
			// Selecting all text on entry makes typing replace the whole field value.
			SWRevision_TextBox.SelectAll();
		}

		private void FunctionalLevelTextBox_Enter(object sender, EventArgs e)
		{
			FunctionalLevelTextBox.SelectAll();
		}
		
		private void HWNumberTextBox_Enter(object sender, EventArgs e)
		{
			HWNumberTextBox.SelectAll();
		}
		
		private void AuxiliarVoltageTextBox_Enter(object sender, EventArgs e)
		{
			AuxiliarVoltageTextBox.SelectAll();
		}
		
		private void SensorSupportTextBox_Enter(object sender, EventArgs e)
		{
			SensorSupportTextBox.SelectAll();
		}

		private void DisplaySupportTextBox_Enter(object sender, EventArgs e)
		{
			DisplaySupportTextBox.SelectAll();
		}

        private void OnlineOffline_Enter(object sender, EventArgs e)
        {
            parentWizard.Title = resourceManager.GetString("objectTypeWizard");

            Size s = new Size(430, 460);
            ((WizardPage)sender).FindForm().Size = s;

            SetWizardRelayImage();

            // Back is disabled because this is the first page.
            parentWizard.EnableBackButton = Status.No;
            parentWizard.EnableNextButton = Status.Yes;
            parentWizard.ShowFinishButton = Status.No;
            parentWizard.ShowNextButton = Status.Yes;
            parentWizard.ShowBackButton = Status.Yes;
			try 
			{
			    // Any exception from switching between online and offline is swallowed, and setup
			    // of this page continues.
			    ChangeOnlineOffline(OnlineConfigurationRadio.Checked);
			}
			catch
			{
			}

			parentWizard.AssignDefaultButton = true;
			OrderNumberNotInitialized = true;
            //Initialize helpkeywords
            System.Resources.ResourceManager resMgrLocal = new System.Resources.ResourceManager(typeof(ObjectTypeWizardMain));
            helpProvider1.SetHelpKeyword(OnlineOffline, resMgrLocal.GetString("OnlineOffline.HelpKeyword"));
            SetWizardControlHelp(helpProvider1.HelpNamespace, helpProvider1.GetHelpNavigator(OnlineOffline), helpProvider1.GetHelpKeyword(OnlineOffline));
        }

        private void MMIFileDownload_Enter(object sender, EventArgs e)
        {
            Size s = new Size(430, 460);
            ((WizardPage)sender).FindForm().Size = s;

            parentWizard.EnableBackButton = Status.Yes;
            parentWizard.EnableNextButton = Status.Yes;
            parentWizard.ShowNextButton = Status.Yes;
            parentWizard.ShowFinishButton = Status.No;

			parentWizard.AssignDefaultButton = true;
			OrderNumberNotInitialized = true;
            //Initialize helpkeywords
            System.Resources.ResourceManager resMgrLocal = new System.Resources.ResourceManager(typeof(ObjectTypeWizardMain));
            helpProvider1.SetHelpKeyword(MMIFileDownload, resMgrLocal.GetString("MMIFileDownload.HelpKeyword"));
            SetWizardControlHelp(helpProvider1.HelpNamespace, helpProvider1.GetHelpNavigator(MMIFileDownload), helpProvider1.GetHelpKeyword(MMIFileDownload));
        }

        private void ImportARFile_Enter(object sender, EventArgs e)
        {
            Size s = new Size(430, 460);
            ((WizardPage)sender).FindForm().Size = s;

            parentWizard.EnableBackButton = Status.Yes;
            parentWizard.EnableNextButton = Status.Yes;
            parentWizard.ShowNextButton = Status.Yes;
            parentWizard.ShowFinishButton = Status.No;
			parentWizard.AssignDefaultButton = true;
            // Initialize helpkeywords
            System.Resources.ResourceManager resMgrLocal = new System.Resources.ResourceManager(typeof(ObjectTypeWizardMain));
            helpProvider1.SetHelpKeyword(ImportARPanel, resMgrLocal.GetString("ImportARFile.HelpKeyword"));
            SetWizardControlHelp(helpProvider1.HelpNamespace, helpProvider1.GetHelpNavigator(ImportARPanel), helpProvider1.GetHelpKeyword(ImportARPanel));
			// Protocols starting with "IEC61850" get the CID-only import text; all other protocols
			// get the CID-or-AR text.
			if(GetProtocol(nso).StartsWith("IEC61850"))
			{
				ARInfoLabel.Text = resourceManager.GetString("importCID");
			}
			else
			{
                ARInfoLabel.Text = resourceManager.GetString("importCIDOrAR");
			}
        }

        private void SetupComplete_Enter(object sender, EventArgs e)
        {
            // As the last page, Next is hidden and Finish is shown. The form is not resized here.
            parentWizard.EnableBackButton = Status.Yes;
            parentWizard.ShowNextButton = Status.No;
            parentWizard.ShowFinishButton = Status.Yes;
			parentWizard.AssignDefaultButton = true;
            // Initialize helpkeywords
            System.Resources.ResourceManager resMgrLocal = new System.Resources.ResourceManager(typeof(ObjectTypeWizardMain));
            helpProvider1.SetHelpKeyword(SetupComplete, resMgrLocal.GetString("SetupCompletePanel.HelpKeyword"));
            SetWizardControlHelp(helpProvider1.HelpNamespace, helpProvider1.GetHelpNavigator(SetupComplete), helpProvider1.GetHelpKeyword(SetupComplete));
        }
		#endregion Methods set as delegates to wizard page events
		#endregion Member functions
	}
}
