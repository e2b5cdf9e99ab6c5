using System.Windows.Forms;

namespace ObjectTypeWizard
{
	/// <summary>
	/// Summary description for WTextBox.
	/// </summary>
	public class WTextBox : System.Windows.Forms.TextBox
	{
		public delegate void PasteEvent();
		public event PasteEvent OnPasteEvent;
		public WTextBox()
		{
		}
		protected override void WndProc(ref Message m) 
		{
			if( m.Msg == 770 ) // (0x00000302) WM_Paste
			{
				// With a subscriber, the handler replaces the default paste and the base handler
				// is skipped. Without one, the normal paste runs.
				if( OnPasteEvent != null )
				{
					OnPasteEvent();
					return;
				}
			}
				
			 base.WndProc(ref m);
		}

		/// <summary>
		/// Mono pastes on Ctrl+V without sending WM_PASTE, so the keystroke is handled as the
		/// message is.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if( keyData == ( Keys.Control | Keys.V ) && OnPasteEvent != null )
			{
				OnPasteEvent();
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// WTextBox
			// 
			this.ResumeLayout(false);

		}
		#endregion
	}
}
