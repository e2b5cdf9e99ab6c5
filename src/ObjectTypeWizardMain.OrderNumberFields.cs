using System;
using System.Collections.Generic;
using System.Text;
using DRAVEVIO.PCM.PCMConfigurationWizard;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.Data;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Resources;
using Crownwood.DotNetMagic.Forms;
using System.Xml.Schema;
namespace ObjectTypeWizard {
    // Main class
    public partial class ObjectTypeWizardMain : WizardDialog, IPCMConfigurationWizard {
        #region IPCMConfigurationWizard
        /// <summary>
        /// IPCMConfigurationWizard.GetWizardPages() Returns Wizardpages for this Wizard
        /// </summary>
        public WizardPage[] GetWizardPages() {
            
            // The page array must exist before the pages are added to the wizard control and
            // returned.
            InitializeWizardPageArray();
            AddWizardPagesToWizardControl();
            
            return wizardPages;
        }
        /// <summary>
        /// IPCMConfigurationWizard.SetWizardControl() Enable to set the IPCMConfigurationWizardControl. 
        /// </summary>
        /// <param name="wizardControl"></param>
        public void SetWizardControl(IPCMConfigurationWizardControl wizardControl) {
            parentWizard = wizardControl;
            // The handlers attach to the host wizard, so Next, Back and Finish on every page pass
            // through this class.
            parentWizard.NextClick += new CancelEventHandler(wizardControl_NextClick);
            parentWizard.BackClick += new CancelEventHandler(wizardControl_BackClick);
            parentWizard.FinishClick += new EventHandler(wizardControl_FinishClick);

            // The communication wizard shares the same host control.
            communicationWizard.SetWizardControl(parentWizard);
            // Finish stays hidden until a later page changes it.
            parentWizard.ShowFinishButton = Crownwood.DotNetMagic.Controls.Status.No;
        }

        /// <summary>
        /// IPCMConfigurationWizard.SetTargetObject() Enable to set the NavigatorStructureObject. 
        /// </summary>
        /// <param name="nso">The NavigatorStructureObject</param>
        public void SetTargetObject(IPCMNavigatorStructureObject nso) {
            this.nso = nso;
            // The data location is cached from the kernel before Init runs.
            this.PCMDataLocation = nso.Kernel.PCMDataLocation;
            // The target object is also forwarded to the communication wizard.
            communicationWizard.SetTargetObject(nso);
            // Set wizard title 
            if (nso.Caption != null)
                parentWizard.Title = nso.Caption + " " + resourceManager.GetString("wizard");
            // Start initialization
            Init();
        }



        #endregion

        /// <summary
        /// EventHandler for the "NextClick" event from the Wizard control.
        /// Opens Settings Wizard 
        /// </summary> 
        private void wizardControl_NextClick(object sender, CancelEventArgs e) {
            // Set ActiveSoftwareKey
            WizardControl sndr = (WizardControl)sender;
            UnsetWizardControlHelp();
            if (onlinePathSelected) {
                sndr.Title = resourceManager.GetString("onlineconfigurationwizard");
                // A target index between 2 and the number of imported pages falls inside the
                // imported pages, so the handler returns without cancelling and the wizard control
                // moves forward one page itself. Any other target is a jump by the online offset
                // table.
                int newIndex = wizardControl.SelectedIndex + WizardPageOnlineOffsetValues[wizardControl.SelectedIndex] + 1;
                if (newIndex > 1 && newIndex <= importedWizardPages.GetLength(0)) {
                    return;
                }
                // Each jump records the page it started from. The Back handler pops this stack to
                // return along the same path, so every jump must push exactly once.
                BackIndex.Push(wizardControl.SelectedIndex);
                // Cancelling the default move leaves only this offset jump. With an offset of 0
                // the wizard advances by one page, but the move is still recorded on BackIndex.
                sndr.SelectedIndex += 1 + WizardPageOnlineOffsetValues[wizardControl.SelectedIndex];
                e.Cancel = true;
                return;
            }
            sndr.Title = resourceManager.GetString("offlineconfigurationwizard");
            // This is the same rule as the online branch, using the offline offset table. Both
            // offset tables need one entry per page index, or the lookup throws
            // IndexOutOfRangeException.
            int newIndex1 = wizardControl.SelectedIndex + WizardPageOfflineOffsetValues[wizardControl.SelectedIndex] + 1;
            if (newIndex1 > 1 && newIndex1 <= importedWizardPages.GetLength(0)) {
                return;
            }
            BackIndex.Push(wizardControl.SelectedIndex);
            sndr.SelectedIndex += 1 + WizardPageOfflineOffsetValues[sndr.SelectedIndex];
            e.Cancel = true;
        }
        /// <summary
        /// EventHandler for the "BackClick" event from the Wizard control.
        /// Returns to Order Number Wizard 
        /// </summary> 
        private void wizardControl_BackClick(object sender, CancelEventArgs e) {
            //Unset Wizard Help
            WizardControl sndr = (WizardControl)sender;
            UnsetWizardControlHelp();
            // Pages outside the imported range were reached by a recorded jump, so Back pops the
            // stack instead of stepping one page back. Stack.Pop throws InvalidOperationException
            // when the stack is empty, so every page handled here must have been entered through
            // the Next handler.
            if (sndr.SelectedIndex <= 1 || sndr.SelectedIndex > importedWizardPages.GetLength(0)) {
                sndr.SelectedIndex = (int)BackIndex.Pop();
                e.Cancel = true;
            }

            // Arriving back on the last page restores the navigation buttons that page needs. The
            // Finish button stays hidden, as it was set in SetWizardControl.
            if(sndr.SelectedIndex == sndr.WizardPages.Count - 1)
            {

                parentWizard.ShowFinishButton = Crownwood.DotNetMagic.Controls.Status.No;
                parentWizard.EnableBackButton = Crownwood.DotNetMagic.Controls.Status.Yes;
                parentWizard.ShowNextButton = Crownwood.DotNetMagic.Controls.Status.Yes;
            }
            
        }

        private void wizardControl_FinishClick(object sender, EventArgs e) {
            // The order number is written to the target object only when Finish is clicked.
            SetObjectsOrderNumber();
        }
                
        /// EventHandler for the OnlineConfigurationRadio "CheckedChanged" event from the Online/Offline Configuration Rdiobutton control.
        /// Set Visibility off some controls
        /// </summary> 
        private void OfflineConfigurationRadio_CheckedChanged(object sender, EventArgs e) {
            // Only the offline radio raises this handler, so the online path is whatever is not
            // offline. All seven flags are reset so Next stays disabled until every field on the
            // newly chosen path has been validated again.
            onlinePathSelected = !((RadioButton)sender).Checked;
            // There is one flag per OrderNumber.FieldType value; CheckFieldValidity indexes this
            // array by the enum's numeric value. The length has to stay equal to the number of
            // field types.
            ValidOrderNumberFields = new bool[7] { false, false, false, false, false, false, false };
        }
        #region Order Number Selection Fields (Combobox)

        /// <summary>
        /// EventHandler for the Software Revision "selectedIndexChanged" event from the Order Number Wizard control.
        /// Set Software Revision TextBox to selected Software Revision
        /// </summary>
        private void SWRevisionCombo_SelectedIndexChanged(object sender, EventArgs e) {
            // The combo index is stored in orderNumber first, because the textbox text and the
            // validation below are both derived from it.
            orderNumber.SoftwareRevision = ((ComboBox)sender).SelectedIndex;
            this.SWRevision_TextBox.Text = orderNumber.GetSoftwareRevision();
            SWRevisionInfoLabel.Text = asSWRevisionDescriptions[((ComboBox)sender).SelectedIndex];
            CheckFieldValidity(OrderNumber.FieldType.SWRevision, this.SWRevisionCombo.Text);
        }
        /// <summary>
        /// EventHandler for the Functional Level selectedIndexChanged event from the Order Number Wizard control.
        /// Set Functional Level TextBox to selected Functional Level
        /// </summary>
        private void FunctionalLevelFunCombo_SelectedIndexChanged(object sender, EventArgs e) {
            orderNumber.FunctionalityLevel = ((ComboBox)sender).SelectedIndex;
            FunctionalLevelTextBox.Text = orderNumber.GetFunctionalityLevel();
            FunctionalityLevelInfoLabel.Text = asFunctionalLevelFunDescriptions[((ComboBox)sender).SelectedIndex];
            CheckFieldValidity(OrderNumber.FieldType.FunctionalLvl, this.FunctionalLevelFunCombo.Text);
        }
        /// <summary>
        /// EventHandler for the Hardware Number selectedIndexChanged event from the Order Number Wizard control.
        /// Set Hardware Number TextBox to selected Hardware Number
        /// </summary>
        private void HWNumberCombo_SelectedIndexChanged(object sender, EventArgs e) {
            orderNumber.HardwareNumber = ((ComboBox)sender).SelectedIndex;
            HWNumberTextBox.Text = orderNumber.GetHWNumber();
            HWNumberInfoLabel.Text = asHWNumberDescriptions[((ComboBox)sender).SelectedIndex];
            // Upper-casing the combo keeps its text in the same form as the upper-cased textbox
            // when the two are compared.
            HWNumberCombo.Text = HWNumberCombo.Text.ToUpper();
            CheckFieldValidity(OrderNumber.FieldType.HWnumber, this.HWNumberCombo.Text);
        }
        /// <summary>
        /// EventHandler for the Auxiliar Voltage Range selectedIndexChanged event from the Order Number Wizard control.
        /// Set Auxiliar Voltage Range  TextBox to selected Auxiliar Voltage Range 
        /// </summary>
        private void AuxiliarVoltageRangeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            orderNumber.AuxilaryVoltageRange = ((ComboBox)sender).SelectedIndex;
            AuxiliarVoltageTextBox.Text = orderNumber.GetAuxiliarVoltage();
            // This description has its tabs removed before display, both here and in
            // CheckFieldValidity.
            AuxiliaryVoltageInfoLabel.Text = remove_tabs(asAuxiliarVoltageRangeDescriptions[((ComboBox)sender).SelectedIndex]);
            AuxiliarVoltageRangeCombo.Text = AuxiliarVoltageRangeCombo.Text.ToUpper();
            CheckFieldValidity(OrderNumber.FieldType.AuxiliarVoltage, this.AuxiliarVoltageRangeCombo.Text);
        }
        /// <summary>
        /// EventHandler for the Sensor Support selectedIndexChanged event from the Order Number Wizard control.
        /// Set Sensor Support  TextBox to selected Sensor Support 
        /// </summary>
        private void SensorSupportCombo_SelectedIndexChanged(object sender, EventArgs e) {
            orderNumber.SensorSupport = ((ComboBox)sender).SelectedIndex;
            SensorSupportTextBox.Text = orderNumber.GetSensorSupport();
            SensorSupportInfoLabel.Text = asSensorSupportDescriptions[((ComboBox)sender).SelectedIndex];
            SensorSupportCombo.Text = SensorSupportCombo.Text.ToUpper();
            CheckFieldValidity(OrderNumber.FieldType.SensorSupport, this.SensorSupportCombo.Text);
        }
        /// <summary>
        /// EventHandler for the Display Support selectedIndexChanged event from the Order Number Wizard control.
        /// Set Display Support TextBox to selected Display Support 
        /// </summary>
        private void DisplaySupportCombo_SelectedIndexChanged(object sender, EventArgs e) {
            orderNumber.DisplaySupport = ((ComboBox)sender).SelectedIndex;
            this.DisplaySupportTextBox.Text = orderNumber.GetDisplaySupport();
            DisplaySupportInfoLabel.Text = asDisplaySupportDescriptions[((ComboBox)sender).SelectedIndex];
            DisplaySupportCombo.Text = DisplaySupportCombo.Text.ToUpper();
            CheckFieldValidity(OrderNumber.FieldType.DisplaySupport, this.DisplaySupportCombo.Text);
        }
        #endregion

        /// <summary>
        /// Changing the device type rebuilds every other selection list through ProcessXML. The
        /// current selections are saved first and written back afterwards, so they are checked
        /// against the new lists.
        /// </summary>
        private void FiederTerminalTypeCombo_SelectedIndexChanged(object sender, EventArgs e) {
            orderNumber.IEDType = ((ComboBox)sender).SelectedIndex;
                sIED = this.FiederTerminalTypeCombo.Text;
                // save current selections made in other comboboxes
                string sSWRevision = this.SWRevisionCombo.Text;
                string sFunctionalLevel = this.FunctionalLevelFunCombo.Text;
                string sHWNumber = this.HWNumberCombo.Text;
                string sAuxiliarVoltageRange = this.AuxiliarVoltageRangeCombo.Text;
                string sDisplaySupport = this.DisplaySupportCombo.Text;
                string sSensorSupport = this.SensorSupportCombo.Text;

                // A combo showing the "invalid" placeholder holds no real value. Its textbox still
                // has the rejected entry, so that entry is carried over instead of the
                // placeholder.
                string sInvalid = resourceManager.GetString("invalid");
                //if previous selection was reject
                // take reference from textbox...that has been corrected in ProcessXML prcedure
                if (sSWRevision == sInvalid)
                    sSWRevision = SWRevision_TextBox.Text;
                if (sFunctionalLevel == sInvalid)
                    sFunctionalLevel = FunctionalLevelTextBox.Text;
                if (sHWNumber == sInvalid)
                    sHWNumber = HWNumberTextBox.Text;
                if (sAuxiliarVoltageRange == sInvalid)
                    sAuxiliarVoltageRange = AuxiliarVoltageTextBox.Text;
                if (sSensorSupport == sInvalid)
                    sSensorSupport = SensorSupportTextBox.Text;
                if (sDisplaySupport == sInvalid)
                    sDisplaySupport = DisplaySupportTextBox.Text;
                // Lists and texts are cleared before ProcessXML refills them. Otherwise the
                // item-count guards in the TextChanged handlers would compare against old lists.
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
                // Writing each textbox raises its TextChanged handler, which re-matches and
                // re-validates that field against the rebuilt lists. Any exception from that chain
                // is swallowed so one bad field does not block restoring the others.
                try {
                    SWRevision_TextBox.Text = sSWRevision;
                } catch { }
                try {
                    FunctionalLevelTextBox.Text = sFunctionalLevel;
                } catch { }
                try {
                HWNumberTextBox.Text = sHWNumber;
                } catch { }
                try {
                AuxiliarVoltageTextBox.Text = sAuxiliarVoltageRange;
                } catch { }
                try {
                DisplaySupportTextBox.Text = sDisplaySupport;
                } catch { }
                try {
                    SensorSupportTextBox.Text = sSensorSupport;
                } catch { }
                FeederTerminalTypeTextBox.Text = sIED;
                SetWizardRelayImage();    
            // The device-type flag is set before validating, but CheckFieldValidity below
            // overwrites it with the real result.
            ValidOrderNumberFields[(int)OrderNumber.FieldType.IED] = true;
            CheckFieldValidity(OrderNumber.FieldType.IED, FeederTerminalTypeTextBox.Text);
        }
        #region Key pressed event Handlers 

        /// <summary>
        /// EventHandler for the SW Revision Combobox "KeyPressed" event from the Order Number Wizard control.
        /// Find and Select the pressed letter 
        /// </summary>        
        private void SWRevisionCombo_KeyPressed(object sender, KeyPressEventArgs e) {
            // Only a typed character that matches an entry exactly, after upper-casing, selects
            // that entry. Setting Handled discards the keystroke in every case, so free text can
            // never be typed into the combo.
            int entryIndex = SWRevisionCombo.FindStringExact(e.KeyChar.ToString().ToUpper());
            if (entryIndex >= 0) {
                SWRevisionCombo.SelectedIndex = entryIndex;
                SWRevisionCombo.SelectAll();
            }
            e.Handled = true;
        }
        /// <summary>
        /// EventHandler for the Functional Level Combobox "KeyPressed" event from the Order Number Wizard control.
        /// Find and Select the pressed letter 
        /// </summary>        
        private void FunctionalLevelFunCombo_KeyPressed(object sender, KeyPressEventArgs e) {
            int entryIndex = FunctionalLevelFunCombo.FindStringExact(e.KeyChar.ToString().ToUpper());
            if (entryIndex >= 0) {
                FunctionalLevelFunCombo.SelectedIndex = entryIndex;
                FunctionalLevelFunCombo.SelectAll();
            }
            e.Handled = true;
        }
        /// <summary>
        /// EventHandler for the Hardware Number Combobox "KeyPressed" event from the Order Number Wizard control.
        /// Selects the whole text 
        /// </summary>        
        private void HWNumberCombo_KeyPressed(object sender, KeyPressEventArgs e) {
            // Hardware numbers are longer than one character, so single-key lookup is not used
            // here. Typing only selects the text and the key is discarded.
            HWNumberCombo.SelectAll();
            e.Handled = true;
        }
        /// <summary>
        /// EventHandler for the Auxiliar Voltage Range Combobox "KeyPressed" event from the Order Number Wizard control.
        /// Find and Select the pressed letter 
        /// </summary>        
        private void AuxiliarVoltageRangeCombo_KeyPressed(object sender, KeyPressEventArgs e) {
            int entryIndex = AuxiliarVoltageRangeCombo.FindStringExact( e.KeyChar.ToString().ToUpper());
            if (entryIndex >= 0) {
                AuxiliarVoltageRangeCombo.SelectedIndex = entryIndex;
                AuxiliarVoltageRangeCombo.SelectAll();
            }
            e.Handled = true;
        }
        /// <summary>
        /// EventHandler for the Sensor Support Combobox "KeyPressed" event from the Order Number Wizard control.
        /// Find and Select the pressed letter 
        /// </summary>        
        private void SensorSupportCombo_KeyPressed(object sender, KeyPressEventArgs e) {
            int entryIndex = SensorSupportCombo.FindStringExact( e.KeyChar.ToString().ToUpper());
            if (entryIndex >= 0) {
                SensorSupportCombo.SelectedIndex = entryIndex;
                SensorSupportCombo.SelectAll();
            }
            e.Handled = true;
        }
        /// <summary>
        /// EventHandler for the Display Support Combobox "KeyPressed" event from the Order Number Wizard control.
        /// Find and Select the pressed letter 
        /// </summary>        
        private void DisplaySupportCombo_KeyPressed(object sender, KeyPressEventArgs e) {
            int entryIndex = DisplaySupportCombo.FindStringExact(e.KeyChar.ToString().ToUpper());
            if (entryIndex >= 0) {
                DisplaySupportCombo.SelectedIndex = entryIndex;
                DisplaySupportCombo.SelectAll();
            }
            e.Handled = true;
        }
        /// <summary>
        /// EventHandler for the IED Combobox "KeyPressed" event from the Order Number Wizard control.
        /// Selects the whole text  
        /// </summary>        
        private void FiederTerminalTypeCombo_KeyPressed(object sender, KeyPressEventArgs e) {
            // This works the same as the hardware number combo: the key is discarded and the text
            // is selected.
            FiederTerminalTypeCombo.SelectAll();
            e.Handled = true;
        }
        #endregion
        #region Order Number textbox validations


        /// <summary>
        /// EventHandler for the IED TextBox Value "TextChanged" event from the Order Number Wizard control.
        /// Validates the value of the textbox against the one from the comboboxes,  
        /// looking for a matching value, uptading the combobox sellection to match the textbox if it is valid.
        /// </summary>
        /// In this case, just one value should be able to match, but the function checks all of them
        private void FeederTerminalTypeTextBox_TextChanged(object sender, EventArgs e) {
            // noUpdate is a one-shot flag. It is set only just before this handler shortens its
            // own text, so the write made by the truncation is not processed a second time.
            if (noUpdate) {
                noUpdate = false;
                return;
            }
            // Set selected IED to match IED in Textbox
            if (FiederTerminalTypeCombo.Items.Count != asIEDTypes.Count)
                return;
            for (int i = 0; i < asIEDTypes.Count; i++) {
                if (((TextBox)sender).Text == (string)asIEDTypes[i]) {
                    if (FiederTerminalTypeCombo.SelectedIndex == i)
                        break;
                    FiederTerminalTypeCombo.SelectedIndex = i;
                    break;
                }
            }
            if (CheckFieldValidity(OrderNumber.FieldType.IED, this.FeederTerminalTypeTextBox.Text))
                SetWizardRelayImage();
            //Update HWNumberCombobox and Selection to agree with value from the HWNumber Field
            //This code is required here to allow Backup settings import that will not import the Hardware Numbers stored on the database on their original boot level
            //(from lowest to highest, confirming the interval for each hardware selection)
            //instead it will start from the hardware number found on the import first and 
            //read import xml from there 
            if (HWNumberCombo.Items.Count > 0 && HWNumberTextBox.Text.Length > 0 && FeederTerminalTypeTextBox.Text.Length > 0) {
                // If the typed hardware number is not in the device type's list, the combo keeps
                // its items and falls back to index 0.
                int OriginalSelection = 0;
                String[] asNewHardWareNumbers;
                // The hardware numbers are read for the device type in the textbox. When the
                // current hardware number appears in that list, the list becomes the active one
                // and is pushed into orderNumber, so later index-based lookups agree with the
                // combo.
                wizardXML.ReadValues(((TextBox)sender).Text, @"HWNumber", out asNewHardWareNumbers);
                for (int i = 0; i < asNewHardWareNumbers.Length; i++)
                    if (HWNumberTextBox.Text == asNewHardWareNumbers[i]) {
                        asHWNumbers = asNewHardWareNumbers;
                        orderNumber.SetIdentityStrings((string[])asIEDTypes.ToArray(typeof(string)), asHWNumbers, asSWRevisions, asAuxiliarVoltageRanges, asFunctionalLevelFuns, asDisplaySupports, asSensorSupports);
                        HWNumberCombo.Items.Clear();
                        HWNumberCombo.Items.AddRange(asNewHardWareNumbers);
                        OriginalSelection = i;
                        break;
                    }
                HWNumberCombo.SelectedIndex = OriginalSelection;
            }
            //Cut off RX/RG code in settings comparison
            if (((TextBox)sender).Text.Length > 6 && ((TextBox)sender).Text.Substring(6, 1).Equals("R")) {
                noUpdate = true;
                FeederTerminalTypeTextBox.Text = FeederTerminalTypeTextBox.Text.Substring(0, 6);
            }
            
        }
        /// <summary>
        /// EventHandler for the SW Revision TextBox Value "TextChanged" event from the Order Number Wizard control.
        /// Validates the value of the textbox against the one from the comboboxes,  
        /// looking for a matching value, uptading the combobox sellection to match the textbox if it is valid.
        /// </summary>
        private void SWRevision_TextBox_TextChanged(object sender, EventArgs e) {
            // set selected SW revision to match SW revision in textfield
            if (SWRevisionCombo.Items.Count != asSWRevisions.Length)
                return;
            // The loop does not stop at the first match, so if a value is listed twice the last
            // index wins. The same holds for the other field handlers below.
            for (int i = 0; i < asSWRevisions.Length; i++) {
                if (((TextBox)sender).Text == asSWRevisions[i]) {
                    SWRevisionCombo.SelectedIndex = i;
                }
            }
            // Upper-casing the text raises TextChanged again only when the text actually changes.
            // The second pass finds the text already upper case, so the recursion stops after one
            // extra call.
            SWRevision_TextBox.Text = SWRevision_TextBox.Text.ToUpper();
            SWRevision_TextBox.SelectAll();
            CheckFieldValidity(OrderNumber.FieldType.SWRevision, this.SWRevision_TextBox.Text);
            
        }
        /// <summary>
        /// EventHandler for the Functional Level TextBox Value "TextChanged" event from the Order Number Wizard control.
        /// Validates the value of the textbox against the one from the comboboxes,  
        /// looking for a matching value, uptading the combobox sellection to match the textbox if it is valid.
        /// </summary>
        private void FunctionalLevelTextBox_TextChanged(object sender, EventArgs e) {
            // set selected Functional Level to match Functional Level in textbox
            if (FunctionalLevelFunCombo.Items.Count != asFunctionalLevelFuns.Length)
                return;
            for (int i = 0; i < asFunctionalLevelFuns.Length; i++) {
                if (((TextBox)sender).Text == asFunctionalLevelFuns[i]) {
                    FunctionalLevelFunCombo.SelectedIndex = i;
                }
            }
            FunctionalLevelTextBox.Text = FunctionalLevelTextBox.Text.ToUpper();
            FunctionalLevelTextBox.SelectAll();
            CheckFieldValidity(OrderNumber.FieldType.FunctionalLvl, this.FunctionalLevelTextBox.Text);
        }
       
        /// <summary>
        /// EventHandler for the Hardware Number TextBox Value "TextChanged" event from the Order Number Wizard control.
        /// Validates the value of the textbox against the one from the comboboxes,  
        /// looking for a matching value, uptading the combobox sellection to match the textbox if it is valid.
        /// Also looks up the terminal type whose hardware numbers, read from the xml, contain the typed value 
        /// </summary>
        private void HWNumberTextBox_TextChanged(object sender, EventArgs e) {
            int SelectionStart;
            // set selected Hardware number to match Hardware number in textbox

            // Check if Items list counted is equal to possible HW numbers, if so nar matching with combobox and textbox
            if (HWNumberCombo.Items.Count != asHWNumbers.Length)
                return;
            for (int i = 0; i < asHWNumbers.Length; i++) {
                if (((TextBox)sender).Text == asHWNumbers[i]) {
                    HWNumberCombo.SelectedIndex = i;
                }
            }
            //set FT type to reflect HW change in HWNumberTextbox
            if (HWNumberCombo.Text.Length > 0) {
                {
                    // Every device type is searched for the typed hardware number. The inner break
                    // leaves only the inner loop, so a later device type that also lists the
                    // number overrides an earlier match.
                    for (int i = 0; i < FiederTerminalTypeCombo.Items.Count; i++) {
                    String[] asNewHardWareNumbers;
                    wizardXML.ReadValues(FiederTerminalTypeCombo.Items[i].ToString(), @"HWNumber", out asNewHardWareNumbers);

                        // A device type with no hardware numbers in the XML is skipped.
                        if (asNewHardWareNumbers.Length == 0)
                            continue   ;
                        for (int j = 0; j < asNewHardWareNumbers.Length; j++) {
                            if (((TextBox)sender).Text == asNewHardWareNumbers[j]) {
                                // The matching type's hardware list is adopted and handed to
                                // orderNumber before the combo indexes are set. This keeps
                                // orderNumber's index-based values in step with the combo
                                // contents.
                                asHWNumbers = asNewHardWareNumbers;
                                orderNumber.SetIdentityStrings((string[])asIEDTypes.ToArray(typeof(string)), asHWNumbers, asSWRevisions, asAuxiliarVoltageRanges, asFunctionalLevelFuns, asDisplaySupports, asSensorSupports);
                                HWNumberCombo.Items.Clear();
                                HWNumberCombo.Items.AddRange(asNewHardWareNumbers);
                                HWNumberCombo.SelectedIndex = j;
                                FiederTerminalTypeCombo.SelectedIndex = i;
                                break;
                            }
                        }
                    }                        
                }

            }
            SelectionStart = this.HWNumberTextBox.SelectionStart;    // to ensure the cursor goes to the right place when typed manually   
            this.HWNumberTextBox.SelectionStart = SelectionStart;
            if (!this.orderNumber.CheckFieldValidity(OrderNumber.FieldType.HWnumber, this.HWNumberTextBox.Text))
                HWNumberTextBox.SelectAll();
            CheckFieldValidity(OrderNumber.FieldType.HWnumber, this.HWNumberTextBox.Text);
        }
        /// <summary>
        /// EventHandler for the Auxiliar Voltage TextBox Value "TextChanged" event from the Order Number Wizard control.
        /// Validates the value of the textbox against the one from the comboboxes,  
        /// looking for a matching value, uptading the combobox sellection to match the textbox if it is valid.
        /// </summary>
        private void AuxiliarVoltageTextBox_TextChanged(object sender, EventArgs e) {
            // set selected AuxiliarVoltage to match AuxiliarVoltage in textbox
            if (AuxiliarVoltageRangeCombo.Items.Count != asAuxiliarVoltageRanges.Length)
                return;
            for (int i = 0; i < asAuxiliarVoltageRanges.Length; i++) {
                if (((TextBox)sender).Text == asAuxiliarVoltageRanges[i]) {
                    AuxiliarVoltageRangeCombo.SelectedIndex = i;
                }
            }
            AuxiliarVoltageTextBox.Text = AuxiliarVoltageTextBox.Text.ToUpper();
            AuxiliarVoltageTextBox.SelectAll();

            CheckFieldValidity(OrderNumber.FieldType.AuxiliarVoltage, this.AuxiliarVoltageTextBox.Text);
        }
        /// <summary>
        /// EventHandler for the Sensor Support TextBox Value "TextChanged" event from the Order Number Wizard control.
        /// Validates the value of the textbox against the one from the comboboxes,  
        /// looking for a matching value, uptading the combobox sellection to match the textbox if it is valid.
        /// </summary>
        private void SensorSupportTextBox_TextChanged(object sender, EventArgs e) {
            // set selected SensorSupport to match SensorSupport in textbox
            if (SensorSupportCombo.Items.Count != asSensorSupports.Length)
                return;
            for (int i = 0; i < asSensorSupports.Length; i++) {
                if (((TextBox)sender).Text == asSensorSupports[i]) {
                    SensorSupportCombo.SelectedIndex = i;
                }
            }
            SensorSupportTextBox.Text = SensorSupportTextBox.Text.ToUpper();
            SensorSupportTextBox.SelectAll();
            CheckFieldValidity(OrderNumber.FieldType.SensorSupport, this.SensorSupportTextBox.Text);
        }
        /// <summary>
        /// EventHandler for the Display Support TextBox Value "TextChanged" event from the Order Number Wizard control.
        /// Validates the value of the textbox against the one from the comboboxes,  
        /// looking for a matching value, uptading the combobox sellection to match the textbox if it is valid.
        /// </summary>
        private void DisplaySupportTextBox_TextChanged(object sender, EventArgs e) {
            // set selected DisplaySupport to match DisplaySupport in textbox
            if (DisplaySupportCombo.Items.Count != asDisplaySupports.Length)
                return;
            for (int i = 0; i < asDisplaySupports.Length; i++) {
                if (((TextBox)sender).Text == asDisplaySupports[i]) {
                    DisplaySupportCombo.SelectedIndex = i;
                }
            }
            DisplaySupportTextBox.Text = DisplaySupportTextBox.Text.ToUpper();
            DisplaySupportTextBox.SelectAll();
            CheckFieldValidity(OrderNumber.FieldType.DisplaySupport, this.DisplaySupportTextBox.Text);
        }
        #endregion
        #region helper methods for Order Number Wizard Page

        /// <summary>
        /// Method to Clear the textfields in the Order Number Wizard
        /// </summary>
        private void ClearOrderNumberTextFields() {
            FeederTerminalTypeTextBox.Clear();
            SWRevision_TextBox.Clear();
            HWNumberTextBox.Clear();
            FunctionalLevelTextBox.Clear();
            DisplaySupportTextBox.Clear();
            SensorSupportTextBox.Clear();
            AuxiliarVoltageTextBox.Clear();
        }
        /// <summary>
        /// Method to Clear the selectionfields in the Order Number Wizard
        /// </summary>
        private void ClearOrderNumberCompoSelections() {
            FiederTerminalTypeCombo.Items.Clear();
            SWRevisionCombo.Items.Clear();
            FunctionalLevelFunCombo.Items.Clear();
            HWNumberCombo.Items.Clear();
            AuxiliarVoltageRangeCombo.Items.Clear();
            DisplaySupportCombo.Items.Clear();
            SensorSupportCombo.Items.Clear();
            FiederTerminalTypeCombo.Text = "";
            SWRevisionCombo.Text = "";
            FunctionalLevelFunCombo.Text = "";
            HWNumberCombo.Text = "";
            AuxiliarVoltageRangeCombo.Text = "";
            DisplaySupportCombo.Text = "";
            SensorSupportCombo.Text = "";
        }
        /// <summary>
        /// Method to clear the info labels next to the selection field in the OrderNumberWizard 
        /// </summary>
        private void ClearOrderNumberInfoLabels() {
            SWRevisionInfoLabel.Text = "";
            FunctionalityLevelInfoLabel.Text = "";
            HWNumberInfoLabel.Text = "";
            AuxiliaryVoltageInfoLabel.Text = "";
            DisplaySupportInfoLabel.Text = "";
            SensorSupportInfoLabel.Text = "";
        }
        /// <summary>
        /// Method that Enable order number selection comboboxes
        /// </summary>
        private void EnableOrderNumberCompoSelections() {
            // On the online path the device-type and software-revision combos stay disabled, so
            // only the remaining fields can be edited there.
            if (onlinePathSelected) {
                DisplaySupportCombo.Enabled = true;
                SensorSupportCombo.Enabled = true;
                AuxiliarVoltageRangeCombo.Enabled = true;
                FunctionalLevelFunCombo.Enabled = true;
                HWNumberCombo.Enabled = true;                
            } else {
                FiederTerminalTypeCombo.Enabled = true;
                DisplaySupportCombo.Enabled = true;
                SensorSupportCombo.Enabled = true;
                AuxiliarVoltageRangeCombo.Enabled = true;
                HWNumberCombo.Enabled = true;
                FunctionalLevelFunCombo.Enabled = true;
                SWRevisionCombo.Enabled = true;
            }
        }
        /// <summary>
        /// Method that Disable order number selection comboboxes
        /// </summary>
        private void DisableOrderNumberCompoSelections() {
            FiederTerminalTypeCombo.Enabled = false;
            DisplaySupportCombo.Enabled = false;
            SensorSupportCombo.Enabled = false;
            AuxiliarVoltageRangeCombo.Enabled = false;
            HWNumberCombo.Enabled = false;
            FunctionalLevelFunCombo.Enabled = false;
            SWRevisionCombo.Enabled = false;
        }
        /// Method that Disable order number Textboxes
        /// </summary>
        private void DisableOrderNumberTextFields() {
            FeederTerminalTypeTextBox.Enabled = false;
            SWRevision_TextBox.Enabled = false;
            FunctionalLevelTextBox.Enabled = false;
            HWNumberTextBox.Enabled = false;
            AuxiliarVoltageTextBox.Enabled = false;
            DisplaySupportTextBox.Enabled = false;
            SensorSupportTextBox.Enabled = false;
        }
        /// Method that Enable order number Textboxes
        /// </summary>
        private void EnableOrderNumberTextFields() {
            // The device-type textbox is not enabled here, so it keeps whatever enabled state it
            // had.
            SWRevision_TextBox.Enabled = true;
            FunctionalLevelTextBox.Enabled = true;
            HWNumberTextBox.Enabled = true;
            AuxiliarVoltageTextBox.Enabled = true;
            DisplaySupportTextBox.Enabled = true;
            SensorSupportTextBox.Enabled = true;
        }
        /// <summary> 
        /// Method to Read IEDType from IED Object 
        /// </summary>
        private void GetIEDTypesFromTheIEDObject() {
            if (nso.Dso != null) {
                PropertyTable propertyTable = nso.Dso.GetPropertyTable("General");
                PropertySpec[] propSpecs = propertyTable.Properties.ToArray();
                this.asIEDTypes.Clear();
                string candidate;
                for (int cPropSpec = 0; cPropSpec < propSpecs.Length; ++cPropSpec) {
                    candidate = propSpecs[cPropSpec].Name.ToUpperInvariant();
                    if (candidate.StartsWith("REVISION")) {
                        // The prefix test is done on the upper-cased name, so it ignores case. The
                        // first 8 characters, the length of "REVISION", are removed from the
                        // original name. For example, "RevisionXYZ" adds "XYZ".
                        this.asIEDTypes.Add(propSpecs[cPropSpec].Name.Substring(8));
                    }
                }
            } else {
                this.asIEDTypes.Clear();

            }
            // With no Dso, the type list is cleared and nothing is added to the combo.
            this.FiederTerminalTypeCombo.Items.AddRange(asIEDTypes.ToArray());
        }


        #endregion
        /// <summary> 
        /// Method to check order number fields validity.
        /// </summary>
        /// <param name="type">The field type of the wanted try.</param>
        /// <param name="text">The value that will be compared to the valid values of the field type.</param>
        private bool CheckFieldValidity(OrderNumber.FieldType type, string text) {  
            Color colorOfFieldToCheck = SystemColors.Window;
            bool isValid = false;
            // A true result from orderNumber.CheckFieldValidity puts the field on the invalid
            // branch: its flag is cleared, the combo shows the localized "invalid" text, and the
            // info label is emptied.
            if (orderNumber.CheckFieldValidity(type, text)) {
                // Convert.ToUInt16 turns the enum into an array index. FieldType values must
                // therefore run from 0 to 6 to fit ValidOrderNumberFields.
                this.ValidOrderNumberFields[Convert.ToUInt16(type)] = false;
                String invalids = resourceManager.GetString("invalid");
                switch (type) {
                    case OrderNumber.FieldType.IED:
                        FiederTerminalTypeCombo.Text = invalids;
                        break;
                    case OrderNumber.FieldType.SWRevision:
                        SWRevisionCombo.Text = invalids;
                        SWRevisionInfoLabel.Text = "";
                        break;
                    case OrderNumber.FieldType.FunctionalLvl:
                        FunctionalLevelFunCombo.Text = invalids;
                        FunctionalityLevelInfoLabel.Text = "";
                        break;
                    case OrderNumber.FieldType.HWnumber:
                        HWNumberCombo.Text = invalids;
                        HWNumberInfoLabel.Text = "";
                        break;
                    case OrderNumber.FieldType.AuxiliarVoltage:
                        AuxiliarVoltageRangeCombo.Text = invalids;
                        AuxiliaryVoltageInfoLabel.Text = "";
                        break;
                    case OrderNumber.FieldType.SensorSupport:
                        SensorSupportCombo.Text = invalids;
                        SensorSupportInfoLabel.Text = "";
                        break;
                    case OrderNumber.FieldType.DisplaySupport:
                        DisplaySupportCombo.Text = invalids;
                        DisplaySupportInfoLabel.Text = "";
                        break;
                    default:
                        break;
                }

                // Yellow marks the field's textbox as invalid. The shared switch below applies
                // either yellow or the default window color.
                colorOfFieldToCheck = Color.Yellow;
            } else {
                switch (type) {
                    case OrderNumber.FieldType.IED:
                        FiederTerminalTypeCombo.Text = orderNumber.GetIEDType();
                        break;
                    case OrderNumber.FieldType.SWRevision:
                        SWRevisionCombo.Text = orderNumber.GetSoftwareRevision();
                        // Descriptions are looked up by the index stored in orderNumber. Each
                        // description array must be at least as long as its selection list, or
                        // this throws.
                        SWRevisionInfoLabel.Text = asSWRevisionDescriptions[orderNumber.SoftwareRevision];
                        break;
                    case OrderNumber.FieldType.FunctionalLvl:
                        FunctionalLevelFunCombo.Text = orderNumber.GetFunctionalityLevel();
                        FunctionalityLevelInfoLabel.Text = asFunctionalLevelFunDescriptions[orderNumber.FunctionalityLevel];
                        break;
                    case OrderNumber.FieldType.HWnumber:
                        HWNumberCombo.Text = orderNumber.GetHWNumber();
                        HWNumberInfoLabel.Text = asHWNumberDescriptions[orderNumber.HardwareNumber];
                        break;
                    case OrderNumber.FieldType.AuxiliarVoltage:
                        AuxiliarVoltageRangeCombo.Text = orderNumber.GetAuxiliarVoltage();
                        AuxiliaryVoltageInfoLabel.Text = remove_tabs(asAuxiliarVoltageRangeDescriptions[orderNumber.AuxilaryVoltageRange]);
                        break;
                    case OrderNumber.FieldType.SensorSupport:
                        SensorSupportCombo.Text = orderNumber.GetSensorSupport();
                        SensorSupportInfoLabel.Text = asSensorSupportDescriptions[orderNumber.SensorSupport];
                        break;
                    case OrderNumber.FieldType.DisplaySupport:
                        DisplaySupportCombo.Text = orderNumber.GetDisplaySupport();
                        DisplaySupportInfoLabel.Text = asDisplaySupportDescriptions[orderNumber.DisplaySupport];
                        break;
                    default:
                        break;
                }

                isValid = true;
                this.ValidOrderNumberFields[Convert.ToUInt16(type)] = true;
            }

            switch (type) {
                case OrderNumber.FieldType.IED:
                    FeederTerminalTypeTextBox.BackColor = colorOfFieldToCheck;
                    break;
                case OrderNumber.FieldType.SWRevision:
                    SWRevision_TextBox.BackColor = colorOfFieldToCheck;
                    break;
                case OrderNumber.FieldType.FunctionalLvl:
                    FunctionalLevelTextBox.BackColor = colorOfFieldToCheck;
                    break;
                case OrderNumber.FieldType.HWnumber:
                    HWNumberTextBox.BackColor = colorOfFieldToCheck;
                    break;
                case OrderNumber.FieldType.AuxiliarVoltage:
                    AuxiliarVoltageTextBox.BackColor = colorOfFieldToCheck;
                    break;
                case OrderNumber.FieldType.SensorSupport:
                    SensorSupportTextBox.BackColor = colorOfFieldToCheck;
                    break;
                case OrderNumber.FieldType.DisplaySupport:
                    DisplaySupportTextBox.BackColor = colorOfFieldToCheck;
                    break;
                default:
                    break;
            }
            // Every single-field check refreshes the Next button, so the button always reflects
            // the whole set of flags.
            CheckAllOrderNumberFieldValidities();
            return isValid;
        }
    /// <summary> 
    /// Method to check if some of the OrderNumber fand has invalid value . 
    /// If some of them are invalid it will disable the Next button in SOBRWizard
    /// </summary>
    private void CheckAllOrderNumberFieldValidities() {
        // Next is enabled only when every flag is true. A single false flag, including one left by
        // a path switch, keeps it disabled.
        bool bAllFieldsValid = true;
        foreach (bool b in this.ValidOrderNumberFields) {
            bAllFieldsValid = bAllFieldsValid && b;
        }

        if (bAllFieldsValid) {
            this.parentWizard.EnableNextButton = Crownwood.DotNetMagic.Controls.Status.Yes;
        }
        else
        {
            this.parentWizard.EnableNextButton = Crownwood.DotNetMagic.Controls.Status.No;
        }
    }
    }
}
