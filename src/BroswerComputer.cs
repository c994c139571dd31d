/*
 * Browses a remote computer's folders from the device and runs file commands on them through
 * NetControl2. The root list (system folder, "my" folder, then drives) is fetched on a timer tick
 * after construction and kept in the static RootFolders, so later instances reuse it. Entering a
 * folder fetches and decodes its listing once and caches it on the Folder. Assigning CurrentFolder
 * redraws the header and the list from that cache. GotFocusCode swaps NetControl2's callbacks for
 * this form's handlers and hooks the back key; Close undoes both and hides the form, and most menu
 * commands sit behind a registration check.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SmartDeviceApplication1
{
	public class BroswerComputer : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// Shared by all instances and filled only by GetrootFolders, in a fixed order: index 0 is
		/// the system folder, index 1 the "my" folder, then the drives. The CurrentFolder setter
		/// reads indices 0 and 1 by position.
		/// </summary>
		private static ArrayList RootFolders=new ArrayList();
		/// <summary>
		/// The root fetch runs on the first tick, 300 ms after the constructor enables this timer,
		/// and not inside the constructor itself.
		/// </summary>
		private System.Windows.Forms.Timer timerForGetRootFolders;
		
		/// <summary>
		/// Each of these three holds the NetControl2 handler that was active before GotFocusCode
		/// installed this form's own, and menuItem1_Click puts it back.
		/// </summary>
		private ProcessFileTransferProgress PrePrcessFileReceviedProgress;
		private ProcessFileReceiveFinished PreProcessFileReceiveFinished;
		private ProcessMessageBeginSend PreProcessMessageBeginSend;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private Folder currentfolder=null;
		/// <summary>
		/// Null means the root list. Any other value shows that folder's cached child folders and
		/// files, preceded by a ".." entry.
		/// </summary>
		private Folder CurrentFolder
		{
			get{return currentfolder;}
			set
			{
				currentfolder=value;

				if(value==null)
				{
					label1.Text="\\";
					label1.Update();
					pictureBox1.Image=imageList1.Images[3];
					listView1.Items.Clear();
					foreach(Folder folder in RootFolders)
						listView1.Items.Add(folder);
				}
				else
				{
					// A path under the system or "my" folder is shown with that root's path
					// replaced by the root's Text. Any other path is shown as is. This needs at
					// least two RootFolders, which exist once a folder has been entered.
					Folder systemfolder=(Folder)RootFolders[0];
					Folder myfolder=(Folder)RootFolders[1];
					if(value.Fullpath.StartsWith(systemfolder.Fullpath)==true)
						label1.Text=value.Fullpath.Replace(systemfolder.Fullpath,systemfolder.Text);
					else
					{
						if(value.Fullpath.StartsWith(myfolder.Fullpath)==true)
							label1.Text=value.Fullpath.Replace(myfolder.Fullpath,myfolder.Text);
						else
							label1.Text=value.Fullpath;
					}
					label1.Update();
					pictureBox1.Image=imageList1.Images[3];
					listView1.Hide();
					listView1.Items.Clear();
					// The ".." entry gets the shown folder as its parent, so Enter on it goes to
					// value.ParentFolder. From a root folder, whose parent is null, that leads
					// back to the root list.
					listView1.Items.Add(new Folder("..",value));
					foreach(System.Windows.Forms.ListViewItem item in value.ChildFolders)
						listView1.Items.Add(item);
					foreach(System.Windows.Forms.ListViewItem item in value.FileItems)
						listView1.Items.Add(item);
					// Index 0 always exists here because it is the ".." entry. menuItem2_Popup
					// relies on that position to disable Open and Delete.
					this.listView1.Items[0].Selected=true;
					this.listView1.Items[0].Focused=true;
					listView1.Show();
					listView1.Focus();
				}
			}
		}
		public BroswerComputer()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// The layout is set by hand after InitializeComponent: a 16-pixel header strip with a
			// 16x16 icon and the path label, and the list filling the rest of the form.
			panel1.Location=new Point(0,0);
			panel1.Size=new Size(this.Width,16);
			pictureBox1.Location=new Point(0,0);
			pictureBox1.Size=new Size(16,16);
			label1.Location=new Point(18,2);
			label1.Width=this.Width;
			listView1.Location=new Point(0,16);
			listView1.Size=new System.Drawing.Size(this.Width,this.Height-16);
			listView1.Font=label1.Font;

			// The icons are copied into the shared list only while it is empty, so they are added
			// once across instances. ImageIndex 0, 1 and 2 pick the system, "my" and drive icons,
			// and index 3 is the header icon.
			if(GetFolderInfo.ImageListForMobile.Images.Count==0)
			{
				foreach(Image image in this.imageList1.Images)
					GetFolderInfo.ImageListForMobile.Images.Add(image);
			}
			listView1.SmallImageList=GetFolderInfo.ImageListForMobile;

			this.listView1.KeyDown+=new KeyEventHandler(this.listView1_KeyDown);
			
			
			// On the first instance RootFolders is still empty here, so the list starts empty and
			// GetrootFolders fills it later. Later instances show the cached roots at once and
			// never start the timer.
			CurrentFolder=null;

			if(RootFolders.Count==0)
				timerForGetRootFolders.Enabled=true;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BroswerComputer));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.listView1 = new System.Windows.Forms.ListView();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.timerForGetRootFolders = new System.Windows.Forms.Timer();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Close";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.MenuItems.Add(this.menuItem3);
			this.menuItem2.MenuItems.Add(this.menuItem5);
			this.menuItem2.MenuItems.Add(this.menuItem4);
			this.menuItem2.MenuItems.Add(this.menuItem8);
			this.menuItem2.MenuItems.Add(this.menuItem6);
			this.menuItem2.MenuItems.Add(this.menuItem7);
			this.menuItem2.MenuItems.Add(this.menuItem9);
			this.menuItem2.Text = "Menu";
			this.menuItem2.Popup += new System.EventHandler(this.menuItem2_Popup);
			// 
			// menuItem3
			// 
			this.menuItem3.Text = "Download To Mobile";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Text = "Transfer File To Computer";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Text = "Open In Computer";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Text = "-";
			// 
			// menuItem6
			// 
			this.menuItem6.Text = "New Folder";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Text = "Delete";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Text = "Property";
			this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
			// 
			// listView1
			// 
			this.listView1.Location = new System.Drawing.Point(64, 96);
			this.listView1.Size = new System.Drawing.Size(176, 128);
			this.listView1.View = System.Windows.Forms.View.List;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Location = new System.Drawing.Point(24, 8);
			this.panel1.Size = new System.Drawing.Size(248, 72);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(80, 24);
			this.label1.Size = new System.Drawing.Size(128, 16);
			this.label1.Text = "label1";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(8, 16);
			this.pictureBox1.Size = new System.Drawing.Size(32, 24);
			// 
			// imageList1
			// 
			this.imageList1.Images.Add((System.Drawing.Image)(resources.GetObject("resource")));
			this.imageList1.Images.Add((System.Drawing.Image)(resources.GetObject("resource1")));
			this.imageList1.Images.Add((System.Drawing.Image)(resources.GetObject("resource2")));
			this.imageList1.Images.Add((System.Drawing.Image)(resources.GetObject("resource3")));
			this.imageList1.Images.Add((System.Drawing.Image)(resources.GetObject("resource4")));
			this.imageList1.Images.Add((System.Drawing.Image)(resources.GetObject("resource5")));
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// timerForGetRootFolders
			// 
			this.timerForGetRootFolders.Interval = 300;
			this.timerForGetRootFolders.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// BroswerComputer
			// 
			this.ClientSize = new System.Drawing.Size(458, 257);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.listView1);
			this.Menu = this.mainMenu1;
			this.Text = "File Browser";
			this.GotFocus += new System.EventHandler(this.BroswerComputer_GotFocus);

		}
		#endregion

		/// <summary>
		/// Close. This also runs when the root fetch is declined. Removing a new delegate built
		/// from the same method and instance detaches the one GotFocusCode added, because delegates
		/// compare by target and method. The form is hidden, not disposed, so its cached state
		/// survives.
		/// </summary>
		private void menuItem1_Click(object sender, EventArgs e)
		{
			NetControl2.PrcessFileReceviedProgress=PrePrcessFileReceviedProgress;
			NetControl2.ProcessFileReceiveFinished=PreProcessFileReceiveFinished;
			NetControl2.ProcessMessageBeginSend=PreProcessMessageBeginSend;
			AppRunner.BackKeyPressed-=new HandledEventHandler(AppRunner_BackKeyPressed);
			this.Hide();
		}
		
		private void Progress(int sended,int total)
		{
			// Integer percentage; 150 of 600 gives 25. total must be nonzero. The product is taken
			// in a long, so files above 21 MB give the right figure too.
			int i=(int)((long)sended*100/total);
			this.Text=i.ToString()+"%";
		}
		/// <summary>
		/// Like Progress and ProcessRecivedFileFinished, this is installed by GotFocusCode as a
		/// NetControl2 callback, and it reports only through the form's title.
		/// </summary>
		private void MessageSendBegin()
		{
			this.Text="Sending Command...";
		}
		private void ProcessRecivedFileFinished(bool isok,string error)
		{
			this.Text=Resource.SoftName;
			
		}
		
		/// <summary>
		/// Retries until the fetch succeeds or the user declines, which closes the browser as its
		/// Close key does. Decoding runs only after a success.
		/// </summary>
		private void GetrootFolders()
		{
			bool isok=false;
			do
			{
				isok=NetControl2.GetComputerRootFolderInfoFile();
				if(isok==false)
					if(MessageBox.Show("Connection Failed,Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1)==DialogResult.No)
					{
								
						menuItem1_Click(this,EventArgs.Empty);
						return;
					}
			}
			while(isok==false);

			string systemfolder=null;
			string myfolder=null;
			string[] drivers=null;
			// Reads the listing that the successful fetch left at
			// Resource.StoreComputerFilesInfoFullpath and splits it into the two special folders
			// and the drive names.
			GetFolderInfo.DecodeSystemFoderAndDrivers(Resource.StoreComputerFilesInfoFullpath,ref systemfolder,ref myfolder,ref drivers);
			
			// The add order sets the indices the CurrentFolder setter depends on. Each root gets a
			// null parent, so ".." or Back from it returns to the root list.
			Folder sf=new Folder(systemfolder,null);
			sf.ImageIndex=0;
			RootFolders.Add(sf);
			
			Folder mf=new Folder(myfolder,null);
			mf.ImageIndex=1;
			RootFolders.Add(mf);
			foreach(string drivername in drivers)
			{
				Folder d=new Folder(drivername,null);
				d.ImageIndex=2;
				RootFolders.Add(d);
			}
			// The items are added directly because the constructor's CurrentFolder=null ran while
			// RootFolders was still empty.
			foreach(Folder folder in RootFolders)
				this.listView1.Items.Add(folder);
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Disabled first, so no further tick starts a second fetch while a retry prompt is
			// open.
			timerForGetRootFolders.Enabled=false;
			GetrootFolders();
		}

		/// <summary>
		/// First selected list item, either a Folder or a FileItem, or null when nothing is
		/// selected. Callers branch on its type.
		/// </summary>
		private object CurrentSelectedItem
		{
			get
			{
				if(listView1.SelectedIndices.Count==0)
					return null;
				else
					return listView1.Items[listView1.SelectedIndices[0]];
			}
		}
		/// <summary>
		/// Passed to TransferFile by menuItem5_Click and called for an uploaded file. It adds the
		/// file to the current folder's cache, which changes the count menuItem5_Click compares. It
		/// needs a non-null CurrentFolder, which menuItem5_Click checks first.
		/// </summary>
		private void FileItemAddedToCurrentFolder(FileItem file)
		{
			file.ParentFolder=CurrentFolder;
			CurrentFolder.FileItems.Add(file);
		}
		private void listView1_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Enter)
			{
				if(this.CurrentSelectedItem is Folder)
				{
					Folder folder=(Folder)CurrentSelectedItem;
					if(folder.Text=="..")
						CurrentFolder=folder.ParentFolder.ParentFolder;
					else
					{
						// A folder's listing is fetched once. After IsUpdate is set, entering it
						// again uses the cached ChildFolders and FileItems without a network call,
						// so only this form's own changes show up.
						if(folder.IsUpdate==false)
						{
							bool isok=false;
							do
							{
								isok=NetControl2.GetComputerFolderInfoFile(folder.Fullpath);
								if(isok==false)
									if(MessageBox.Show("Connection Failed,Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1)==DialogResult.No)
									{
										// Declining leaves the view and IsUpdate unchanged, so the
										// next Enter on the folder tries the fetch again.
										return;	
									}
							}
							while(isok==false);

							string[] childfolder=null;
							string[] filesnames=null;
							string[] fileslength=null;
							// fileslength is read at the same index as filesnames, so it has to be
							// at least as long.
							GetFolderInfo.DecodeInfo(Resource.StoreComputerFilesInfoFullpath,ref childfolder,ref filesnames,ref fileslength);

							// Ensures exactly one separator before the names are appended. For
							// example, "C:\" stays as it is and "C:\Data" becomes "C:\Data\".
							string path=folder.Fullpath[folder.Fullpath.Length-1]=='\\'?folder.Fullpath:folder.Fullpath+"\\";
							if(childfolder!=null)
							{
								foreach(string name in childfolder)
									folder.ChildFolders.Add(new Folder(path+name,folder));
							}
							if(filesnames!=null)
							{
								for(int i=0;i<filesnames.Length;i++)
									folder.FileItems.Add(new FileItem(path+filesnames[i],fileslength[i],folder));
							}
							folder.IsUpdate=true;
						}
						CurrentFolder=folder;
						
					}
				}
			}
			else
			{
				if(e.KeyCode==Keys.Escape)
				{
					e.Handled=true;
				}
				else
				{
					// The paging keys move from the selected item, so they do nothing without one.
					if(listView1.SelectedIndices.Count==0)
						return;
					if(e.KeyCode==Keys.Right)
					{
						// Right pages forward by rows of 9 and selects the middle of the next row,
						// clamped to the last item. For example, index 4 gives row 1, end 17 and
						// start 9, so index 13 is selected. With 12 items, end becomes 11, start
						// 3, and index 7 is selected.
						int row=this.listView1.SelectedIndices[0]/9+1;
						int end=(row+1)*9-1;
						if(end>=listView1.Items.Count)
							end=listView1.Items.Count-1;
						int start=end-8;
						if(start <0)
							start=0;
						this.listView1.Items[listView1.SelectedIndices[0]].Selected=false;
						System.Windows.Forms.ListViewItem item=listView1.Items[(start+end)/2];
						item.Selected=true;
						item.Focused=true;
						listView1.EnsureVisible(end);
					}
					else
					{
						if(e.KeyCode==Keys.Left)
						{
							// Left pages back by a row of 9. For example, index 20 gives row 3,
							// start 9 and end 17, so index 13 is selected. Index 4 clamps start to
							// 0 and selects index 4; with 3 items end is clamped to 2 and index 1 is
							// selected.
							int row=listView1.SelectedIndices[0]/9+1;
							int start=(row-1)*9-1-8;
							if(start <0)
								start=0;
							int end=start+8;
							if(end>=listView1.Items.Count)
								end=listView1.Items.Count-1;
							this.listView1.Items[listView1.SelectedIndices[0]].Selected=false;
							System.Windows.Forms.ListViewItem item=listView1.Items[(start+end)/2];
							item.Selected=true;
							item.Focused=true;
							listView1.EnsureVisible(start);
						}
						else
						{
							// F8 jumps to the first item and F9 to the last, each scrolled into
							// view.
							if(e.KeyCode==Keys.F8)
							{
								this.listView1.Items[listView1.SelectedIndices[0]].Selected=false;
								System.Windows.Forms.ListViewItem item=listView1.Items[0];
								item.Selected=true;
								item.Focused=true;
								listView1.EnsureVisible(0);
							}
							else
							{
								if(e.KeyCode==Keys.F9)
								{
									this.listView1.Items[listView1.SelectedIndices[0]].Selected=false;
									System.Windows.Forms.ListViewItem item=listView1.Items[listView1.Items.Count-1];
									item.Selected=true;
									item.Focused=true;		
									listView1.EnsureVisible(listView1.Items.Count-1);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Asks the computer to open the selected file or folder. Anything that is not a FileItem
		/// is treated as a Folder. The title is reset afterwards because MessageSendBegin may have
		/// changed it during the call.
		/// </summary>
		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			if(this.CurrentSelectedItem==null)
				return;
			if(Resource.IsRegistered==true)
			{
				bool isok=false;
				if(this.CurrentSelectedItem is FileItem)
					isok=NetControl2.OpenFileInComputer(((FileItem)CurrentSelectedItem).Fullpath);
				else
					isok=NetControl2.OpenFolderInComputer(((Folder)CurrentSelectedItem).Fullpath);
				this.Text=Resource.SoftName;
				if(isok==false)
					MessageBox.Show("Failed connect to "+NetControl2.HostName,"Error",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
			}
			else
				Resource.ShowUnRegisterWindows();
		}

		private void BroswerComputer_GotFocus(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Back goes up one level, or from a root folder to the root list. On the root list it does
		/// nothing, and the key is marked handled in every case.
		/// </summary>
		private void AppRunner_BackKeyPressed(object sender, HandledEventArgs e)
		{
			if(this.currentfolder!=null)
				this.CurrentFolder=CurrentFolder.ParentFolder;
			e.Handled=true;
		}
		/// <summary>
		/// Close undoes exactly one call of this method: it restores the three handlers saved here
		/// and removes one back-key subscription.
		/// </summary>
		public void GotFocusCode()
		{
			PrePrcessFileReceviedProgress=NetControl2.PrcessFileReceviedProgress;
			PreProcessFileReceiveFinished=NetControl2.ProcessFileReceiveFinished;
			PreProcessMessageBeginSend=NetControl2.ProcessMessageBeginSend;
			NetControl2.PrcessFileReceviedProgress=new ProcessFileTransferProgress(Progress);
			NetControl2.ProcessMessageBeginSend=new ProcessMessageBeginSend(MessageSendBegin);
			NetControl2.ProcessFileReceiveFinished=new ProcessFileReceiveFinished(ProcessRecivedFileFinished);
			AppRunner.BackKeyPressed+=new HandledEventHandler(AppRunner_BackKeyPressed);
		}

		/// <summary>
		/// Download: works only on a file. The local target is the chosen folder plus the file's
		/// name. TransferFile gets true for this direction, while menuItem5_Click passes false to
		/// send to the computer.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			if((this.CurrentSelectedItem is FileItem)==false)
				return;
			SaveFileDialog dialog=new SaveFileDialog();
			dialog.ShowDialog();
			if(dialog.SelectedFolderPath==null)
				return;
			if(Resource.IsRegistered==true)
			{				
				FileItem sourcefile=(FileItem)this.CurrentSelectedItem;
				TransferFile tf=new TransferFile(true,sourcefile,dialog.SelectedFolderPath+"\\"+sourcefile.FileName);
				tf.ShowDialog();
			}
			else
				Resource.ShowUnRegisterWindows();

			
		}

		/// <summary>
		/// Upload into the shown folder, so it does nothing on the root list. The source FileItem
		/// carries the local size as a string and has no parent.
		/// </summary>
		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			if(this.CurrentFolder==null)
				return;
			OpenFileDialog dialog=new OpenFileDialog();
			AppRunner.Run(dialog);
			if(dialog.SelectedFileFullpath!=null)
			{
				if(Resource.IsRegistered==false)
				{
					Resource.ShowUnRegisterWindows();
				}
				else
				{
					FileItem sourcefile=new FileItem(dialog.SelectedFileFullpath,new System.IO.FileInfo(dialog.SelectedFileFullpath).Length.ToString(),null);
					// For example, "D:\Docs" with "a.txt" gives "D:\Docs\a.txt".
					string targetfilepath=CurrentFolder.Fullpath[CurrentFolder.Fullpath.Length-1]!='\\'?CurrentFolder.Fullpath+"\\":CurrentFolder.Fullpath;
					TransferFile tf=new TransferFile(false,sourcefile,targetfilepath+System.IO.Path.GetFileName(dialog.SelectedFileFullpath));
					tf.ProcessNewFileSendedToPC=new ProcessNewFileSendedToPC(FileItemAddedToCurrentFolder);
					// If the transfer added a file through FileItemAddedToCurrentFolder, the count
					// differs. Reassigning the same folder then rebuilds the list with item 0
					// selected, and the selection moves to the last item, the new file, since
					// files follow folders.
					int itemscount=CurrentFolder.FileItems.Count;
					tf.ShowDialog();
					if(CurrentFolder.FileItems.Count!=itemscount)
					{
						CurrentFolder=currentfolder;
						listView1.Items[listView1.SelectedIndices[0]].Selected=false;
						listView1.Items[listView1.Items.Count-1].Selected=true;
						listView1.Items[listView1.Items.Count-1].Focused=true;	
						listView1.EnsureVisible(listView1.Items.Count-1);
					}
				}
			}
		}

		/// <summary>
		/// The new folder is cached and appended at the end of the list and selected there. A later
		/// rebuild moves it among the other folders, ahead of the files.
		/// </summary>
		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			if(this.CurrentFolder==null)
				return;
			NewFolder nf=new NewFolder(CurrentFolder);
			nf.ShowDialog();
			
			if(nf.FolderFullpath!=null)
			{
				Folder folder=new Folder(nf.FolderFullpath,CurrentFolder);
				CurrentFolder.ChildFolders.Add(folder);

				listView1.Items.Add(folder);
				listView1.Items[listView1.SelectedIndices[0]].Selected=false;
				listView1.Items[listView1.Items.Count-1].Selected=true;
				listView1.Items[listView1.Items.Count-1].Focused=true;		
				listView1.EnsureVisible(listView1.Items.Count-1);
			}
			this.Text=Resource.SoftName;
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			if(Resource.IsRegistered==false)
			{
				Resource.ShowUnRegisterWindows();
				return;
			}
			// After a delete nothing is selected, and the menu stays enabled.
			if(this.CurrentSelectedItem==null)
				return;
			if(MessageBox.Show("Delete\""+((System.Windows.Forms.ListViewItem)this.CurrentSelectedItem).Text+"\"?","Delete",System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question,MessageBoxDefaultButton.Button1)==System.Windows.Forms.DialogResult.No)
				return;
			// Cache and list entries are removed only after the computer reports success.
			// Declining a retry leaves both unchanged.
			if(this.CurrentSelectedItem is Folder)
			{
				bool delok=false;
				Folder folder=(Folder)this.CurrentSelectedItem;
				do
				{
					delok=NetControl2.DelFolderInComputer(folder.Fullpath);
					if(delok==false&&MessageBox.Show("Connection Failed,Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1)==DialogResult.No)
						break;
				}
				while(!delok);
				if(delok)
				{
					this.CurrentFolder.ChildFolders.Remove(folder);
					this.listView1.Items.Remove(folder);
				}
			}
			else
				if(this.CurrentSelectedItem is FileItem)
			{
				bool delok=false;
				FileItem fileitem=(FileItem)this.CurrentSelectedItem;
				do
				{
					delok=NetControl2.DelFileInComputer(fileitem.Fullpath);
					if(delok==false&&MessageBox.Show("Connection Failed,Retry it?","Error",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1)==DialogResult.No)
						break;
				}
				while(!delok);
				if(delok)
				{
					this.CurrentFolder.FileItems.Remove(fileitem);
					this.listView1.Items.Remove(fileitem);
				}
			}
			
			this.Text=Resource.SoftName;
		
		}


		/// <summary>
		/// Runs on each popup. With nothing selected, isfolder is false, so Download and Property
		/// stay enabled and their handlers check the selection themselves. A selected ".." counts
		/// as a folder.
		/// </summary>
		private void menuItem2_Popup(object sender, System.EventArgs e)
		{
			if(this.CurrentFolder==null)//在根目录的时候只能查看
			{
				foreach(System.Windows.Forms.MenuItem item in this.menuItem2.MenuItems)
					item.Enabled=false;
				menuItem4.Enabled=true;
			}
			else
			{
				bool isfolder=this.CurrentSelectedItem is Folder;
				menuItem3.Enabled=!(isfolder);
				menuItem5.Enabled=true;
				menuItem4.Enabled=!(listView1.Items[0].Selected);
				menuItem6.Enabled=true;
				menuItem7.Enabled=!(listView1.Items[0].Selected);
				menuItem9.Enabled=!(isfolder);
			}
			
		}

		private void menuItem9_Click(object sender, System.EventArgs e)
		{
			// After a delete nothing is selected, and the menu stays enabled.
			if(this.CurrentSelectedItem==null)
				return;
			// Property assumes the selection is a FileItem. menuItem2_Popup disables it for
			// folders.
			ShowFileInfo sfi=new ShowFileInfo((FileItem)this.CurrentSelectedItem);
			sfi.ShowDialog();
		}

	}
}
