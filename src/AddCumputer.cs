using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SmartDeviceApplication1
{
	/// <summary>
	/// Adds a PC, edits one, or asks only for one's password before connecting.
	/// </summary>
	public class AddCumputer : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.CheckBox checkBox1;
		/// <summary>
		/// The PC that OK added; null after Cancel and when a PC is edited.
		/// </summary>
		public Computer AddedComputer=null;
		private Computer EditedComputer=null;
		private bool IsAskPasswordOnly=false;

		public AddCumputer()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Edits com in place, or with isaskpassword asks only for its password.
		/// </summary>
		public AddCumputer(Computer com,bool isaskpassword)
		{
			InitializeComponent();
			EditedComputer=com;
			IsAskPasswordOnly=isaskpassword;
			textBox1.Text=com.Host;
			textBox2.Text=com.Password;
			textBox3.Text=com.Note;
			checkBox1.Checked=com.IsRememberPassword;
			if(isaskpassword)
			{
				this.Text=com.Host;
				label1.Hide();
				textBox1.Hide();
				label3.Hide();
				textBox3.Hide();
				label2.Top=label1.Top;
				textBox2.Top=textBox1.Top;
				checkBox1.Top=label3.Top;
			}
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
			this.label2 = new System.Windows.Forms.Label();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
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
			this.label1.Text = "Address:";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(4, 22);
			this.textBox1.Size = new System.Drawing.Size(200, 22);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(4, 50);
			this.label2.Size = new System.Drawing.Size(200, 16);
			this.label2.Text = "Password:";
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(4, 68);
			this.textBox2.PasswordChar = '*';
			this.textBox2.Size = new System.Drawing.Size(200, 22);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(4, 96);
			this.label3.Size = new System.Drawing.Size(200, 16);
			this.label3.Text = "Description:";
			// 
			// textBox3
			// 
			this.textBox3.Location = new System.Drawing.Point(4, 114);
			this.textBox3.Size = new System.Drawing.Size(200, 22);
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(4, 142);
			this.checkBox1.Size = new System.Drawing.Size(200, 20);
			this.checkBox1.Text = "Remember password";
			// 
			// AddCumputer
			// 
			this.ClientSize = new System.Drawing.Size(218, 209);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBox3);
			this.Controls.Add(this.checkBox1);
			this.Menu = this.mainMenu1;
			this.Text = "Connection";

		}
		#endregion

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			if(IsAskPasswordOnly)
			{
				// The password is kept in memory; it is saved only when it is to be remembered.
				EditedComputer.Password=textBox2.Text;
				if(checkBox1.Checked)
				{
					EditedComputer.IsRememberPassword=true;
					Resource.PCs.SaveToFile();
				}
				this.Close();
				return;
			}
			// '|' separates the fields of Device.txt.
			if(textBox1.Text.Trim()=="" || textBox1.Text.IndexOf('|')>=0 || textBox3.Text.IndexOf('|')>=0)
			{
				MessageBox.Show("Please input the address, and no '|' in address or description","Connection",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				return;
			}
			if(EditedComputer==null)
			{
				AddedComputer=new Computer(textBox1.Text.Trim(),textBox2.Text,textBox3.Text,checkBox1.Checked);
				Resource.PCs.Add(AddedComputer);
			}
			else
			{
				EditedComputer.Host=textBox1.Text.Trim();
				EditedComputer.Password=textBox2.Text;
				EditedComputer.Note=textBox3.Text;
				EditedComputer.IsRememberPassword=checkBox1.Checked;
			}
			Resource.PCs.SaveToFile();
			this.Close();
		}
	}
}
