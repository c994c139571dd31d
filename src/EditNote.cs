/*
 * Collects one piece of text in a modal form and leaves it in the public field s for the caller to
 * read after the form closes. The left key (Send, or OK when a title is given) keeps the typed
 * text, and Cancel leaves s empty.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SmartDeviceApplication1
{
	public class EditNote : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Empty both after Cancel and after sending an empty box, so s alone cannot tell these two
		/// apart.
		/// </summary>
		public string s="";
		public EditNote()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The text box sits 3 pixels below the label and fills the rest of the form.
			textBox1.Top=label1.Bottom+3;
			textBox1.Width=this.Width;
			textBox1.Height=this.Height-textBox1.Top;
		}
		/// <summary>
		/// Like the default constructor, except that the label shows title and the left key reads
		/// OK.
		/// </summary>
		public EditNote(string title)
		{
			InitializeComponent();
			label1.Text=	title;
			this.menuItem1.Text="OK";

			textBox1.Top=label1.Bottom+3;
			textBox1.Width=this.Width;
			textBox1.Height=this.Height-textBox1.Top;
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
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Send";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Cancel";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(0, 24);
			this.textBox1.Multiline = true;
			this.textBox1.Size = new System.Drawing.Size(184, 152);
			this.textBox1.Text = "";
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.Color.Yellow;
			this.label1.Size = new System.Drawing.Size(152, 16);
			this.label1.Text = "Input Text:";
			// 
			// EditNote
			// 
			this.ClientSize = new System.Drawing.Size(218, 209);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox1);
			this.Menu = this.mainMenu1;
			this.Text = "Send Text";

		}
		#endregion

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			s="";
			this.Close();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			s=textBox1.Text;
			this.Close();
		}
	}
}
