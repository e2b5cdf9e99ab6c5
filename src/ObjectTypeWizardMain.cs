/*
 * Holds the state of a wizard dialog that also serves as a configuration wizard, together with its
 * constructor and disposal. The constructor works out the connectivity package folder from where
 * the calling assembly lives. It then loads the localized timeout and communication-failure
 * messages and creates the back-navigation stack, the order number object and the IED type list.
 * Only after the designer controls are built does it create the communication configuration
 * wizard. Dispose releases the designer's component container before handing off to the base
 * dialog.
 */
#region Imported Namespaces

using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Text;

using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Forms;

using System.Windows.Forms;

using DRAVEVIO.PCM.PCMConfigurationWizard;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.Communication;
#endregion


namespace ObjectTypeWizard
{
	public partial class ObjectTypeWizardMain :WizardDialog, IPCMConfigurationWizard
	{
        #region GlobalVariables

        private string PCMDataLocation = "";

		private const string HELP_FILE_PATH = "Help";
		private const string HELP_FILE_NAME = "IED Configuration Wizard RED 500 series.chm";
		
		private System.Collections.ArrayList asIEDTypes; // Stores all the IED types here, mulitple types can be handled
		private string sIED;
		/// <summary>
		/// This is a non-generic Stack, so every popped item comes back as object and must be cast
		/// by the caller.
		/// </summary>
		private System.Collections.Stack BackIndex;
		private bool noUpdate = false;

		private int[] WizardPageOnlineOffsetValues;
		private int[] WizardPageOfflineOffsetValues;

		private bool[] ValidOrderNumberFields;
		private MMI2ChannelMap channelMap;
		private IPCMNavigatorStructureObject nso;
		private PCMCommunicationWrapper communicationWrapper;
		/// <summary>
		/// The volatile fields make each plain read see the latest write made on another thread.
		/// This does not make a check-then-update sequence atomic.
		/// </summary>
		private volatile PCMParameterDescription[] jobDesc;
		private volatile ParameterJobStatus jobStatus;
		private OrderNumber orderNumber;
		private WizardXML wizardXML;
		private IPCMConfigurationWizardControl parentWizard;
		/// <summary>
		/// A ManualResetEvent stays signaled after Set until Reset is called, so every waiting
		/// thread is released, not just one.
		/// </summary>
		private System.Threading.ManualResetEvent mre;
		private string ConnectivityPackagePath;
		private volatile FileJobStatus fileJobStatus;
		private volatile PCMFileDescription fileJobDesc;
		private IPCMConfigurationWizard communicationWizard;
		private WizardPage[] wizardPages;
		private WizardPage[] importedWizardPages;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.HScrollBar hScrollBar1;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel12;
		private System.Windows.Forms.Panel panel13;
		private System.Windows.Forms.RadioButton OnlineConfigurationRadio;
		private System.Windows.Forms.RadioButton OfflineConfigurationRadio;
		private System.Windows.Forms.Label ConfigurationModeLabel;
		private System.Windows.Forms.GroupBox ConfigurationModeGroup;
		private System.Windows.Forms.Panel ConfiguratioModePanel;
		private System.Windows.Forms.GroupBox OrderNumberGroup;
		private System.Windows.Forms.Label DisplaySupportLabel;
		private System.Windows.Forms.Label SensorSupportLabel;
		private System.Windows.Forms.Label AuxiliarVoltageRangeLabel;
		private System.Windows.Forms.Label HWNumberLabel;
		private System.Windows.Forms.Label FunctionalLevelFunLabel;
		private System.Windows.Forms.Label SWRevisionLabel;
		private System.Windows.Forms.ComboBox DisplaySupportCombo;
		private System.Windows.Forms.ComboBox SensorSupportCombo;
		private System.Windows.Forms.ComboBox AuxiliarVoltageRangeCombo;
		private System.Windows.Forms.ComboBox HWNumberCombo;
		private System.Windows.Forms.ComboBox FunctionalLevelFunCombo;
		private System.Windows.Forms.ComboBox SWRevisionCombo;
		private System.Windows.Forms.Label OrderNumberLabel;
		private System.Windows.Forms.Label SWRevisionInfoLabel;
		private System.Windows.Forms.Label FunctionalityLevelInfoLabel;
		private System.Windows.Forms.Label HWNumberInfoLabel;
		private System.Windows.Forms.Label AuxiliaryVoltageInfoLabel;
		private System.Windows.Forms.Label SensorSupportInfoLabel;
		private System.Windows.Forms.Label DisplaySupportInfoLabel;
		private System.Windows.Forms.Label OrderNumberStringLabel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label ARInfoLabel;
		private System.Windows.Forms.Button ImportAR;
		private System.Windows.Forms.Label SetupCompleteLabel;
		private System.Windows.Forms.Label FeederTerminalLabel;
		private System.Windows.Forms.ComboBox FiederTerminalTypeCombo;
		private WTextBox SWRevision_TextBox;
		private WTextBox FunctionalLevelTextBox;
		private WTextBox HWNumberTextBox;
		private WTextBox AuxiliarVoltageTextBox;
		private WTextBox SensorSupportTextBox;
		private WTextBox DisplaySupportTextBox;
		private WTextBox FeederTerminalTypeTextBox;
		private System.Windows.Forms.Panel RelayFunctionalityScanPanel;
		private System.Windows.Forms.Label RealyFunctionalityScanInfoLabel;
		private WizardPage OnlineOffline;
		private WizardPage OrderNumberSelection;
		private WizardPage ImportARFile;
		private WizardPage MMIFileDownload;
		private WizardPage SetupComplete;
		private System.Windows.Forms.Button ReadMMIFileButton;
		private System.Windows.Forms.Label MMIFileDownloadResultLabel;
		private System.Windows.Forms.Label MMIFileDownloadResultLabel_2;
		private System.Windows.Forms.Label MMIFileDownloadResultLabel_3;
		private System.Windows.Forms.Label MMIFileDownloadResultLabel_ok;
		private System.Windows.Forms.Label MMIFileDownloadResultLabel_2_ok;
		private System.Windows.Forms.Panel ImportARPanel;
		private System.Windows.Forms.Panel SetupCompletePanel;
		private WTextBox futureUseTextBox;
		private System.Windows.Forms.Button ScanOrderNumberButton;
		private int bytes;
		private System.Net.Sockets.Socket clientSocket;
		private System.Net.Sockets.Socket dataSocket;
		private int retValue;
		private string reply;
		private string ftpKept = "";
		/// <summary>
		/// Each lookup array starts with zero length rather than null, so code that walks it before
		/// it is filled sees no items instead of failing.
		/// </summary>
		private string[] asReleaseIDs = new string[0];
		private string[] asHWNumbers = new string[0];
		private string[] asSWRevisions = new string[0];
		private string[] asAuxiliarVoltageRanges = new string[0];
		private string[] asFunctionalLevelFuns = new string[0];
		private string[] asDisplaySupports = new string[0];
		private string[] asSensorSupports = new string[0];
		private string[] asHWNumberDescriptions = new string[0];
		private string[] asAuxiliarVoltageRangeDescriptions = new string[0];
		private string[] asFunctionalLevelFunDescriptions = new string[0];
		private string[] asSWRevisionDescriptions = new string[0];
		private string[] asDisplaySupportDescriptions = new string[0];
		private string[] asSensorSupportDescriptions = new string[0];
		private string[] asIEDIdentificationParameters = new string[0];
		private string[] asIEDIdentificationParameterValues = new string[0];
		private int numOfCommunicationWizardPages = 0;
		/// <summary>
		/// All three flags start true, marking the offline path, the online path and the order
		/// number as still needing their first-time setup.
		/// </summary>
		private bool OfflinePathNotInitialized = true;
		private bool OnlinePathNotInitialized = true;
		private bool OrderNumberNotInitialized = true;
		private string ConPackRootPath = "";
		private int progressState = 0;
		/// <summary>
		/// The online path is the default mode until the user picks otherwise.
		/// </summary>
		private bool onlinePathSelected = true;
		private string timeOut = "";
		private string communicationFailed = "";
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// 21 is the well-known FTP control port.
		/// </summary>
		private int remotePort = 21;
		private bool debug = false;
		/// <summary>
		/// One buffer of BLOCK_SIZE bytes is allocated per instance, at construction time.
		/// </summary>
		private byte[] buffer = new byte[BLOCK_SIZE];
		/// <summary>
		/// Encoding.ASCII covers only 7-bit characters; any other character is encoded as '?'.
		/// </summary>
		private System.Text.Encoding ASCII = System.Text.Encoding.ASCII;

		public ObjectTypeWizardMain()
		{

            // GetCallingAssembly gives the assembly that called this constructor, which is not
            // necessarily the one containing this class. The folder computed here is therefore
            // that caller's directory.
            string asAssemblyLocationPath = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
            // The comparison ignores case, and 0 means the names match. For example, with the
            // caller in Root\PCMFrame\Bin, the parent is named PCMFrame, so the path becomes Root,
            // two levels up. Otherwise the caller's own folder is kept.
            if (string.Compare(Directory.GetParent(asAssemblyLocationPath).Name, "PCMFrame", true) == 0)
                //Directory structure under PCM600 installation folder (Ex PCM600 1.3)
                asAssemblyLocationPath = Directory.GetParent(asAssemblyLocationPath).Parent.FullName;


            // This path is stored once here; the wizard reads it later as the package root.
            ConnectivityPackagePath = asAssemblyLocationPath;

			// Set time out and communication failed messages from resources

            timeOut = resourceManager.GetString("timeout");
            // ResourceManager.GetString returns null when a key is absent, so either message field
            // can end up null rather than holding text.
            communicationFailed = resourceManager.GetString("communicationFailed");



			// Stack structure that stores the back images
			BackIndex = new System.Collections.Stack();
			// Create an order number object
			orderNumber = new OrderNumber();
			// Create an array list of objecttypes.
			asIEDTypes = new ArrayList();

			// Required for Win Form Designer support
			InitializeComponent();

			// The communication wizard is held only through the IPCMConfigurationWizard interface.
			// It is created after InitializeComponent, so it is the last object built by the
			// constructor.
			communicationWizard = new CommunicationConfigWizard();

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // disposing is true only for an explicit Dispose call. On the finalizer path, managed
            // objects such as the container may already be collected, so they must not be touched.
            if (disposing)
            {
                // components stays null when the designer created no components that need a
                // container, so the check avoids a null dereference.
                if (components != null)
                {
                    components.Dispose();
                }
            }
			// The base dialog is disposed on both paths so it can release its own window
			// resources.
			base.Dispose( disposing );
		}
        #endregion
    }
}
