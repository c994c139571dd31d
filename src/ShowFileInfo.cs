using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SmartDeviceApplication1
{
	/// <summary>
	/// Shows a PC file's name, folder and size.
	/// </summary>
	public class ShowFileInfo : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label label1;

		public ShowFileInfo(FileItem file)
		{
			InitializeComponent();
			// FileSize holds the byte count as text; long.Parse throws unless it is a whole
			// number.
			label1.Text="Name:\n"+file.FileName+"\n\nLocation:\n"+file.ParentFolder.Fullpath+"\n\nSize:\n"+Resource.ConvertSize(long.Parse(file.FileSize));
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
			this.label1 = new System.Windows.Forms.Label();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "OK";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Size = new System.Drawing.Size(210, 200);
			// 
			// ShowFileInfo
			// 
			this.ClientSize = new System.Drawing.Size(218, 209);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Text = "Property";

		}
		#endregion

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
