using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SmartDeviceApplication1
{
	/// <summary>
	/// Records a voice message into Resource.SoundFileFullpath and sends it to the PC.
	/// </summary>
	public class SendSound : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Label label1;
		private VoiceRecorder Recorder=null;

		public SendSound()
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
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Record";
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
			this.label1.Size = new System.Drawing.Size(200, 40);
			this.label1.Text = "Press Record to speak, Stop to send.";
			// 
			// SendSound
			// 
			this.ClientSize = new System.Drawing.Size(218, 209);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Text = "Send Voice";

		}
		#endregion

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			if(Recorder!=null)
				Recorder.Stop();
			this.Close();
		}

		private void Progress(int sended,int total)
		{
			// For example, 3000 of 12000 bytes shows "25%". Update repaints at once, as the send
			// holds the thread.
			this.Text=(sended*100/total).ToString()+"%";
			this.Update();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// The first press starts recording; the second stops it and sends.
			if(Recorder==null)
			{
				Recorder=new VoiceRecorder();
				Recorder.Start(Resource.SoundFileFullpath);
				label1.Text="Recording...";
				menuItem1.Text="Stop";
				return;
			}
			Recorder.Stop();
			Recorder=null;
			label1.Text="Sending...";
			// The send blocks this thread, so the label is repainted now.
			label1.Update();
			// The progress handler is swapped for the send and put back afterwards, so the earlier
			// handler gets progress again.
			ProcessFileTransferProgress PreProgress=NetControl2.PrcessFileReceviedProgress;
			NetControl2.PrcessFileReceviedProgress=new ProcessFileTransferProgress(Progress);
			// The loop repeats until the file is sent, the trial is over, or the user answers No.
			// The PC path given is "sound.wav".
			do
			{
			}
			while (NetControl2.TranferFileToPC(Resource.SoundFileFullpath,"sound.wav",true)==false && !Resource.IsTimeout && MessageBox.Show("Failed connect to "+NetControl2.HostName+",Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question ,MessageBoxDefaultButton.Button1) ==DialogResult.Yes);
			NetControl2.PrcessFileReceviedProgress=PreProgress;
			this.Close();
		}
	}
}
