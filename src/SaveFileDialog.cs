/*
 * Lets the user pick a device folder from a tree whose nodes are loaded on demand. The constructor
 * adds fixed root names and loads their subfolders. Selecting a node loads it and its children's
 * subfolders, so the tree stays one level ahead of what is shown. Select stores the chosen path in
 * SelectedFolderPath and in the static PreFolderPath, which later instances use to reopen at the
 * same folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
namespace SmartDeviceApplication1
{
    public class SaveFileDialog : Form
    {
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private TreeView treeView1;
        private ImageList imageList1;
        private MenuItem menuItem2;
        public string SelectedFolderPath = null;
        /// <summary>
        /// Records whether the node's subfolders were already added. UpdateANode must run at most
        /// once per node, or the children appear twice.
        /// </summary>
        private class NodeItem : TreeNode
        {
            public bool IsUpdated = false;
            public NodeItem(string text)
                : base(text)
            {
            }
        }
        /// <summary>
        /// Read only in the constructor, after field initializers run, so setting it on an existing
        /// instance has no effect on that instance.
        /// </summary>
        public bool IsUsingCurrentPath = true;
        private static string PreFolderPath = null;
        void SelectNodeByFolderpath(string folderpath)
        {
            // Example: \Storage\Music becomes Storage and Music. The loop matches Storage among
            // the roots, loads it if needed, moves into its child nodes, then selects Music. A
            // leading backslash is expected, as menuItem2_Click writes.
            string[] buf = folderpath.Substring(1).Split('\\');
            TreeNodeCollection col = treeView1.Nodes;
            for (int i = 0; i < buf.Length; i++)
            {
                foreach (NodeItem anode in col)
                {
                    if (anode.Text == buf[i])
                    {
                        if (!anode.IsUpdated)
                            UpdateANode(anode);
                        if (i == buf.Length - 1)
                        {
                            // Setting SelectedNode raises AfterSelect, which loads one more level
                            // below this node.
                            treeView1.SelectedNode = anode;
                            return;//bingo!
                        }
                        else
                        {
                            col = anode.Nodes;
                            break;//break out of for current loop
                        }
                    }

                }
            }
        }

        void UpdateANode(NodeItem node)
        {
            // FullPath joins the node texts from the root with the tree's separator, such as
            // Storage\Music.
            DirectoryInfo fileinfo = new DirectoryInfo(node.FullPath);
            // A missing folder, such as an absent storage card, has no children.
            DirectoryInfo[] dirs = fileinfo.Exists ? fileinfo.GetDirectories() : new DirectoryInfo[0];
            foreach (DirectoryInfo adir in dirs)
            {
                node.Nodes.Add(new NodeItem(adir.Name));
            }
            node.IsUpdated = true;

        }

        public SaveFileDialog()
        {
            InitializeComponent();
            treeView1.Location = new System.Drawing.Point(0, 0);
            treeView1.Size = this.Size;
            string[] roots = { "profiles", "Storage", "Storage Card", "Temp", "Windows" };
            foreach (string rootname in roots)
            {
                treeView1.Nodes.Add(new NodeItem(rootname));
            }
            //update nodes
            foreach (NodeItem node in treeView1.Nodes)
            {
                // The root nodes are new, so each is loaded once here without the IsUpdated check.
                UpdateANode(node);
            }
            if (IsUsingCurrentPath)
            {
                if (PreFolderPath != null)
                    SelectNodeByFolderpath(PreFolderPath);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }



        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SaveFileDialog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList();
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            this.menuItem1.Text = "Cancel";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            this.menuItem2.Text = "Select";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Location = new System.Drawing.Point(24, 16);
            this.treeView1.SelectedImageIndex = 1;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.ClientSize = new System.Drawing.Size(306, 273);
            this.Controls.Add(this.treeView1);
            this.Menu = this.mainMenu1;
            this.Text = "Select Folder To Save";
        }

        #region Event Handler
        private void menuItem1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void menuItem2_Click(object sender, EventArgs e)
        {
            // Without a selected node there is no folder yet, and the dialog stays open. The
            // tree's FullPath has no leading separator, so one is added.
            if (treeView1.SelectedNode == null)
                return;
            SelectedFolderPath = "\\" + treeView1.SelectedNode.FullPath;
            // Static, so the path outlives this dialog and is used by the next instance's
            // constructor.
            PreFolderPath = SelectedFolderPath;

            this.Close();
        }
        #endregion

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The casts work because only NodeItem nodes are ever added to this tree.
            if (!((NodeItem)e.Node).IsUpdated)
                UpdateANode(((NodeItem)e.Node));
            foreach (NodeItem node in e.Node.Nodes)
            {
                if (!node.IsUpdated)
                    UpdateANode(node);
            }
        }
    }
}
