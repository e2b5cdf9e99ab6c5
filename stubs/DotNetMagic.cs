// Stand-in for the wizard classes of Crownwood.DotNetMagic, a Windows Forms library that no
// registry serves: a small working wizard with only the members the wizard plug-in calls.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.PCM.PCMConfigurationWizard;

namespace Crownwood.DotNetMagic.Controls
{
	public enum Status
	{
		Default,
		Yes,
		No
	}

	/// <summary>
	/// One page of the wizard. It can take the focus itself, so its Enter event runs even when it
	/// holds no focusable control.
	/// </summary>
	public class WizardPage : Panel
	{
		public WizardPage()
		{
			Dock = DockStyle.Fill;
			SetStyle(ControlStyles.Selectable, true);
		}

		public bool FullPage { get; set; }
		public bool Selected { get; set; }
		public Color InactiveBackColor { get; set; }
		public Color InactiveTextBackColor { get; set; }
		public Color InactiveTextColor { get; set; }
		public Color SelectBackColor { get; set; }
		public Color SelectTextBackColor { get; set; }
		public Color SelectTextColor { get; set; }
	}

	/// <summary>
	/// The pages of a wizard control; adding or removing one adds or removes it on the control.
	/// </summary>
	public class WizardPageCollection : Collection<WizardPage>
	{
		private readonly WizardControl owner;

		internal WizardPageCollection(WizardControl owner)
		{
			this.owner = owner;
		}

		public void AddRange(WizardPage[] pages)
		{
			foreach (WizardPage page in pages)
				Add(page);
		}

		protected override void InsertItem(int index, WizardPage page)
		{
			base.InsertItem(index, page);
			owner.PageArea.Controls.Add(page);
			owner.SelectedIndex = owner.SelectedIndex;
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			owner.PageArea.Controls.Clear();
		}
	}

	/// <summary>
	/// A header with title and picture, the selected page, and a trailer with the Back, Next,
	/// Finish and Cancel buttons.
	/// </summary>
	public class WizardControl : UserControl, IPCMConfigurationWizardControl
	{
		private readonly Label titleLabel = new Label();
		private readonly PictureBox pictureBox = new PictureBox();
		private readonly Button backButton = new Button();
		private readonly Button nextButton = new Button();
		private readonly Button finishButton = new Button();
		private readonly Button cancelButton = new Button();
		private int selectedIndex = -1;
		private bool backShown = true;
		private bool nextShown = true;
		private bool finishShown = true;

		public event CancelEventHandler NextClick;
		public event CancelEventHandler BackClick;
		public event EventHandler FinishClick;
		internal event EventHandler Finished;
		internal event EventHandler Cancelled;

		public WizardControl()
		{
			WizardPages = new WizardPageCollection(this);
			PageArea = new Panel();
			PageArea.Dock = DockStyle.Fill;
			HeaderPanel = new Panel();
			HeaderPanel.Dock = DockStyle.Top;
			TrailerPanel = new Panel();
			TrailerPanel.Dock = DockStyle.Bottom;
			Controls.Add(PageArea);
			Controls.Add(HeaderPanel);
			Controls.Add(TrailerPanel);

			titleLabel.Font = new Font(Font, FontStyle.Bold);
			titleLabel.Location = new Point(12, 12);
			titleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			pictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
			HeaderPanel.Controls.Add(titleLabel);
			HeaderPanel.Controls.Add(pictureBox);
			HeaderPanel.Resize += delegate { LayoutHeader(); };
			Picture = new Bitmap(64, 64);

			AddButton(backButton, "Back", "< &Back");
			AddButton(nextButton, "Next", "&Next >");
			AddButton(finishButton, "Finish", "&Finish");
			AddButton(cancelButton, "Cancel", "Cancel");
			TrailerPanel.Resize += delegate { LayoutTrailer(); };
			ShowFinishButton = Status.No;

			backButton.Click += delegate { Step(BackClick, -1); };
			nextButton.Click += delegate { Step(NextClick, 1); };
			finishButton.Click += delegate
			{
				if (FinishClick != null)
					FinishClick(this, EventArgs.Empty);
				if (Finished != null)
					Finished(this, EventArgs.Empty);
			};
			cancelButton.Click += delegate
			{
				if (Cancelled != null)
					Cancelled(this, EventArgs.Empty);
			};
		}

		public Panel HeaderPanel { get; private set; }
		public Panel TrailerPanel { get; private set; }
		internal Panel PageArea { get; private set; }
		public WizardPageCollection WizardPages { get; private set; }
		public Font SubTitleFont { get; set; }

		public string Title
		{
			get { return titleLabel.Text; }
			set { titleLabel.Text = value; }
		}

		public Image Picture
		{
			get { return pictureBox.Image; }
			set
			{
				pictureBox.Image = value;
				LayoutHeader();
			}
		}

		/// <summary>
		/// Shows the page at this index alone and, once the control shows, moves the focus into it.
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				selectedIndex = value;
				for (int i = 0; i < WizardPages.Count; i++)
					WizardPages[i].Visible = i == value;
				if (value >= 0 && value < WizardPages.Count && Visible)
					WizardPages[value].Select();
			}
		}

		public Status ShowBackButton
		{
			set { backShown = value != Status.No; LayoutTrailer(); }
		}

		public Status EnableBackButton
		{
			set { backButton.Enabled = value != Status.No; }
		}

		public Status ShowNextButton
		{
			set { nextShown = value != Status.No; LayoutTrailer(); }
		}

		public Status EnableNextButton
		{
			set { nextButton.Enabled = value != Status.No; }
		}

		public Status ShowFinishButton
		{
			set { finishShown = value != Status.No; LayoutTrailer(); }
		}

		/// <summary>
		/// Makes Next, or Finish where Next is hidden, the button that Enter presses.
		/// </summary>
		public bool AssignDefaultButton
		{
			set
			{
				Form form = FindForm();
				if (value && form != null)
					form.AcceptButton = nextShown ? nextButton : finishButton;
			}
		}

		private void Step(CancelEventHandler handler, int step)
		{
			CancelEventArgs e = new CancelEventArgs();
			if (handler != null)
				handler(this, e);
			if (!e.Cancel)
				SelectedIndex += step;
		}

		private void AddButton(Button button, string name, string text)
		{
			button.Name = name;
			button.Text = text;
			button.Size = new Size(75, 23);
			button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			TrailerPanel.Controls.Add(button);
		}

		private void LayoutHeader()
		{
			pictureBox.Location = new Point(HeaderPanel.Width - pictureBox.Width - 4, 4);
			titleLabel.Size = new Size(Math.Max(0, pictureBox.Left - 20), 20);
		}

		/// <summary>
		/// Shows the buttons that are on in a row from the right: Back, Next, Finish, Cancel.
		/// </summary>
		private void LayoutTrailer()
		{
			Button[] buttons = { cancelButton, finishButton, nextButton, backButton };
			bool[] shown = { true, finishShown, nextShown, backShown };
			int x = TrailerPanel.Width - 8;
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Visible = shown[i];
				if (!shown[i])
					continue;
				x -= buttons[i].Width + 6;
				buttons[i].Location = new Point(x, TrailerPanel.Height - buttons[i].Height - 8);
			}
		}
	}
}

namespace Crownwood.DotNetMagic.Forms
{
	using Crownwood.DotNetMagic.Controls;

	/// <summary>
	/// A form filled by its wizard control. Finish closes it with OK, Cancel with Cancel.
	/// </summary>
	public class WizardDialog : Form
	{
		protected WizardControl wizardControl;

		public WizardDialog()
		{
			wizardControl = new WizardControl();
			wizardControl.Dock = DockStyle.Fill;
			wizardControl.Finished += delegate { CloseWith(DialogResult.OK); };
			wizardControl.Cancelled += delegate { CloseWith(DialogResult.Cancel); };
			Controls.Add(wizardControl);
		}

		/// <summary>
		/// The dialog's own wizard control, which the host hands to the wizard.
		/// </summary>
		public WizardControl WizardControl
		{
			get { return wizardControl; }
		}

		/// <summary>
		/// A page can take the focus only once the form shows, so the selected page is entered
		/// then.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			wizardControl.SelectedIndex = wizardControl.SelectedIndex;
		}

		private void CloseWith(DialogResult result)
		{
			DialogResult = result;
			Close();
		}
	}
}
