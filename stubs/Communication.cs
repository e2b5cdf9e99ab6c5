// Stand-in for the host's communication link to the IED. There is no device here: the link
// answers from a folder, named by the Bay's DeviceFolder property, that holds one file per
// parameter (its value as text) and one file per device file (its bytes).
using System;
using System.IO;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
	public enum ParameterJobStatus
	{
		Reading,
		Finished,
		Failed
	}

	public enum FileJobStatus
	{
		Reading,
		Executing,
		ReadComplete,
		Finished,
		Failed
	}

	public enum ParameterJobControl
	{
		Secondary
	}

	public enum FileJobControl
	{
		Secondary
	}

	public enum FileType
	{
		MMIMimicBinaryFile
	}

	public delegate void PCMParameterJobReadyEvent(ParameterJobStatus status, PCMParameterDescription[] description);
	public delegate void PCMParameterJobStatusEvent(ParameterJobStatus status, PCMParameterDescription[] description, int count, int totalCount);
	public delegate void PCMFileJobReadyEvent(FileJobStatus status, PCMFileDescription description);
	public delegate void PCMFileJobStatusEvent(FileJobStatus status);

	public class PCMParameterDescription
	{
		public PCMParameterDescription(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public object Value { get; set; }
	}

	public class PCMFileDescription
	{
		public PCMFileDescription(FileType type, string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public byte[] Bytes { get; set; }

		public void Save(string path)
		{
			File.WriteAllBytes(path, Bytes);
		}
	}
}

namespace DRAVEVIO.PCM.Communication
{
	/// <summary>
	/// Each job reads the folder and raises its handlers before the Start call returns.
	/// </summary>
	public class PCMCommunicationWrapper
	{
		private string deviceFolder;

		public int RetryCount { get; set; }
		public int RetryDelay { get; set; }
		public PCMParameterJobReadyEvent PCMParameterJobReadyEventHandler { get; set; }
		public PCMParameterJobStatusEvent PCMParameterJobStatusEventHandler { get; set; }
		public PCMFileJobReadyEvent PCMFileJobReadyEventHandler { get; set; }
		public PCMFileJobStatusEvent PCMFileJobStatusEventHandler { get; set; }

		public void BeginSession(IPCMNavigatorStructureObject nso, string ip, string application, string password)
		{
			deviceFolder = (string)nso.Dso.GetParent(DataStructureType.Bay).GetPropertyValue("DeviceFolder");
		}

		public void EndSession()
		{
			deviceFolder = null;
		}

		/// <summary>
		/// Sets each parameter's value from its file; Failed when one is not there.
		/// </summary>
		public void StartParameterReadJob(PCMParameterDescription[] descriptions, ParameterJobControl control)
		{
			ParameterJobStatus status = ParameterJobStatus.Finished;
			foreach (PCMParameterDescription description in descriptions)
			{
				string file = Path.Combine(deviceFolder, description.Name);
				if (File.Exists(file))
					description.Value = File.ReadAllText(file);
				else
					status = ParameterJobStatus.Failed;
			}
			PCMParameterJobReadyEventHandler(status, descriptions);
		}

		/// <summary>
		/// Reads the file's bytes; Failed, to both handlers, when it is not there, and then the
		/// end of the read job, ReadComplete, to the status handler.
		/// </summary>
		public void StartFileReadJob(PCMFileDescription description, FileJobControl control)
		{
			string file = Path.Combine(deviceFolder, description.Name);
			if (!File.Exists(file))
			{
				PCMFileJobStatusEventHandler(FileJobStatus.Failed);
				PCMFileJobStatusEventHandler(FileJobStatus.ReadComplete);
				PCMFileJobReadyEventHandler(FileJobStatus.Failed, description);
				return;
			}
			PCMFileJobStatusEventHandler(FileJobStatus.Reading);
			description.Bytes = File.ReadAllBytes(file);
			PCMFileJobReadyEventHandler(FileJobStatus.Finished, description);
		}
	}
}
