/*
 * Shows a full-screen list for browsing the device file system and picking one file. The
 * CurrentFolder setter is the only code that refills the list: null shows the fixed root folders,
 * and any other Folder shows a '..' entry, its subfolders and its files. Enter on a folder, the
 * '..' entry and the shared back key all navigate by assigning CurrentFolder. Select stores the
 * chosen file's path in SelectedFileFullpath, or null when a folder is highlighted, and closes the
 * dialog. Both menu commands detach the back-key handler from AppRunner first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
namespace SmartDeviceApplication1 
{
	public class OpenFileDialog: Form
	{
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private ListView listView1;
        private Panel panel1;
        private PictureBox pictureBox1;
        private Label label1;
        private MenuItem menuItem2;
        private ImageList imageList1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        /// <summary>
        /// Assigning rebuilds the header and the list and selects the first entry. Assigning the
        /// same folder again reloads its contents from disk.
        /// </summary>
        private Folder CurrentFolder
        {
            get { return currentfolder; }
            set
            {
                currentfolder = value;
                if (value == null)//root folder
                {
                    label1.Text = "\\";
                    label1.Update();
                    pictureBox1.Image = imageList1.Images[0];
                    listView1.Items.Clear();
                    foreach (Folder afolder in RootFolders)
                        listView1.Items.Add(afolder);
                    // Relies on RootFolders being filled before the first assignment, which the
                    // constructor does.
                    listView1.Items[0].Selected = true;
                }
                else
                {
                    label1.Text = value.Fullpath;
                    label1.Update();
                    pictureBox1.Image = imageList1.Images[1];
                    listView1.Hide();
                    listView1.Items.Clear();
                    // The '..' entry gets the current folder as its parent, so the Enter handler
                    // climbs two ParentFolder links to reach the folder above.
                    listView1.Items.Add(new Folder("..", value));//include a link to parent folder
                    DirectoryInfo fileinfo = new DirectoryInfo(value.Fullpath);
                    // A missing folder, such as an absent storage card, lists as empty.
                    DirectoryInfo[] dirs = fileinfo.Exists ? fileinfo.GetDirectories() : new DirectoryInfo[0];
                    FileInfo[] files = fileinfo.Exists ? fileinfo.GetFiles() : new FileInfo[0];
                    // Subfolders are listed before files, each group in the order DirectoryInfo
                    // returns them.
                    foreach (DirectoryInfo adir in dirs)
                    {
                        listView1.Items.Add(new Folder(adir.FullName, value));
                    }
                    foreach (FileInfo afile in files)
                    {
                        listView1.Items.Add(new FileItem(afile.FullName, afile.Length.ToString(), value, null));
                    }
                    // The '..' entry is always present here, so index 0 exists even in an empty
                    // folder.
                    listView1.Items[0].Selected = true;
                    listView1.Items[0].Focused=true;
                    listView1.Show();
                    listView1.Focus();
                }
            }
        }

        /// <summary>
        /// Fixed top-level entries shown when CurrentFolder is null. Each has a null parent, so
        /// '..' or back from one of them returns to this root view.
        /// </summary>
        ArrayList RootFolders = new ArrayList();
        /// <summary>
        /// Read by the caller after the dialog closes. It stays null on Cancel or when no file was
        /// selected.
        /// </summary>
        public string SelectedFileFullpath = null;
        private Folder currentfolder = null;
        public OpenFileDialog()
		{
            InitializeComponent();
            // Stays subscribed while the dialog is open. Both menu handlers remove it, so the
            // shared event stops reaching a dialog closed through either command.
            AppRunner.BackKeyPressed += new HandledEventHandler(AppRunner_BackKeyPressed);
            // Replaces the designer layout with a 16-pixel header strip across the top and the
            // list filling the rest of the form.
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Size = new Size(this.Width, 16);

            pictureBox1.Location = new System.Drawing.Point(0, 0);
            pictureBox1.Size = new Size(16, 16);
            label1.Location = new System.Drawing.Point(18, 2);
            label1.Width = this.Width;
            listView1.Location = new System.Drawing.Point(0, 16);
            listView1.Size = new Size(this.Width, this.Height-16);
            listView1.Font = label1.Font;
            listView1.SmallImageList = GetFolderInfo.ImageListForMobile;
            listView1.KeyDown +=new KeyEventHandler(listView1_KeyDown);
            RootFolders.Add(new Folder(@"\profiles", null));
            RootFolders.Add(new Folder(@"\Storage", null));
            RootFolders.Add(new Folder(@"\Storage Card", null));
            RootFolders.Add(new Folder(@"\Temp", null));
            RootFolders.Add(new Folder(@"\Windows", null));
            // Must come after the RootFolders additions, because the setter selects the first root
            // entry.
            this.CurrentFolder = null;
		}
		
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		


        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OpenFileDialog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.imageList1 = new System.Windows.Forms.ImageList();
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            this.menuItem1.Text = "Cancel";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            this.menuItem2.Text = "Select";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.Columns.Add(this.columnHeader2);
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.Location = new System.Drawing.Point(24, 96);
            this.listView1.Size = new System.Drawing.Size(216, 128);
            this.listView1.View = System.Windows.Forms.View.Details;
            this.columnHeader1.Text = "ColumnHeader";
            this.columnHeader1.Width = 128;
            this.columnHeader2.Text = "ColumnHeader";
            this.columnHeader2.Width = 40;
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Location = new System.Drawing.Point(24, 8);
            this.panel1.Size = new System.Drawing.Size(248, 72);
            this.label1.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(80, 24);
            this.label1.Size = new System.Drawing.Size(128, 16);
            this.label1.Text = "label1";
            this.pictureBox1.Location = new System.Drawing.Point(8, 16);
            this.pictureBox1.Size = new System.Drawing.Size(32, 24);
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.ClientSize = new System.Drawing.Size(458, 257);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.listView1);
            this.Menu = this.mainMenu1;
            this.Text = "Select File For Transfer";
        }
        #region Event Handler
        private void menuItem1_Click(object sender, EventArgs e)
        {
            AppRunner.BackKeyPressed -= new HandledEventHandler(AppRunner_BackKeyPressed);
            this.Close();
        }

        private void menuItem2_Click(object sender, EventArgs e)
        {
            AppRunner.BackKeyPressed -= new HandledEventHandler(AppRunner_BackKeyPressed);
            if(CurrentSelectedItem is FileItem)
                SelectedFileFullpath=((FileItem)CurrentSelectedItem).Fullpath;
            else SelectedFileFullpath=null;
            this.Close();
        }
    #endregion

        /// <summary>
        /// Returns the first selected ListViewItem, or null when nothing is selected. Callers test
        /// its runtime type to tell folders from files.
        /// </summary>
        object CurrentSelectedItem
        {
            get
            {
                if (listView1.SelectedIndices.Count == 0)
                    return null;
                return listView1.Items[listView1.SelectedIndices[0]];
            }
        }

        private void listView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (CurrentSelectedItem is Folder)
                {
                    Folder cfolder = (Folder)CurrentSelectedItem;
                    // Example: inside \Storage\Music, the '..' item's parent is the Music folder,
                    // whose parent is the Storage folder, and Storage becomes current. Inside a
                    // root folder the result is null, and the root list comes back.
                    if (cfolder.Text == "..")
                        this.CurrentFolder =cfolder.ParentFolder.ParentFolder;
                    else
                        this.CurrentFolder = cfolder;
                }
                // Enter on a file does nothing here; choosing a file goes through the Select menu.
                return;
            }

            if (e.KeyCode == Keys.Escape)
            {
                // Escape is consumed here and causes no navigation.
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.Right)
            {
                // Pages in blocks of 9 items and selects the middle of the next block. Index 4
                // gives end 17, start 9, and selects 13. With 12 items end is clamped to 11 and
                // index 7 is selected. A selection must exist, or SelectedIndices[0] throws.
                int row = listView1.SelectedIndices[0] / 9 + 1;
                int end = (row + 1) * 9 - 1;
                if (end >= listView1.Items.Count)
                {
                    end = listView1.Items.Count - 1;
                }

                int start = end - 8;
                if (start < 0)
                    start = 0;
                listView1.Items[listView1.SelectedIndices[0]].Selected = false;
                ListViewItem nextItem = listView1.Items[(start + end) / 2];
                nextItem.Selected = true;
                nextItem.Focused = true;
                listView1.EnsureVisible(end);
                return;
            }
            if (e.KeyCode == Keys.Left)
            {
                // Moves to the middle of the previous 9-item block. Index 22 gives start 9 and
                // selects 13. Index 13 clamps start to 0 and selects 4. With 3 items end is
                // clamped to 2 and index 1 is selected.
                int row = listView1.SelectedIndices[0] / 9 + 1;
                int start = (row - 1) * 9 - 1 - 8;
                if (start < 0)
                    start = 0;

                int end = start + 8;
                if (end >= listView1.Items.Count)
                    end = listView1.Items.Count - 1;
                listView1.Items[listView1.SelectedIndices[0]].Selected = false;
                ListViewItem nextItem = listView1.Items[(start + end) / 2];
                nextItem.Selected = true;
                nextItem.Focused = true;
                listView1.EnsureVisible(start);
                return;
            }
            if (e.KeyCode == Keys.F8)
            {
                // Jumps to the first entry, which in a folder view is '..'. Like the arrow keys,
                // it needs a current selection.
                listView1.Items[listView1.SelectedIndices[0]].Selected = false;
                ListViewItem first = listView1.Items[0];
                first.Selected = true;
                first.Focused = true;
                listView1.EnsureVisible(0);
                return;
            }
            if (e.KeyCode == Keys.F9)
            {
                listView1.Items[listView1.SelectedIndices[0]].Selected = false;
                // In a folder view this is the last file, else the last subfolder, else '..'.
                ListViewItem last = listView1.Items[listView1.Items.Count - 1];
                last.Selected = true;
                last.Focused = true;
                listView1.EnsureVisible(listView1.Items.Count - 1);
            }


        }

        private void AppRunner_BackKeyPressed(object sender, HandledEventArgs e)
        {
            // Back climbs one level, reaching the root list from a top-level folder. At the root
            // it changes nothing, and the key is always marked handled.
            if (currentfolder != null)
                CurrentFolder = CurrentFolder.ParentFolder;
            
            e.Handled = true;
        }

        
	}
}
