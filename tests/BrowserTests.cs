using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using PcServerStandIn;
using Xunit;
using static SmartDeviceApplication1.Tests.Helpers;

namespace SmartDeviceApplication1.Tests
{
	/// <summary>
	/// One browser for all the tests, as the program keeps one: on the stand-in's desktop folder,
	/// which holds Sub\, a.txt and big.bin.
	/// </summary>
	public class BrowserFixture : IDisposable
	{
		public PcServer Server = StartServer();
		public BroswerComputer Browser;
		public string Desktop;
		/// <summary>
		/// 600,000 bytes is 585.9 KiB, which PropertyShowsNamePlaceAndSize expects to see shown as
		/// "585 KB".
		/// </summary>
		public byte[] Big = new byte[600000];

		public BrowserFixture()
		{
			Desktop = Path.Combine(Field<string>(Server, "Root"), "C", "Users", "PC", "Desktop");
			Directory.CreateDirectory(Path.Combine(Desktop, "Sub"));
			File.WriteAllText(Path.Combine(Desktop, "a.txt"), "hello");
			// A fixed seed gives the same bytes on every run.
			new Random(1).NextBytes(Big);
			File.WriteAllBytes(Path.Combine(Desktop, "big.bin"), Big);
			// The root folders are kept for the program's one browser: start as a new program does.
			Field<ArrayList>(typeof(BroswerComputer), "RootFolders").Clear();
			Browser = new BroswerComputer();
			Browser.GotFocusCode();
			Browser.Show();
			// The browser's timer fetches the root folders once the message loop runs.
			Pump(() => Field<ArrayList>(typeof(BroswerComputer), "RootFolders").Count > 0);
		}

		/// <summary>
		/// The browser is closed through its own menu before it is disposed, and the server is
		/// stopped last.
		/// </summary>
		public void Dispose()
		{
			Click(Browser, "menuItem1_Click");
			Browser.Dispose();
			Server.Stop();
		}
	}

	public class BrowserTests : IClassFixture<BrowserFixture>
	{
		private PcServer server;
		private BroswerComputer browser;
		private string desktop;
		private byte[] big;

		public BrowserTests(BrowserFixture fixture)
		{
			server = fixture.Server;
			browser = fixture.Browser;
			desktop = fixture.Desktop;
			big = fixture.Big;
			// Each test gets a new instance of this class but shares the one browser. Clearing
			// CurrentFolder puts the browser back at the root list that the tests start from.
			typeof(BroswerComputer).GetProperty("CurrentFolder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(browser, null);
		}

		private ListView List { get { return Field<ListView>(browser, "listView1"); } }

		private void Open(string name)
		{
			foreach (ListViewItem item in List.Items)
				item.Selected = item.Text == name;
			// Only the named item is left selected, so Enter opens that item and no other.
			Call(browser, "listView1_KeyDown", List, new KeyEventArgs(Keys.Enter));
		}

		private FileItem Item(string name)
		{
			foreach (ListViewItem item in List.Items)
				if (item.Text == name)
					return (FileItem)item;
			return null;
		}

		[Fact]
		public void RootFoldersThenAFolderAndBackUpAndClose()
		{
			// The roots come in the order the server sends them: desktop, documents, then the
			// drives.
			Assert.Equal(new string[] { "Desktop", "Documents", "C:" }, new string[] { List.Items[0].Text, List.Items[1].Text, List.Items[2].Text });
			// Left among three items stays in the list; with nothing selected the page keys do nothing.
			Call(browser, "listView1_KeyDown", List, new KeyEventArgs(Keys.Left));
			Assert.Equal(1, List.SelectedIndices[0]);
			List.Items[1].Selected = false;
			Call(browser, "listView1_KeyDown", List, new KeyEventArgs(Keys.Right));
			Assert.Empty(List.SelectedIndices);
			Open("Desktop");
			Assert.Equal("..", List.Items[0].Text);
			Assert.Equal("Sub", List.Items[1].Text);
			Assert.NotNull(Item("big.bin"));
			// The folder answer brought an icon for the file type.
			Assert.True(Item("a.txt").ImageIndex > 5);
			int count = List.Items.Count;
			Open("Sub");
			// Going back up with ".." must rebuild the same list.
			Open("..");
			Assert.Equal(count, List.Items.Count);
			// Escape goes through AppRunner's key handler, as a real key press would, and takes
			// the browser up to the roots.
			Call(typeof(AppRunner), "Form_KeyDown", browser, new KeyEventArgs(Keys.Escape));
			Assert.Equal("Desktop", List.Items[0].Text);

			// Closing the browser must detach the screen handler, and regaining focus must restore
			// that same handler.
			ProcessFileReceiveFinished screen = NetControl2.ProcessFileReceiveFinished;
			Click(browser, "menuItem1_Click");
			Assert.False(browser.Visible);
			Assert.Null(NetControl2.ProcessFileReceiveFinished);
			browser.GotFocusCode();
			Assert.Equal(screen, NetControl2.ProcessFileReceiveFinished);
		}

		[Fact]
		public void DecliningToRetryTheRootFoldersClosesAsCloseDoes()
		{
			string host = NetControl2.HostName;
			// Nothing listens on loopback port 1, so fetching the root folders fails, and the
			// retry question is answered No.
			NetControl2.HostName = "127.0.0.1:1";
			WhenMessage(caption => DialogResult.No);
			Call(browser, "GetrootFolders");
			// The host is restored before the asserts, so a failing assert does not leave later
			// tests aimed at the dead port.
			NetControl2.HostName = host;
			Assert.False(browser.Visible);
			Assert.Null(NetControl2.ProcessFileReceiveFinished);
			// The shared browser is reopened for the tests that run after this one.
			browser.GotFocusCode();
			browser.Show();
		}

		[Fact]
		public void PropertyShowsNamePlaceAndSize()
		{
			Open("Desktop");
			ShowFileInfo info = new ShowFileInfo(Item("big.bin"));
			string text = Field<Label>(info, "label1").Text;
			Assert.Contains("big.bin", text);
			Assert.Contains(@"C:\Users\PC\Desktop", text);
			Assert.Contains("585 KB", text);
			// With nothing selected, as after a delete, Property shows nothing.
			foreach (ListViewItem item in List.Items)
				item.Selected = false;
			// This passes only if Property neither throws nor needs an answer.
			Click(browser, "menuItem9_Click");
		}

		[Fact]
		public void NewFolderIsCreatedAndListed()
		{
			Open("Desktop");
			WhenShown<NewFolder>(dialog =>
			{
				Field<TextBox>(dialog, "textBox1").Text = "Made";
				Click(dialog, "menuItem1_Click");
			});
			// The new folder is appended at the end of the list rather than sorted in.
			Click(browser, "menuItem6_Click");
			Assert.True(Directory.Exists(Path.Combine(desktop, "Made")));
			Assert.Equal("Made", List.Items[List.Items.Count - 1].Text);
		}

		[Fact]
		public void DownloadInPartsCarriesTheSameBytes()
		{
			// The phone's folders are those under the current directory; of the five roots only
			// Temp is there, as on a phone without a storage card.
			string phone = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Temp", "Sub")).Parent.Parent.FullName;
			string cwd = Directory.GetCurrentDirectory();
			// The picker reads the current directory when it is constructed, so the directory is
			// restored straight after.
			Directory.SetCurrentDirectory(phone);
			SaveFileDialog picker = new SaveFileDialog();
			Directory.SetCurrentDirectory(cwd);
			TreeView tree = Field<TreeView>(picker, "treeView1");
			// With no node selected, OK leaves the path null.
			Click(picker, "menuItem2_Click");
			Assert.Null(picker.SelectedFolderPath);
			// Temp is the fourth root node.
			tree.SelectedNode = tree.Nodes[3].Nodes[0];
			Click(picker, "menuItem2_Click");
			Assert.Equal(@"\Temp\Sub", picker.SelectedFolderPath);

			Open("Desktop");
			string target = Path.GetTempFileName();
			// ShowDialog returns only after the tick has run the transfer and closed the form.
			new TransferFile(true, Item("big.bin"), target).ShowDialog();
			Assert.Equal(big, File.ReadAllBytes(target));
			// A 5-byte download into the same file checks that the earlier 600,000 bytes are
			// replaced, not partly overwritten.
			new TransferFile(true, Item("a.txt"), target).ShowDialog();
			Assert.Equal("hello", File.ReadAllText(target));
		}

		[Fact]
		public void UploadLandsAndIsHandedToTheFolder()
		{
			string phone = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
			string source = Path.Combine(phone, "note.txt");
			File.WriteAllText(source, "from the phone");
			OpenFileDialog picker = new OpenFileDialog();
			picker.Show();
			ListView list = Field<ListView>(picker, "listView1");
			System.Reflection.PropertyInfo current = typeof(OpenFileDialog).GetProperty("CurrentFolder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			// A folder that is not there, as an absent storage card, shows ".." alone.
			current.SetValue(picker, new Folder(Path.Combine(phone, "Storage Card"), null));
			Assert.Equal(1, list.Items.Count);
			current.SetValue(picker, new Folder(phone, null));
			Call(picker, "listView1_KeyDown", list, new KeyEventArgs(Keys.Left));
			Assert.Equal(0, list.SelectedIndices[0]);
			list.Items[0].Selected = false;
			list.Items[1].Selected = true;
			Click(picker, "menuItem2_Click");
			Assert.Equal(source, picker.SelectedFileFullpath);
			FileItem sent = null;
			// "14" is the length of "from the phone".
			TransferFile transfer = new TransferFile(false, new FileItem(source, "14", null), @"C:\Users\PC\Desktop\up.txt");
			transfer.ProcessNewFileSendedToPC = file => sent = file;
			transfer.ShowDialog();
			Assert.Equal("from the phone", File.ReadAllText(Path.Combine(desktop, "up.txt")));
			Assert.Equal(@"C:\Users\PC\Desktop\up.txt", sent.Fullpath);
		}

		[Fact]
		public void OpenAndDeleteActOnThePc()
		{
			File.WriteAllText(Path.Combine(desktop, "x.txt"), "x");
			Directory.CreateDirectory(Path.Combine(desktop, "X"));
			Assert.True(NetControl2.OpenFileInComputer(@"C:\Users\PC\Desktop\x.txt"));
			Assert.Equal(@"Open file: C:\Users\PC\Desktop\x.txt", LastLine(server));
			Assert.True(NetControl2.DelFileInComputer(@"C:\Users\PC\Desktop\x.txt"));
			Assert.True(NetControl2.DelFolderInComputer(@"C:\Users\PC\Desktop\X"));
			Assert.False(File.Exists(Path.Combine(desktop, "x.txt")));
			Assert.False(Directory.Exists(Path.Combine(desktop, "X")));
			// Deleting a folder that is already gone gives false.
			Assert.False(NetControl2.DelFolderInComputer(@"C:\Users\PC\Desktop\X"));
		}

		[Fact]
		public void BackIsGivenToTheLastHandlerOnly()
		{
			OpenFileDialog dialog = null;
			WhenShown<OpenFileDialog>(shown =>
			{
				dialog = shown;
				Call(typeof(AppRunner), "Form_KeyDown", shown, new KeyEventArgs(Keys.Escape));
				Click(shown, "menuItem1_Click");
			});
			Open("Desktop");
			// The Escape sent while the dialog is shown must reach the dialog only. The browser
			// must stay in Desktop.
			AppRunner.Run(new OpenFileDialog());
			Assert.NotNull(dialog);
			Assert.Equal("..", List.Items[0].Text);
		}
	}
}
