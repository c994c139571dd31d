using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SmartDeviceApplication1
{
	/// <summary>
	/// Sends the PC's logon password, which unlocks it.
	/// </summary>
	public class UnlockPC : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;

		public UnlockPC()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "OK";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Cancel";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Size = new System.Drawing.Size(200, 16);
			this.label1.Text = "Logon password of the computer:";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(4, 22);
			this.textBox1.PasswordChar = '*';
			this.textBox1.Size = new System.Drawing.Size(200, 22);
			// 
			// UnlockPC
			// 
			this.ClientSize = new System.Drawing.Size(218, 209);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox1);
			this.Menu = this.mainMenu1;
			this.Text = "Unlock Computer";

		}
		#endregion

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// The empty body is deliberate: the condition does the work. It retries only after a
			// failure that was not a timeout, and only while the user answers Yes.
			// Short-circuiting means no question is asked after a success or a timeout.
			do
			{
			}
			while (NetControl2.UnlockPC(textBox1.Text)==false && !Resource.IsTimeout && MessageBox.Show("Failed connect to "+NetControl2.HostName+",Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question ,MessageBoxDefaultButton.Button1) ==DialogResult.Yes);
			// The form closes on success, on a timeout, and on No alike.
			this.Close();
		}
	}
}
