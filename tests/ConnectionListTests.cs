using System.IO;
using System.Windows.Forms;
using Xunit;
using static SmartDeviceApplication1.Tests.Helpers;

namespace SmartDeviceApplication1.Tests
{
	public class ConnectionListTests
	{
		private static Form1 Start(string devices)
		{
			// The form reads this file when it is constructed, so the file must be written first.
			File.WriteAllText(Resource.StoreBlueDeviceInfoFileFullpah, devices);
			return new Form1();
		}

		[Fact]
		public void StartListsSavedPcsAndSelectsTheFirst()
		{
			// Each line is a saved PC with four |-separated fields: host, encrypted password, the
			// note shown in the row, and a True/False flag.
			Form1 form = Start("h1|@#$|one|False\nh2|cHc=|two|True\n");
			ListView list = Field<ListView>(form, "listView1");
			Assert.Equal(2, list.Items.Count);
			Assert.Equal("two", list.Items[1].SubItems[0].Text);
			Assert.True(list.Items[0].Selected);
			Assert.True(Field<MenuItem>(form, "menuItem9").Enabled);
			form.Dispose();

			form = Start("");
			// With no saved PCs, Edit is disabled.
			Assert.False(Field<MenuItem>(form, "menuItem11").Enabled);
			form.Dispose();
		}

		[Fact]
		public void NewConnectionIsSavedAndSelectedAloneAndCancelAddsNothing()
		{
			Form1 form = Start("h1|@#$|one|False\n");
			WhenShown<AddCumputer>(dialog =>
			{
				Field<TextBox>(dialog, "textBox1").Text = "10.0.0.9";
				Field<TextBox>(dialog, "textBox3").Text = "Office";
				Click(dialog, "menuItem1_Click");
			});
			Click(form, "menuItem4_Click");
			Assert.Equal("Office", Field<ListView>(form, "listView1").Items[1].Text);
			Assert.Equal("10.0.0.9", ((Computer)Computers.LoadFromFile()[1]).Host);

			// Cancel must add nothing to the file.
			WhenShown<AddCumputer>(dialog => Click(dialog, "menuItem2_Click"));
			Click(form, "menuItem4_Click");
			Assert.Equal(2, Computers.LoadFromFile().Count);

			// Only the new row is selected, so Delete removes it and keeps the other.
			Click(form, "menuItem12_Click");
			Assert.Equal("one", Field<ListView>(form, "listView1").Items[0].Text);
			Assert.Equal("h1", ((Computer)Computers.LoadFromFile()[0]).Host);
			form.Dispose();
		}

		[Fact]
		public void EmptyAddressIsRefusedAndTheDialogStays()
		{
			Form1 form = Start("");
			string message = null;
			bool stayed = false;
			WhenShown<AddCumputer>(dialog =>
			{
				// Dismissing the message must leave the dialog open, so that the address can be
				// corrected.
				WhenMessage(caption => { message = caption; return DialogResult.OK; });
				Click(dialog, "menuItem1_Click");
				stayed = dialog.Visible;
				// Cancel closes the dialog, or the click below would not return.
				Click(dialog, "menuItem2_Click");
			});
			Click(form, "menuItem4_Click");
			Assert.Equal("Connection", message);
			Assert.True(stayed);
			Assert.Empty(Computers.LoadFromFile());
			form.Dispose();
		}

		[Fact]
		public void EditChangesTheRowAndTheFile()
		{
			Form1 form = Start("h1|@#$|one|False\n");
			WhenShown<AddCumputer>(dialog =>
			{
				Field<TextBox>(dialog, "textBox3").Text = "renamed";
				Click(dialog, "menuItem1_Click");
			});
			Click(form, "menuItem11_Click");
			Assert.Equal("renamed", Field<ListView>(form, "listView1").Items[0].Text);
			Assert.Equal("renamed", ((Computer)Computers.LoadFromFile()[0]).Note);
			form.Dispose();
		}

		[Fact]
		public void DeleteRemovesTheRowAndTheSavedPc()
		{
			Form1 form = Start("h1|@#$|one|False\nh2|@#$|two|False\n");
			// Start selects the first row, so Delete removes h1.
			Click(form, "menuItem12_Click");
			Assert.Single(Field<ListView>(form, "listView1").Items);
			Assert.Equal("h2", ((Computer)Computers.LoadFromFile()[0]).Host);
			form.Dispose();
		}

		[Fact]
		public void ViewAsksThePasswordAndShowsTheScreenOrFails()
		{
			PcServerStandIn.PcServer server = StartServer(4567, 60);
			// The server is stopped in finally, so a failing assert does not leave the port taken
			// for later tests.
			try
			{
				// With the flag False, the dialog asks for the password before connecting.
				Form1 form = Start("127.0.0.1|@#$|pc|False\n");
				WhenShown<AddCumputer>(dialog =>
				{
					Field<TextBox>(dialog, "textBox2").Text = "secret";
					Click(dialog, "menuItem1_Click");
				});
				Click(form, "menuItem9_Click");
				// A shown screen switches the form to the second menu and fills the panel.
				Assert.Same(Field<MainMenu>(form, "mainMenu2"), form.Menu);
				Assert.NotNull(Field<ImagePanel>(form, "myPanel").Photo);
				form.Dispose();

				// With the flag True, no dialog is set up, and the saved wrong password is
				// refused.
				form = Start("127.0.0.1|" + Resource.Encript("wrong") + "|pc|True\n");
				string caption = null;
				WhenMessage(c => { caption = c; return DialogResult.OK; });
				Click(form, "menuItem9_Click");
				Assert.Equal("Error", caption);
				// On failure the form keeps the connection list's menu.
				Assert.Same(Field<MainMenu>(form, "mainMenu1"), form.Menu);
				form.Dispose();
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void HomePageOpensThePhoneBrowser()
		{
			Form1 form = Start("");
			StringWriter output = new StringWriter();
			TextWriter console = System.Console.Out;
			// The phone browser stub writes its command line to the console, so the console is
			// captured here and restored before the assert.
			System.Console.SetOut(output);
			Click(form, "menuItem23_Click");
			System.Console.SetOut(console);
			Assert.Contains("iexplore.exe www.talvodex.com/mobile2", output.ToString());
			form.Dispose();
		}
	}
}
