using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PcServerStandIn;
using Xunit;
using static SmartDeviceApplication1.Tests.Helpers;

namespace SmartDeviceApplication1.Tests
{
	/// <summary>
	/// Form1 connected to the stand-in, as View leaves it after the first screen.
	/// </summary>
	public class ScreenTests : IDisposable
	{
		private PcServer server;
		private Form1 form;

		public ScreenTests()
		{
			server = StartServer();
			File.WriteAllText(Resource.StoreBlueDeviceInfoFileFullpah, "");
			form = new Form1();
			// A first screen is fetched here so later screens can come back as XOR differences to
			// it.
			NetControl2.GetImage();
		}

		public void Dispose()
		{
			form.Dispose();
			server.Stop();
			Resource.IsTimeout = false;
		}

		private ImagePanel Panel { get { return Field<ImagePanel>(form, "myPanel"); } }

		private void Key(Keys key)
		{
			Call(Panel, "ImagePanel_KeyDown", Panel, new KeyEventArgs(key));
		}

		[Fact]
		public void ViewFetchesOnAWorkerAndXorFramesDecodeToTheServersPicture()
		{
			Assert.Same(Field<MainMenu>(form, "mainMenu2"), form.Menu);
			Key(Keys.Enter);
			Click(form, "menuItem1_Click");
			Assert.Equal(InputMode.AcceptNothing, Panel.KeybordMode);
			Pump(() => !Field<bool>(form, "isgetingImage"));
			Assert.Equal("Mouse  -Auto", form.Text);
			Assert.True(NetControl2.IsCompressData);
			byte[] shown = File.ReadAllBytes(Resource.StoreScreenImageFileFullpath);

			// A whole frame of the same screen, decoded apart from Form1.
			NetControl2.ProcessFileReceiveFinished = null;
			// Clearing the last black-and-white image leaves nothing to diff against, so the next
			// fetch is a whole frame.
			typeof(NetControl2).GetField("LastBlackWhiteImage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			NetControl2.GetImage();
			Assert.False(NetControl2.IsCompressData);
			string whole = Path.GetTempFileName();
			ImageProcess.DeCompressFile(Resource.StoreScreenImageFileFullpath, whole);
			// The screen rebuilt from XOR differences must match the whole frame byte for byte.
			Assert.Equal(File.ReadAllBytes(whole), shown);
			Assert.Equal(new Size(320, 240), Panel.Photo.Size);

			// A screen that fails to load leaves the panel no disposed picture to paint.
			File.WriteAllText(Resource.StoreScreenImageFileFullpath, "not a picture");
			Exception painting = null;
			// An exception thrown while painting on the UI thread is recorded here instead of
			// ending the run.
			System.Threading.ThreadExceptionEventHandler record = (sender, e) => painting = e.Exception;
			Application.ThreadException += record;
			// The load failure shows a message box, answered here before it blocks.
			WhenMessage(caption => DialogResult.OK);
			Call(form, "ProcessRecivedFileFinished", true, null);
			Application.ThreadException -= record;
			Assert.Null(painting);
		}

		[Fact]
		public void MouseModeKeysZoomAndMoveLocally()
		{
			PictureBox picture = Field<PictureBox>(Panel, "Picturebox");
			Key(Keys.D3);
			Assert.Equal(new Size(320, 240), picture.Size);
			Key(Keys.D2);
			// Key 2 scales the 320x240 photo by 0.8, to 256x192.
			Assert.Equal(new Size(256, 192), picture.Size);
			Point cursor = Field<PictureBox>(Panel, "Cusor").Location;
			Key(Keys.Right);
			Assert.Equal(cursor.X + 5, Field<PictureBox>(Panel, "Cusor").Location.X);
			// Zoom and cursor moves stay local, so nothing reaches the server.
			Assert.Empty(server.Lines);
		}

		[Fact]
		public void EnterClicksAtTheCursorAndAFailedSendAsksToRetry()
		{
			Point p = Panel.CusorPointInPhoto;
			Key(Keys.Enter);
			// The server gets twice the photo coordinates: a cursor at (10, 20) is sent as 20,40.
			Assert.Equal("Left click at " + p.X * 2 + "," + p.Y * 2, LastLine(server));
			// The new screen came back with the click, as XOR differences to the first.
			Assert.True(NetControl2.IsCompressData);
			Assert.Equal("Mouse  -Auto", form.Text);

			// With the server gone the click send fails. The retry prompt is answered No, so it
			// must come up exactly once.
			server.Stop();
			int asked = 0;
			WhenMessage(caption => { asked++; return DialogResult.No; });
			Key(Keys.Enter);
			Assert.Equal(1, asked);
		}

		[Fact]
		public void KeyZeroSwitchesToManualImage()
		{
			Key(Keys.D0);
			Assert.Equal("Mouse  -Manual", form.Text);
			byte[] before = File.ReadAllBytes(Resource.StoreScreenImageFileFullpath);
			Key(Keys.Enter);
			Assert.StartsWith("Left click", LastLine(server));
			// In manual mode a click fetches no new screen, so the stored image is unchanged.
			Assert.Equal(before, File.ReadAllBytes(Resource.StoreScreenImageFileFullpath));
			Key(Keys.D0);
			Assert.Equal("Mouse  -Auto", form.Text);
		}

		[Fact]
		public void DoubleClickFromTheMenu()
		{
			Click(form, "menuItem8_Click");
			Assert.StartsWith("Double click at", LastLine(server));
		}

		[Fact]
		public void RegisteredOnlyCommandsPromptAndWorkBehindTheCheck()
		{
			int prompts = 0;
			foreach (string menu in new string[] { "menuItem21_Click", "menuItem22_Click", "menuItem18_Click", "menuItem16_Click" })
			{
				WhenMessage(caption => { Assert.Equal("Software Unregistered", caption); prompts++; return DialogResult.No; });
				Click(form, menu);
			}
			WhenMessage(caption => { prompts++; return DialogResult.No; });
			Key(Keys.F8);
			// Four menu commands plus F8 give five prompts, and none of them sends anything.
			Assert.Equal(5, prompts);
			Assert.Empty(server.Lines);

			Call(form, "MouseRightClick");
			Assert.StartsWith("Right click at", LastLine(server));
			Panel.KeybordMode = InputMode.Keybord;
			Key(Keys.F9);
			Assert.Equal("Key: %{ESC}", LastLine(server));
			Call(form, "ProcessKeyCommand", "hello");
			Assert.Equal("Key: hello", LastLine(server));
			Assert.True(NetControl2.OpenWebPageInComputer("www.example.org"));
			Assert.Equal("Open web page: www.example.org", LastLine(server));
		}

		[Fact]
		public void UsageAndSwitchCommandModeShowMessages()
		{
			string caption = null;
			WhenMessage(c => { caption = c; return DialogResult.OK; });
			Click(form, "menuItem3_Click");
			Assert.Equal("Usage", caption);
			WhenMessage(c => { caption = c; return DialogResult.OK; });
			Click(form, "menuItem19_Click");
			// The switch-command-mode message has an empty caption.
			Assert.Equal("", caption);
		}

		[Fact]
		public void ImageQualityIsUsedByTheNextViewAndCancelKeepsIt()
		{
			WhenShown<SetImageQulity>(dialog =>
			{
				Field<ComboBox>(dialog, "comboBox1").SelectedIndex = 3;
				Field<ComboBox>(dialog, "comboBox2").SelectedIndex = 0;
				Click(dialog, "menuItem1_Click");
			});
			Click(form, "menuItem5_Click_1");
			Assert.Equal(3, Resource.ImageQualityIndex);
			Assert.Equal(0, Resource.ResulotionIndex);
			NetControl2.GetImage();
			byte[] image = File.ReadAllBytes(Resource.StoreScreenImageFileFullpath);
			// 0xFF 0xD8 is the JPEG start marker. Quality index 3 yields a JPEG, and resolution
			// index 0 a 640x480 photo.
			Assert.Equal(0xFF, image[0]);
			Assert.Equal(0xD8, image[1]);
			Assert.Equal(new Size(640, 480), Panel.Photo.Size);

			WhenShown<SetImageQulity>(dialog =>
			{
				Field<ComboBox>(dialog, "comboBox1").SelectedIndex = 0;
				Click(dialog, "menuItem2_Click");
			});
			Click(form, "menuItem5_Click_1");
			// Cancel keeps the quality chosen before, even though the combo box was changed.
			Assert.Equal(3, Resource.ImageQualityIndex);
		}

		[Fact]
		public void SendVoiceSendsARecordedWav()
		{
			WhenShown<SendSound>(dialog =>
			{
				Click(dialog, "menuItem1_Click");
				// The recording runs for about 300 ms between the start and stop clicks.
				System.Threading.Thread.Sleep(300);
				Click(dialog, "menuItem1_Click");
			});
			new SendSound().ShowDialog();
			Assert.StartsWith("Voice message received: sound.wav", LastLine(server));
			byte[] wav = File.ReadAllBytes(Path.Combine(Field<string>(server, "Root"), "sound.wav"));
			Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
			// The data size at byte 40 must equal the file length minus the 44-byte header.
			Assert.Equal(wav.Length - 44, BitConverter.ToInt32(wav, 40));
			// At least 4000 sound bytes past the header.
			Assert.True(wav.Length > 44 + 16 * 250);
		}

		[Fact]
		public void ShutdownIsSentOnlyAfterOk()
		{
			WhenShown<ShutDownPC>(dialog => Click(dialog, "menuItem2_Click"));
			Click(form, "menuItem17_Click");
			Assert.Empty(server.Lines);
			WhenShown<ShutDownPC>(dialog => Click(dialog, "menuItem1_Click"));
			Click(form, "menuItem17_Click");
			Assert.Equal("Shut down", LastLine(server));
		}

		[Fact]
		public void LockAndUnlockReachThePc()
		{
			Click(form, "menuItem29_Click");
			Assert.Equal("Computer locked", LastLine(server));
			WhenShown<UnlockPC>(dialog =>
			{
				Field<TextBox>(dialog, "textBox1").Text = "logon";
				Click(dialog, "menuItem1_Click");
			});
			Click(form, "menuItem30_Click");
			Assert.Equal("Unlock with a password of 5 characters", LastLine(server));
		}

		[Fact]
		public void TrialOverSetsIsTimeoutAndCommandsPromptInstead()
		{
			server.Stop();
			// A trial of zero minutes is already over, so the next command fails and sets
			// IsTimeout.
			server = StartServer(0);
			Assert.False(NetControl2.MouseLeftClick(1, 1));
			Assert.True(Resource.IsTimeout);
			string caption = null;
			WhenMessage(c => { caption = c; return DialogResult.No; });
			Key(Keys.Enter);
			Assert.Equal("Not Registered", caption);
		}

		[Fact]
		public void ClosingTheBrowserGivesTheScreenBackAndBrowseShowsItAgain()
		{
			form.Show();
			int shown = 0;
			Action<BroswerComputer> close = browser =>
			{
				shown++;
				// Closing before the root folders arrive would test an unfinished browser.
				Pump(() => Field<System.Collections.ArrayList>(typeof(BroswerComputer), "RootFolders").Count > 0);
				Click(browser, "menuItem1_Click");
			};
			WhenShown(close);
			Click(form, "menuItem6_Click");
			// The form must be enabled again once the browser closes.
			Assert.True(form.Enabled);
			WhenShown(close);
			Click(form, "menuItem6_Click");
			Assert.Equal(2, shown);
		}

		[Fact]
		public void AWrongPasswordIsRefused()
		{
			Resource.PasswordForTransfer = Resource.Encript("wrong");
			Assert.False(NetControl2.LockPC());
			// A refused password is not reported as a timeout.
			Assert.False(Resource.IsTimeout);
			Assert.Empty(server.Lines);
		}
	}
}
