using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.PCM.PCMInterfaces;
using ObjectTypeWizard;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The wizard joined to a project tree as the start joins it, shown, and driven as a user
	/// drives it. Message boxes that it shows are answered with OK and recorded.
	/// </summary>
	public sealed class Harness : IDisposable
	{
		public readonly IPCMNavigatorStructureObject Nso;
		public readonly ObjectTypeWizardMain Wizard;
		public readonly List<string> Messages = new List<string>();
		private readonly Timer watcher = new Timer { Interval = 50 };

		public Harness(params string[] settings)
		{
			Nso = Example.Program.BuildTree(settings);
			Wizard = Example.Program.CreateWizard(Nso);
			watcher.Tick += delegate { AnswerMessageBoxes(); };
			watcher.Start();
			Wizard.Show();
			Pump();
		}

		/// <summary>
		/// Handles a form that a step opens modally, such as the password dialog.
		/// </summary>
		public Action<Form> OnDialog;

		public T Get<T>(string name) where T : Control
		{
			return (T)Wizard.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// Clicks a button that the user can click: shown and enabled.
		/// </summary>
		public void Click(string name)
		{
			Button button = Get<Button>(name);
			Assert.True(button.Visible && button.Enabled, name + " can not be clicked");
			button.PerformClick();
			Pump();
		}

		public string Page
		{
			get { return Wizard.WizardControl.WizardPages[Wizard.WizardControl.SelectedIndex].Name; }
		}

		/// <summary>
		/// What the wizard wrote to the host's output window.
		/// </summary>
		public string[] Output
		{
			get { return ((PCMNavigator)Nso.Kernel.Navigator).OutputWindow.Lines.ToArray(); }
		}

		public object Property(string name)
		{
			return Nso.Dso.GetPropertyValue(name);
		}

		public static void Pump()
		{
			for (int i = 0; i < 5; i++)
				Application.DoEvents();
		}

		private void AnswerMessageBoxes()
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
			{
				if (form.GetType().Name == "MessageBoxForm" && form.Visible)
				{
					string text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
					Messages.Add(text);
					form.DialogResult = DialogResult.OK;
					form.Close();
				}
				else if (form.Modal && form.Visible && OnDialog != null && !(form is ObjectTypeWizardMain))
				{
					OnDialog(form);
				}
			}
		}

		public void Dispose()
		{
			watcher.Dispose();
			Wizard.Close();
			Wizard.Dispose();
		}
	}
}
