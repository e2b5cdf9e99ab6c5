// Stand-in for the host tool that loads the wizard plug-in: its wizard interfaces, its project
// tree (objects, properties, structures), kernel, navigator, output window, object type, tools,
// messages and exceptions. A plain stand-in with only the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Crownwood.DotNetMagic.Controls;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.PCMConfigurationWizard
{
	public interface IPCMConfigurationWizard
	{
		WizardPage[] GetWizardPages();
		void SetWizardControl(IPCMConfigurationWizardControl wizardControl);
		void SetTargetObject(IPCMNavigatorStructureObject nso);
	}

	public interface IPCMConfigurationWizardControl
	{
		event CancelEventHandler NextClick;
		event CancelEventHandler BackClick;
		event EventHandler FinishClick;
		string Title { get; set; }
		Image Picture { get; set; }
		Status ShowBackButton { set; }
		Status EnableBackButton { set; }
		Status ShowNextButton { set; }
		Status EnableNextButton { set; }
		Status ShowFinishButton { set; }
		bool AssignDefaultButton { set; }
	}

	/// <summary>
	/// The host's communication setup wizard: here one blank page, from which Back leads back.
	/// </summary>
	public class CommunicationConfigWizard : IPCMConfigurationWizard
	{
		private IPCMConfigurationWizardControl wizardControl;

		public WizardPage[] GetWizardPages()
		{
			WizardPage page = new WizardPage();
			page.Enter += delegate { wizardControl.EnableBackButton = Status.Yes; };
			return new WizardPage[] { page };
		}

		public void SetWizardControl(IPCMConfigurationWizardControl wizardControl)
		{
			this.wizardControl = wizardControl;
		}

		public void SetTargetObject(IPCMNavigatorStructureObject nso)
		{
		}
	}
}

namespace DRAVEVIO.PCM.Data.EnumTypes
{
	public enum DataStructureType
	{
		Bay,
		Connectivity,
		Topology
	}

	public enum DataStructureObjectType
	{
		ACD,
		Bay,
		IED
	}
}

namespace DRAVEVIO.PCM.Data
{
	public class PropertySpec
	{
		public string Name { get; set; }
	}

	public class PropertyTable
	{
		public List<PropertySpec> Properties = new List<PropertySpec>();
	}

	/// <summary>
	/// An object of the project's data: its named properties, its kind, the structures it stands
	/// in and its parent.
	/// </summary>
	public class DataStructureObject
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public DataStructureObjectType DataStructureObjectType { get; set; }
		public List<DataStructureType> DataStructureTypeCollection = new List<DataStructureType>();
		public DataStructureObject Parent { get; set; }

		public bool HasProperty(string name)
		{
			return properties.ContainsKey(name);
		}

		public object GetPropertyValue(string name)
		{
			object value;
			properties.TryGetValue(name, out value);
			return value;
		}

		public void SetPropertyValue(string name, object value)
		{
			properties[name] = value;
		}

		public IEnumerable<string> PropertyNames
		{
			get { return properties.Keys; }
		}

		/// <summary>
		/// The property table holds every property; the host groups them all under "General".
		/// </summary>
		public PropertyTable GetPropertyTable(string name)
		{
			PropertyTable table = new PropertyTable();
			foreach (string property in properties.Keys)
				table.Properties.Add(new PropertySpec { Name = property });
			return table;
		}

		/// <summary>
		/// The nearest ancestor that stands in the given structure, or null.
		/// </summary>
		public DataStructureObject GetParent(DataStructureType type)
		{
			DataStructureObject parent = Parent;
			while (parent != null && !parent.DataStructureTypeCollection.Contains(type))
				parent = parent.Parent;
			return parent;
		}
	}
}

namespace DRAVEVIO.PCM.PCMInterfaces
{
	public enum OutputIcon
	{
		Information,
		Error
	}

	public interface IPCMNavigatorStructureObject
	{
		DataStructureObject Dso { get; }
		IPCMKernel Kernel { get; }
		string Caption { get; }
		PCMObjectType PCMObjectType { get; }
		Guid GuidValue { get; }
		DataStructureType StructureType { get; }
		IPCMNavigatorStructureObject GetParent();
	}

	public interface IPCMKernel
	{
		string PCMDataLocation { get; }
		bool DebugModeEnabled { get; }
		IPCMNavigator Navigator { get; }
		object GetToolDescriptorInstance(string name);
	}

	public interface IPCMNavigator
	{
		DataStructureType ActiveStructure { get; }
		OutputWindow OutputWindow { get; }
		IPCMNavigatorStructure[] GetStructures();
		IPCMNavigatorStructure GetStructure(DataStructureType type);
	}

	public interface IPCMNavigatorStructure
	{
		DataStructureType StructureType { get; }
		IPCMNavigatorStructureObject GetObject(Guid guid);
		IPCMNavigatorStructureObject GetObject(DataStructureObject dso);
	}

	public interface ISCLImport
	{
		void Import(string fileName, string caption, IPCMNavigatorStructureObject nso);
	}

	public interface IPCMSCLHandler
	{
		void ImportSCL(IPCMNavigatorStructureObject nso, string fileName);
	}

	public interface IPCMUserManagement
	{
		CultureInfo GetCurrentCulture();
	}

	/// <summary>
	/// An object of the project tree as the navigator shows it.
	/// </summary>
	public class PCMNavigatorStructureObject : IPCMNavigatorStructureObject
	{
		public DataStructureObject Dso { get; set; }
		public IPCMKernel Kernel { get; set; }
		public string Caption { get; set; }
		public PCMObjectType PCMObjectType { get; set; }
		public Guid GuidValue { get; set; } = Guid.NewGuid();
		public DataStructureType StructureType { get; set; }
		public IPCMNavigatorStructureObject Parent { get; set; }

		public IPCMNavigatorStructureObject GetParent()
		{
			return Parent;
		}
	}

	/// <summary>
	/// The host's kernel: where the project's data lie, its navigator and its tools.
	/// </summary>
	public class PCMKernel : IPCMKernel
	{
		public string PCMDataLocation { get; set; }
		public bool DebugModeEnabled { get; set; }
		public IPCMNavigator Navigator { get; set; }

		/// <summary>
		/// The SCL tools under "SCLImport" and "SCLHandler", the user management under "UMS".
		/// </summary>
		public object GetToolDescriptorInstance(string name)
		{
			switch (name)
			{
				case "SCLImport":
				case "SCLHandler":
					return new SCLTools();
				case "UMS":
					return new UserManagement();
				default:
					return null;
			}
		}
	}

	/// <summary>
	/// The navigator: every object of the project, shown in each structure it stands in.
	/// </summary>
	public class PCMNavigator : IPCMNavigator
	{
		public List<IPCMNavigatorStructureObject> Objects = new List<IPCMNavigatorStructureObject>();
		public DataStructureType ActiveStructure { get; set; }
		public OutputWindow OutputWindow { get; } = new OutputWindow();

		public IPCMNavigatorStructure[] GetStructures()
		{
			return new IPCMNavigatorStructure[] { GetStructure(DataStructureType.Topology), GetStructure(DataStructureType.Connectivity) };
		}

		public IPCMNavigatorStructure GetStructure(DataStructureType type)
		{
			return new PCMNavigatorStructure(this, type);
		}
	}

	public class PCMNavigatorStructure : IPCMNavigatorStructure
	{
		private readonly PCMNavigator navigator;

		public PCMNavigatorStructure(PCMNavigator navigator, DataStructureType type)
		{
			this.navigator = navigator;
			StructureType = type;
		}

		public DataStructureType StructureType { get; private set; }

		public IPCMNavigatorStructureObject GetObject(Guid guid)
		{
			return navigator.Objects.Find(o => o.GuidValue == guid && o.Dso.DataStructureTypeCollection.Contains(StructureType));
		}

		public IPCMNavigatorStructureObject GetObject(DataStructureObject dso)
		{
			return navigator.Objects.Find(o => o.Dso == dso);
		}
	}

	/// <summary>
	/// The host's output window; every pane writes to the console and keeps its lines here.
	/// </summary>
	public class OutputWindow
	{
		public List<string> Lines = new List<string>();

		public OutputWindow AddPane()
		{
			return this;
		}

		public void OutputText(string text)
		{
			OutputText(text, OutputIcon.Information);
		}

		public void OutputText(string text, OutputIcon icon)
		{
			Lines.Add(text);
			Console.WriteLine("[output] " + text);
		}
	}

	public class PCMVerb
	{
		public string Text { get; set; }

		/// <summary>
		/// The host runs the verb's tool on the object; here it reports that to the output pane.
		/// </summary>
		public void PerformClick(IPCMNavigatorStructureObject nso)
		{
			nso.Kernel.Navigator.OutputWindow.AddPane().OutputText(Text + ": " + nso.Caption);
		}
	}

	public class PCMVerbCollection : List<PCMVerb>
	{
	}

	/// <summary>
	/// The object type of an IED: its name, its verbs and the import of a configuration read by
	/// the wizard.
	/// </summary>
	public class PCMObjectType
	{
		public string Name { get; set; }

		public PCMVerbCollection GetVerbs(IPCMNavigatorStructureObject nso)
		{
			PCMVerbCollection verbs = new PCMVerbCollection();
			verbs.Add(new PCMVerb { Text = "Import configuration" });
			return verbs;
		}

		public void ImportConfigurationFromWizard(IPCMNavigatorStructureObject nso, string[] functionBlocks, string mimicFile)
		{
			OutputWindow output = nso.Kernel.Navigator.OutputWindow.AddPane();
			output.OutputText("Mimic file: " + mimicFile);
			output.OutputText("Function blocks: " + string.Join(", ", functionBlocks));
		}
	}

	/// <summary>
	/// The host's SCL import tools: the file must be XML; the IED's type becomes the object's
	/// SCLIedType.
	/// </summary>
	public class SCLTools : ISCLImport, IPCMSCLHandler
	{
		public void Import(string fileName, string caption, IPCMNavigatorStructureObject nso)
		{
			ImportSCL(nso, fileName);
		}

		public void ImportSCL(IPCMNavigatorStructureObject nso, string fileName)
		{
			XmlDocument scl = new XmlDocument();
			scl.Load(fileName);
			XmlElement ied = (XmlElement)scl.SelectSingleNode("//*[local-name()='IED']");
			nso.Dso.SetPropertyValue("SCLIedType", ied.GetAttribute("type"));
			nso.Kernel.Navigator.OutputWindow.AddPane().OutputText("Imported " + fileName + " into " + nso.Caption);
		}
	}

	public class UserManagement : IPCMUserManagement
	{
		public CultureInfo GetCurrentCulture()
		{
			return CultureInfo.CurrentUICulture;
		}
	}
}

namespace DRAVEVIO.PCM.Utility.Logging
{
	public enum Category
	{
		Error,
		Warning,
		ExceptionThrown
	}

	/// <summary>
	/// A message to the host's message log, here the console.
	/// </summary>
	public class PCMToolMessage
	{
		public PCMToolMessage(string text, Category category)
		{
			Console.WriteLine("[" + category + "] " + text);
		}
	}
}

namespace DRAVEVIO.PCM.Utility.Exceptions
{
	/// <summary>
	/// The host's tool exception; making one logs it, here to the console.
	/// </summary>
	public class PCMToolException : Exception
	{
		public PCMToolException(Exception inner) : base(inner.Message, inner)
		{
			Console.WriteLine("[" + GetType().Name + "] " + inner);
		}
	}
}
