// The start: does the host's part and no more. From its command-line settings it builds the
// host's project tree, joins the wizard to the IED object as the host does, shows the wizard and,
// when it closes, prints the properties that the wizard wrote.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using ObjectTypeWizard;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Settings are Name=Value pairs. ObjectType names the IED object's type, Caption its
		/// caption, DataLocation the project's data folder and Structure (Connectivity or
		/// Topology) the structure it is opened in. Bay.IP, Bay.ProtocolName and
		/// Bay.DeviceFolder are properties of its Bay; every other name is a property of the IED
		/// object, such as RevisionREF601 (listing the IED type REF601), IEDType or OrderNumber.
		/// </summary>
		public static PCMNavigatorStructureObject BuildTree(string[] settings)
		{
			PCMNavigator navigator = new PCMNavigator();
			PCMKernel kernel = new PCMKernel { Navigator = navigator, PCMDataLocation = "" };
			DataStructureObject bay = new DataStructureObject { DataStructureObjectType = DataStructureObjectType.Bay };
			bay.DataStructureTypeCollection.AddRange(new[] { DataStructureType.Bay, DataStructureType.Topology });
			DataStructureObject ied = new DataStructureObject { DataStructureObjectType = DataStructureObjectType.IED, Parent = bay };
			ied.DataStructureTypeCollection.AddRange(new[] { DataStructureType.Connectivity, DataStructureType.Topology });
			PCMNavigatorStructureObject bayObject = new PCMNavigatorStructureObject { Dso = bay, Kernel = kernel, Caption = "Bay" };
			PCMNavigatorStructureObject iedObject = new PCMNavigatorStructureObject { Dso = ied, Kernel = kernel, Caption = "IED", Parent = bayObject, PCMObjectType = new PCMObjectType() };
			navigator.Objects.AddRange(new[] { bayObject, iedObject });
			navigator.ActiveStructure = iedObject.StructureType = DataStructureType.Connectivity;
			foreach (string setting in settings)
			{
				string name = setting.Substring(0, setting.IndexOf('='));
				string value = setting.Substring(name.Length + 1);
				if (name == "ObjectType")
					iedObject.PCMObjectType.Name = value;
				else if (name == "Caption")
					iedObject.Caption = value;
				else if (name == "DataLocation")
					kernel.PCMDataLocation = value;
				else if (name == "Structure")
					navigator.ActiveStructure = iedObject.StructureType = (DataStructureType)Enum.Parse(typeof(DataStructureType), value);
				else if (name.StartsWith("Bay."))
					bay.SetPropertyValue(name.Substring(4), value);
				else
					ied.SetPropertyValue(name, value);
			}
			return iedObject;
		}

		/// <summary>
		/// Joins the wizard to the object as the host does, with the dialog's own wizard control.
		/// </summary>
		public static ObjectTypeWizardMain CreateWizard(IPCMNavigatorStructureObject nso)
		{
			ObjectTypeWizardMain wizard = new ObjectTypeWizardMain();
			wizard.SetWizardControl(wizard.WizardControl);
			wizard.GetWizardPages();
			wizard.SetTargetObject(nso);
			return wizard;
		}

		[STAThread]
		public static void Main(string[] args)
		{
			IPCMNavigatorStructureObject nso = BuildTree(args);
			Dictionary<string, object> before = new Dictionary<string, object>();
			foreach (string name in nso.Dso.PropertyNames)
				before[name] = nso.Dso.GetPropertyValue(name);
			using (ObjectTypeWizardMain wizard = CreateWizard(nso))
				Console.WriteLine("Wizard closed: " + wizard.ShowDialog());
			foreach (string name in nso.Dso.PropertyNames)
			{
				object value = nso.Dso.GetPropertyValue(name);
				if (!before.ContainsKey(name) || !Equals(before[name], value))
					Console.WriteLine(name + "=" + value);
			}
		}
	}
}
