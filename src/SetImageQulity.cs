using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SmartDeviceApplication1
{
	/// <summary>
	/// Picks Resource.ImageQualityIndex (0 is black and white, sent zipped with XOR differences;
	/// the others JPEG from low to high) and Resource.ResulotionIndex (index i asks for 1/(i+1) of
	/// the PC's screen size).
	/// </summary>
	public class SetImageQulity : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox comboBox2;

		public SetImageQulity()
		{
			InitializeComponent();
			comboBox1.SelectedIndex=Resource.ImageQualityIndex;
			comboBox2.SelectedIndex=Resource.ResulotionIndex;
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
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.comboBox2 = new System.Windows.Forms.ComboBox();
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
			this.label1.Text = "Image Quality:";
			// 
			// comboBox1
			// 
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.Items.Add("Black and White");
			this.comboBox1.Items.Add("Low");
			this.comboBox1.Items.Add("Medium");
			this.comboBox1.Items.Add("High");
			this.comboBox1.Location = new System.Drawing.Point(4, 22);
			this.comboBox1.Size = new System.Drawing.Size(200, 22);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(4, 50);
			this.label2.Size = new System.Drawing.Size(200, 16);
			this.label2.Text = "Resolution:";
			// 
			// comboBox2
			// 
			this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox2.Items.Add("Full Screen");
			this.comboBox2.Items.Add("1/2 Screen");
			this.comboBox2.Items.Add("1/3 Screen");
			this.comboBox2.Items.Add("1/4 Screen");
			this.comboBox2.Location = new System.Drawing.Point(4, 68);
			this.comboBox2.Size = new System.Drawing.Size(200, 22);
			// 
			// SetImageQulity
			// 
			this.ClientSize = new System.Drawing.Size(218, 209);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.comboBox2);
			this.Menu = this.mainMenu1;
			this.Text = "Image Quality";

		}
		#endregion

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// The setters write both to their files; the next screen is asked for with them.
			Resource.ImageQualityIndex=comboBox1.SelectedIndex;
			Resource.ResulotionIndex=comboBox2.SelectedIndex;
			this.Close();
		}
	}
}
