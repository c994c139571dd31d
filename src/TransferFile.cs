using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SmartDeviceApplication1
{
	/// <summary>
	/// Once shown, downloads a PC file to a phone path, or uploads a phone file to a PC path and
	/// then hands the new file to ProcessNewFileSendedToPC.
	/// </summary>
	public class TransferFile : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Timer timerForTransfer;
		public ProcessNewFileSendedToPC ProcessNewFileSendedToPC;
		private bool IsDownload;
		private FileItem SourceFile;
		private string TargetFilepath;

		public TransferFile(bool isdownload,FileItem sourcefile,string targetfilepath)
		{
			InitializeComponent();
			IsDownload=isdownload;
			SourceFile=sourcefile;
			TargetFilepath=targetfilepath;
			label1.Text=(isdownload?"Download ":"Upload ")+sourcefile.FileName;
			// The transfer starts from the timer, once the form is shown.
			timerForTransfer.Enabled=true;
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
			this.label2 = new System.Windows.Forms.Label();
			this.timerForTransfer = new System.Windows.Forms.Timer();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Cancel";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Size = new System.Drawing.Size(210, 40);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(4, 48);
			this.label2.Size = new System.Drawing.Size(210, 40);
			// 
			// timerForTransfer
			// 
			this.timerForTransfer.Interval = 300;
			this.timerForTransfer.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// TransferFile
			// 
			this.ClientSize = new System.Drawing.Size(218, 209);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Menu = this.mainMenu1;
			this.Text = "Transfer File";

		}
		#endregion

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			timerForTransfer.Enabled=false;
			this.Close();
		}

		private void Progress(int sended,int total)
		{
			label2.Text=((long)sended*100/total).ToString()+"%  "+Resource.ConvertSize(sended)+" / "+Resource.ConvertSize(total);
			label2.Update();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			timerForTransfer.Enabled=false;
			ProcessFileTransferProgress PreProgress=NetControl2.PrcessFileReceviedProgress;
			NetControl2.PrcessFileReceviedProgress=new ProcessFileTransferProgress(Progress);
			bool isok;
			if(IsDownload)
				isok=NetControl2.DownLoadFileFromPC(SourceFile.Fullpath,long.Parse(SourceFile.FileSize),TargetFilepath);
			else
				isok=NetControl2.TranferFileToPC(SourceFile.Fullpath,TargetFilepath,false);
			NetControl2.PrcessFileReceviedProgress=PreProgress;
			if(!isok)
				MessageBox.Show("Failed to transfer "+SourceFile.FileName,"Error",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
			else if(!IsDownload && ProcessNewFileSendedToPC!=null)
				ProcessNewFileSendedToPC(new FileItem(TargetFilepath,SourceFile.FileSize,null));
			this.Close();
		}
	}
}
