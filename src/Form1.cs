using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Threading;

namespace SmartDeviceApplication1
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu2;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.MenuItem menuItem19;
		private System.Windows.Forms.MenuItem menuItem20;
		private System.Windows.Forms.MenuItem menuItem21;
		
		

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		
		private bool IsDeviceListViewShowed = true;

		private System.Windows.Forms.MenuItem menuItem28;
		private System.Windows.Forms.MenuItem menuItem22;

		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.Timer timer1;
		bool isgetingImage=false;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.MenuItem menuItem18;
		private System.Windows.Forms.MenuItem menuItem23;
		private System.Windows.Forms.MenuItem menuItem24;
		private System.Windows.Forms.MenuItem menuItem25;
		private System.Windows.Forms.MenuItem menuItem26;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.MenuItem menuItem27;

		private BroswerComputer BroswerFiles=null;

		private System.Windows.Forms.MenuItem menuItem29;
		private System.Windows.Forms.MenuItem menuItem30;
		private System.Windows.Forms.MenuItem menuItem31;
		private System.Windows.Forms.MenuItem menuItem7;

		private ImagePanel myPanel;
		private InputMode PreKeybordMode;
		
		string CurrentDeviceName;
	
	
		public Form1()
		{
			Resource.PCs=Computers.LoadFromFile();

			InitializeComponent();
			Resource.ShowPanel();
			
			NetControl2.PrcessFileReceviedProgress =new ProcessFileTransferProgress(Progress);
			NetControl2.ProcessFileReceiveFinished=new ProcessFileReceiveFinished(ProcessRecivedFileFinished);

			NetControl2.ProcessMessageBeginSend=new ProcessMessageBeginSend(MessageSendBegin);

			this.Text="GPRS Reomote Control";
			this.Hide();
		

		
			this.panel1.Location=new Point(0,0);
			this.panel1.Width=this.Width;
			this.listView1.Font=this.label1.Font;
			// The height is computed from the Top the list had before this assignment (56 from the
			// designer). With a 32 px icon at y 8, the list starts at 40 + 5 = 45 and gets a
			// height of 168 - 56 = 112.
			this.listView1.Bounds=new Rectangle(0,pictureBox1.Bottom+5,panel1.Width,panel1.Height-listView1.Top);
			
		

			// Image 0 is the idle cursor. Image 1 replaces it while a screen fetch is running (see
			// menuItem1_Click).
			myPanel=new ImagePanel(imageList1.Images[0]);
			myPanel.Location=new Point(0,0);
			myPanel.Size=this.Size;
			myPanel.KeybordMode=InputMode.Mouse;
			myPanel.ProcessMouseLeftClick=new ProcessMouseLeftClick(ProcessMypanelMouseLeftClick);
			myPanel.ProcessKeyDownCommand=new ProcessKeyDownCommand(ProcessKeyCommand);

			myPanel.ProcessInputModeChanged=new ProcessInputModeChanged(ProcessInputModeChanged);

			myPanel.ProcessD0KeyPressed =new ProcessD0KeyPressed(ChangeIsAutoGetImage   );

		
			this.Controls.Add(myPanel);

			// These three items read CurrentSelectedItem, which throws when no row is selected, so
			// they stay disabled while no PC is saved.
			this.menuItem9.Enabled =(Resource.PCs.Count==0)? false:true ;   
			this.menuItem11.Enabled =(Resource.PCs.Count==0)? false:true ;
			this.menuItem12.Enabled =(Resource.PCs.Count==0)? false:true ;

			foreach ( Computer  a in Resource.PCs ) 
			{
				this.listView1.Items.Add(new ListViewItem(new string[] {a.Note,a.Host}));
			
			}
			this.listView1.Focus();
			// Selecting the first row gives CurrentSelectedItem an index to read.
			if (listView1.Items.Count>0) listView1.Items[0].Selected=true;


			this.Show();
			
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.menuItem23 = new System.Windows.Forms.MenuItem();
            this.menuItem27 = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.mainMenu2 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem19 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem21 = new System.Windows.Forms.MenuItem();
            this.menuItem22 = new System.Windows.Forms.MenuItem();
            this.menuItem28 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.menuItem18 = new System.Windows.Forms.MenuItem();
            this.menuItem24 = new System.Windows.Forms.MenuItem();
            this.menuItem29 = new System.Windows.Forms.MenuItem();
            this.menuItem30 = new System.Windows.Forms.MenuItem();
            this.menuItem31 = new System.Windows.Forms.MenuItem();
            this.menuItem25 = new System.Windows.Forms.MenuItem();
            this.menuItem26 = new System.Windows.Forms.MenuItem();
            this.menuItem20 = new System.Windows.Forms.MenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem9);
            this.mainMenu1.MenuItems.Add(this.menuItem10);
            // 
            // menuItem9
            // 
            this.menuItem9.Text = "View";
            this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.MenuItems.Add(this.menuItem4);
            this.menuItem10.MenuItems.Add(this.menuItem11);
            this.menuItem10.MenuItems.Add(this.menuItem12);
            this.menuItem10.MenuItems.Add(this.menuItem13);
            this.menuItem10.MenuItems.Add(this.menuItem23);
            this.menuItem10.MenuItems.Add(this.menuItem27);
            this.menuItem10.MenuItems.Add(this.menuItem14);
            this.menuItem10.Text = "Menu";
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "New Connection";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItem11
            // 
            this.menuItem11.Text = "Edit Connection";
            this.menuItem11.Click += new System.EventHandler(this.menuItem11_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Text = "Delete Connection";
            this.menuItem12.Click += new System.EventHandler(this.menuItem12_Click);
            // 
            // menuItem13
            // 
            this.menuItem13.Text = "-";
            // 
            // menuItem23
            // 
            this.menuItem23.Text = "Home Page";
            this.menuItem23.Click += new System.EventHandler(this.menuItem23_Click);
            // 
            // menuItem27
            // 
            this.menuItem27.Text = "-";
            // 
            // menuItem14
            // 
            this.menuItem14.Text = "Exit Program";
            this.menuItem14.Click += new System.EventHandler(this.menuItem14_Click);
            // 
            // mainMenu2
            // 
            this.mainMenu2.MenuItems.Add(this.menuItem1);
            this.mainMenu2.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "View";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.MenuItems.Add(this.menuItem3);
            this.menuItem2.MenuItems.Add(this.menuItem7);
            this.menuItem2.MenuItems.Add(this.menuItem19);
            this.menuItem2.MenuItems.Add(this.menuItem8);
            this.menuItem2.MenuItems.Add(this.menuItem21);
            this.menuItem2.MenuItems.Add(this.menuItem22);
            this.menuItem2.MenuItems.Add(this.menuItem28);
            this.menuItem2.MenuItems.Add(this.menuItem6);
            this.menuItem2.MenuItems.Add(this.menuItem5);
            this.menuItem2.MenuItems.Add(this.menuItem15);
            this.menuItem2.MenuItems.Add(this.menuItem20);
            this.menuItem2.Text = "Menu";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "Usage";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Text = "-";
            // 
            // menuItem19
            // 
            this.menuItem19.Text = "Switch Command Mode";
            this.menuItem19.Click += new System.EventHandler(this.menuItem19_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Text = "Mouse Double Click";
            this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
            // 
            // menuItem21
            // 
            this.menuItem21.Text = "Mouse Right Click";
            this.menuItem21.Click += new System.EventHandler(this.menuItem21_Click);
            // 
            // menuItem22
            // 
            this.menuItem22.Text = "Send Text";
            this.menuItem22.Click += new System.EventHandler(this.menuItem22_Click);
            // 
            // menuItem28
            // 
            this.menuItem28.Text = "-";
            // 
            // menuItem6
            // 
            this.menuItem6.Text = "Browse Computer";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "Image Quality";
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click_1);
            // 
            // menuItem15
            // 
            this.menuItem15.MenuItems.Add(this.menuItem16);
            this.menuItem15.MenuItems.Add(this.menuItem17);
            this.menuItem15.MenuItems.Add(this.menuItem18);
            this.menuItem15.MenuItems.Add(this.menuItem24);
            this.menuItem15.MenuItems.Add(this.menuItem29);
            this.menuItem15.MenuItems.Add(this.menuItem30);
            this.menuItem15.MenuItems.Add(this.menuItem31);
            this.menuItem15.MenuItems.Add(this.menuItem25);
            this.menuItem15.MenuItems.Add(this.menuItem26);
            this.menuItem15.Text = "Shortcut Command";
            // 
            // menuItem16
            // 
            this.menuItem16.Text = "Send Voice";
            this.menuItem16.Click += new System.EventHandler(this.menuItem16_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Text = "Shutdown Computer";
            this.menuItem17.Click += new System.EventHandler(this.menuItem17_Click);
            // 
            // menuItem18
            // 
            this.menuItem18.Text = "Open Webpage";
            this.menuItem18.Click += new System.EventHandler(this.menuItem18_Click);
            // 
            // menuItem24
            // 
            this.menuItem24.Text = "-";
            // 
            // menuItem29
            // 
            this.menuItem29.Text = "Lock Computer";
            this.menuItem29.Click += new System.EventHandler(this.menuItem29_Click);
            // 
            // menuItem30
            // 
            this.menuItem30.Text = "Unlock Computer";
            this.menuItem30.Click += new System.EventHandler(this.menuItem30_Click);
            // 
            // menuItem31
            // 
            this.menuItem31.Text = "-";
            // 
            // menuItem25
            // 
            this.menuItem25.Text = "Home Page";
            this.menuItem25.Click += new System.EventHandler(this.menuItem25_Click);
            // 
            // menuItem26
            // 
            this.menuItem26.Text = "Get Register Code";
            this.menuItem26.Click += new System.EventHandler(this.menuItem26_Click);
            // 
            // menuItem20
            // 
            this.menuItem20.Text = "Exit Program";
            this.menuItem20.Click += new System.EventHandler(this.menuItem20_Click);
            // 
            // imageList1
            // 
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.listView1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(16, 16);
            this.panel1.Size = new System.Drawing.Size(240, 168);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Regular);
            this.label2.ForeColor = System.Drawing.Color.DodgerBlue;
            this.label2.Location = new System.Drawing.Point(40, 24);
            this.label2.Size = new System.Drawing.Size(184, 16);
            this.label2.Text = "www.talvodex.com/mobile2";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(8, 8);
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            // 
            // listView1
            // 
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.Columns.Add(this.columnHeader2);
            this.listView1.FullRowSelect = true;
            this.listView1.MultiSelect = false;
            this.listView1.Location = new System.Drawing.Point(16, 56);
            this.listView1.Size = new System.Drawing.Size(208, 96);
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Description";
            this.columnHeader1.Width = 80;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Address";
            this.columnHeader2.Width = 180;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(40, 8);
            this.label1.Size = new System.Drawing.Size(152, 16);
            this.label1.Text = "GPRS Remote Control V4.0";
            // 
            // timer1
            // 
            this.timer1.Interval = 300;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(442, 401);
            this.Controls.Add(this.panel1);
            this.Menu = this.mainMenu1;
            this.Text = "Form1";

        }
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		 
		[MTAThread]
		static void Main() 
		{
      		Application.Run(new Form1());
		}

		
	

		private void menuItem2_Click(object sender, System.EventArgs e)
		{


		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
		    // Blocks overlapping fetches. ProcessRecivedFileFinished clears the flag on both
		    // success and failure.
		    if (isgetingImage) return;
			isgetingImage=true;
			
			// The current mode is saved and input is blocked during the fetch. The failure path
			// restores the saved mode; success always switches to Mouse.
			this.PreKeybordMode=myPanel.KeybordMode;
			this.myPanel.KeybordMode=InputMode.AcceptNothing;
			this.myPanel.CusorImage=imageList1.Images[1];
			Thread t=new Thread(new ThreadStart(NetControl2.GetImage));
			t.Start();

		}
        
	
		
		
		

		private void menuItem9_Click(object sender, System.EventArgs e)
		{
			// Column 1 holds the host name, which is the lookup key into Resource.PCs.
			Computer com=Resource.PCs.GetFromHostName(CurrentSelectedItem.SubItems[1].Text);
			// Without a remembered password, the dialog asks for it before com.Password is encoded
			// below.
			if (!com.IsRememberPassword)
			{	
				AddCumputer acom=new AddCumputer(com,true);
				acom.ShowDialog();
			}

			Resource.PasswordForTransfer=Resource.Encript(com.Password);

			// IndexOf > 0 is true only when the domain appears after the first character. Those
			// hosts use port 80; every other host uses 4567.
			if (com.Host.IndexOf("talretor.net")>0) Resource.Port=80;
			else Resource.Port=4567;

			NetControl2.HostName=CurrentSelectedItem.SubItems[1].Text+":"+Resource.Port.ToString();
			CurrentDeviceName= CurrentSelectedItem.SubItems[1].Text;

			
			// This runs on the calling thread, unlike the View refresh, which starts a worker
			// thread.
			NetControl2.GetImage();
		}
		
		private void ProcessRecivedFileFinished(bool isok,string error) 
		{
			// Cleared first so a later View press works after a failure too.
			isgetingImage =false;

			if (isok) 
			{
          

				// Only the first successful image after connecting swaps the connection list for
				// the screen view and its menu.
				if (IsDeviceListViewShowed )
				{
					this.panel1.Hide();
					IsDeviceListViewShowed =false;
					this.myPanel.Focus();

					this.Menu=this.mainMenu2;
					Resource.IsLogined =true;
				}

                // The old bitmap is released before the new one is loaded to save device memory.
                if (this.myPanel.Photo != null) this.myPanel.Photo.Dispose();
                
				try 
				{
				// Both steps rewrite the screen image file in place. The XOR step applies only at
				// quality index 0 with uncompressed data. Compressed data is expanded from the
				// separate compressed file.
				if (Resource.IsUsingXorImage && Resource.ImageQualityIndex == 0 && !NetControl2.IsCompressData)
						ImageProcess.DeCompressFile(Resource.StoreScreenImageFileFullpath, Resource.StoreScreenImageFileFullpath);

                    if (NetControl2.IsCompressData)  ImageProcess.GetImage(Resource.CompressFilefullpath,Resource.StoreScreenImageFileFullpath,Resource.StoreScreenImageFileFullpath);

						this.myPanel.Photo = new Bitmap(System.IO.Path.GetFullPath(Resource.StoreScreenImageFileFullpath));
                }
                catch
				{
					// Any failure while decoding or loading is reported as a memory shortage. The old
					// bitmap is disposed by now, so the panel lets it go.
					this.myPanel.Photo = null;
					MessageBox.Show("Memery not enough,Please exit some program and retry ", "Error",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				}
				
			   
			
				
				ProcessInputModeChanged(this.myPanel.KeybordMode );
				
			}
			else 
			{		

				this.Text=error;
				this.myPanel.KeybordMode =this.PreKeybordMode;
				this.myPanel.CusorImage =this.imageList1.Images[0];
				// A timeout shows the registration prompt instead of a connection error. No error
				// box appears while NetControl2.IsSendingCommandAndGetImage is set.
				if (Resource.IsTimeout) ShowTimeOutWhenTimeOut();
				else 

				if (!NetControl2.IsSendingCommandAndGetImage) 
		  			MessageBox.Show("Failed connect to "+NetControl2.HostName,"Error",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);	 
				
				// Returning here keeps the restored previous mode and skips the switch to Mouse
				// below.
				return;

			}
			
			this.myPanel.KeybordMode =InputMode.Mouse;
			this.myPanel.CusorImage =this.imageList1.Images[0];

            return;
		}

		private void ShowTimeOutWhenTimeOut()
		{
			if (MessageBox.Show("Software is not registered,Unregistered version of server application will terminated after runing one hour.Get a register code now?","Not Registered",MessageBoxButtons.YesNo,MessageBoxIcon.Question ,MessageBoxDefaultButton.Button1) ==DialogResult.Yes) Resource.OpenWebPage("www.talvodex.com/mobile/reg.htm") ;
            
		}
	
		
		private void Progress(int sended,int total) 
		{
			// The division is integer and truncates: 37 of 150 gives 3700 / 150 = 24. A total of 0
			// throws DivideByZeroException, and sended above 21,474,836 overflows int.
			int progree=sended *100 / total;
			this.Text=progree.ToString()+"%";
			
		}

		private void ChangeIsAutoGetImage() 
		{
			// Wired to key 0 on the panel. The title is refreshed so it shows Auto or Manual.
			Resource.IsAutoGetImageAfterCommand =!Resource.IsAutoGetImageAfterCommand ;
			ProcessInputModeChanged(myPanel.KeybordMode );
		}
		
		private void ProcessMypanelMouseLeftClick(int x,int y) 
		{
			if (Resource.IsTimeout) ShowTimeOutWhenTimeOut();
			else 
			{
				// The loop body is empty and all the work is in the condition. The && order means
				// the retry prompt appears only after a failed send with no timeout. The loop ends
				// on success, timeout or No.
				do {
            
				} while (NetControl2.MouseLeftClick(x,y)==false && !Resource.IsTimeout  &&  MessageBox.Show("Failed connect to "+CurrentDeviceName+",Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question ,MessageBoxDefaultButton.Button1) ==DialogResult.Yes );

			
				ProcessInputModeChanged(myPanel.KeybordMode);
			}
		}

        private void menuItem20_Click(object sender, System.EventArgs e)
        {
            // The file browser is disposed before each Exit call. Exit is issued twice, with a
            // one-second pause between.
            for (int i = 0; i < 2; i++)
            {
                if (BroswerFiles != null) BroswerFiles.Dispose();


                Application.Exit();
                Thread.Sleep(1000);

            }
        }

		private void menuItem19_Click(object sender, System.EventArgs e)
		{	
		    MessageBox.Show("Please Press * ","",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1); 
		}

		
	
		private void MouseRightClick ()
		{

			if (Resource.IsTimeout) ShowTimeOutWhenTimeOut();
			else 
			{
				// The click uses the cursor position in photo coordinates that the panel reports.
				Point p=this.myPanel.CusorPointInPhoto;

				do 
				{
				
                } while (NetControl2.MouseRightClick(p.X,p.Y)==false && !Resource.IsTimeout &&   MessageBox.Show("Failed connect to "+CurrentDeviceName+",Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question ,MessageBoxDefaultButton.Button1) ==DialogResult.Yes);
				
				 ProcessInputModeChanged(myPanel.KeybordMode);
			}
		}

		private void MouseDoubleClick ()
		{
			if (Resource.IsTimeout) ShowTimeOutWhenTimeOut();
			else 
			{
				Point p=this.myPanel.CusorPointInPhoto;

				do {
					
				
                } while (NetControl2.MouseDoubleClick(p.X,p.Y)==false && !Resource.IsTimeout &&   MessageBox.Show("Failed connect to "+CurrentDeviceName+",Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question ,MessageBoxDefaultButton.Button1) ==DialogResult.Yes );
				
				 ProcessInputModeChanged(myPanel.KeybordMode);
			}
		}

		private void ProcessKeyCommand(string keycommand)
		{
			if (Resource.IsTimeout) ShowTimeOutWhenTimeOut();
			else 
			{
				do {

				} while (NetControl2.SendQuickCommand (keycommand)==false && !Resource.IsTimeout &&  MessageBox.Show("Failed connect to "+CurrentDeviceName+",Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question ,MessageBoxDefaultButton.Button1) ==DialogResult.Yes);
			
				ProcessInputModeChanged(myPanel.KeybordMode);
			}
		}

		private void ProcessInputModeChanged(InputMode mode)
		{
			string modetext= (Resource.IsAutoGetImageAfterCommand)? " -Auto" : " -Manual";
		// The title shows the input mode plus Auto or Manual. For AcceptNothing the title is left
		// unchanged.
		if (mode ==InputMode.Keybord) this.Text="Keyboard "+modetext;
		else if  (mode ==InputMode.Mouse) this.Text="Mouse "+modetext;
		}
		
		private void menuItem21_Click(object sender, System.EventArgs e)
		{
			if (Resource.IsRegistered) MouseRightClick();
			else Resource.ShowUnRegisterWindows() ;
		}

		private void menuItem22_Click(object sender, System.EventArgs e)
		{
			if (Resource.IsRegistered)		
			{
			EditNote a=new EditNote ();
			a.ShowDialog();
			// Empty text means nothing is sent. Otherwise the text goes to the PC as a quick
			// command.
			if (a.s!="") 
				ProcessKeyCommand (a.s);
			
			}
			else Resource.ShowUnRegisterWindows() ;

		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			// Keep this text in step with the key handling in ImagePanel.
			string usage="* Change Keyboard/Mouse Mode\n0 Switch Image Receving Mode\n\nKeyboard Mode:\n\n1 Open My Computer\n2 Show Desktop\n3 Show Start Menu\n4 Close Application\n5 Back or Back to Pre Folder\n6 Show Property\n7 Maximize Window\n8 Minimize Window\n9 Esc Key\n# Switch Windows\nDirection Direction Key\nEnter Enter Key\n\nMouse Mode:\n\n1 Zoom out\n2 Zoom in\n3 Original Size\n4 Mobile Screen Size\n5 Move Image Up\n7 Move Image Left\n8 Move Image Down\n9 Move Image Right\n# Go to Right-Down Position\nDirectionKey Move Mouse\nEnter Mouse Left Click\n";
			MessageBox.Show(usage,"Usage",MessageBoxButtons.OK,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);

		}

		/// <summary>
		/// The timer keeps polling until the screen view is showing, then focuses the panel and
		/// stops itself.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if (!IsDeviceListViewShowed ) 
			{
				timer1.Enabled =false;
				this.myPanel.Focus();
			}

			
		}

		private void MessageSendBegin()
		{
		    this.Text="Sending Command...";
		}

		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			this.MouseDoubleClick ();
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException when no row is selected.
		/// </summary>
		private ListViewItem CurrentSelectedItem {get {return this.listView1.Items[listView1.SelectedIndices[0]];}}

		private void menuItem11_Click(object sender, System.EventArgs e)
		{
			Computer com=Resource.PCs.GetFromHostName(CurrentSelectedItem.SubItems[1].Text);
			AddCumputer acom=new AddCumputer(com,false);
			acom.ShowDialog();
			
			// The dialog edits com in place. The row is rewritten from it whether or not anything
			// changed.
			this.CurrentSelectedItem.SubItems[0].Text=com.Note;
			this.CurrentSelectedItem.SubItems[1].Text=com.Host;
			
		}
		

		private void menuItem14_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			AddCumputer acom=new AddCumputer();
			acom.ShowDialog();

			// AddedComputer is null when the dialog was cancelled.
			if (acom.AddedComputer !=null) 
			{
			this.listView1.Items.Add(new ListViewItem(new string[] {acom.AddedComputer.Note,acom.AddedComputer.Host}));
			this.listView1.Items[this.listView1.Items.Count-1].Selected=true;
			}
			
			this.menuItem9.Enabled =(Resource.PCs.Count==0)? false:true ;   
			this.menuItem11.Enabled =(Resource.PCs.Count==0)? false:true ;
			this.menuItem12.Enabled =(Resource.PCs.Count==0)? false:true ;
		}

		private void menuItem12_Click(object sender, System.EventArgs e)
		{
			// An empty list returns early. A non-empty list still needs a selected row.
			if (this.listView1.Items.Count ==0) return;
			Resource.PCs.RemoveFromHostName(CurrentSelectedItem.SubItems[1].Text);
			// The removal is written to file at once.
			Resource.PCs.SaveToFile();
			this.listView1.Items.Remove(CurrentSelectedItem);
			// Reselecting the last row keeps CurrentSelectedItem usable for the next action.
			if (this.listView1.Items.Count > 0) this.listView1.Items[this.listView1.Items.Count - 1].Selected = true;
			this.menuItem9.Enabled =(Resource.PCs.Count==0)? false:true ;   
			this.menuItem11.Enabled =(Resource.PCs.Count==0)? false:true ;
			this.menuItem12.Enabled =(Resource.PCs.Count==0)? false:true ;
		}

		private void menuItem5_Click_1(object sender, System.EventArgs e)
		{
			SetImageQulity siq=new SetImageQulity();
			siq.ShowDialog ();
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			// The browser is created once and reused for later opens.
			if (BroswerFiles == null) BroswerFiles = new BroswerComputer();
			BroswerFiles.GotFocusCode();
			AppRunner.Run(BroswerFiles); 
		}

		private void menuItem16_Click(object sender, System.EventArgs e)
		{
			if (Resource.IsRegistered)
			{
			SendSound a=new SendSound();
			a.ShowDialog();

			}
			else Resource.ShowUnRegisterWindows();
		}

		private void menuItem17_Click(object sender, System.EventArgs e)
		{
			ShutDownPC a=new ShutDownPC ();
			a.ShowDialog ();
		}

		private void menuItem18_Click(object sender, System.EventArgs e)
		{
			if (!Resource.IsRegistered) {Resource.ShowUnRegisterWindows (); return;}
			
			EditNote a=new EditNote("Webpage address:");
			a.Text="Open Webpage";
			a.ShowDialog();
			

			// The if covers only the loop, so the title refresh below always runs. This loop does
			// not stop on a timeout, unlike the other retry loops.
			if (a.s!="") 
					do 
				{
				} 
				while (NetControl2.OpenWebPageInComputer(a.s)==false &&  MessageBox.Show("Connection failed,Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question ,MessageBoxDefaultButton.Button1) ==DialogResult.Yes );
				
				 ProcessInputModeChanged(myPanel.KeybordMode);
			
		}

		private void menuItem23_Click(object sender, System.EventArgs e)
		{
			Resource.OpenWebPage ("www.talvodex.com/mobile2");
		}

		private void menuItem25_Click(object sender, System.EventArgs e)
		{
			Resource.OpenWebPage("www.talvodex.com/mobile2");
		}

		private void menuItem26_Click(object sender, System.EventArgs e)
		{
			Resource.OpenWebPage("www.talvodex.com/mobile2/reg.htm");
		}

		private void menuItem29_Click(object sender, System.EventArgs e)
		{

			
			// Same retry loop as the mouse actions: an empty body, with the prompt shown only
			// after a failed send.
			do 
			{
			} 
			while (NetControl2.LockPC()==false &&  MessageBox.Show("Failed connect to "+CurrentDeviceName+",Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question ,MessageBoxDefaultButton.Button1) ==DialogResult.Yes );
			 ProcessInputModeChanged(myPanel.KeybordMode);
		}

		private void menuItem30_Click(object sender, System.EventArgs e)
		{
			UnlockPC upc=new UnlockPC ();
			upc.ShowDialog ();
			ProcessInputModeChanged(myPanel.KeybordMode);

		}
	}
}
