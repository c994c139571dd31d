using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PcServerStandIn;
using SmartDeviceApplication1;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartDeviceApplication1.Tests
{
	/// <summary>
	/// Reaches the forms' private members, answers the dialogs a handler opens, and runs a
	/// stand-in PC server on a free loopback port.
	/// </summary>
	public static class Helpers
	{
		public static object Call(object target, string method, params object[] args)
		{
			Type type = target as Type ?? target.GetType();
			return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
				.Invoke(target is Type ? null : target, args);
		}

		public static T Field<T>(object target, string name)
		{
			Type type = target as Type ?? target.GetType();
			return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
				.GetValue(target is Type ? null : target);
		}

		public static void Click(Form form, string menuhandler)
		{
			Call(form, menuhandler, form, EventArgs.Empty);
		}

		/// <summary>
		/// Once a form of type T is shown, act on it.
		/// </summary>
		public static void WhenShown<T>(Action<T> act) where T : Form
		{
			Poll(form => form is T, form => act((T)form));
		}

		/// <summary>
		/// Once a message box is shown, answer it with what answer returns for its caption.
		/// </summary>
		public static void WhenMessage(Func<string, DialogResult> answer)
		{
			Poll(form => form.GetType().Name == "MessageBoxForm", form => form.DialogResult = answer(form.Text));
		}

		private static void Poll(Predicate<Form> match, Action<Form> act)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.Visible && match(form))
					{
						timer.Stop();
						act(form);
						return;
					}
				}
			};
			timer.Start();
		}

		public static PcServer StartServer(int port, double trialminutes)
		{
			string folder = Path.Combine(Path.GetTempPath(), "pc" + Guid.NewGuid().ToString("N"));
			PcServer server = new PcServer(port, "secret", folder, trialminutes);
			server.Start();
			NetControl2.HostName = "127.0.0.1:" + port;
			Resource.PasswordForTransfer = Resource.Encript("secret");
			Resource.IsTimeout = false;
			Resource.IsAutoGetImageAfterCommand = true;
			Resource.ImageQualityIndex = 0;
			Resource.ResulotionIndex = 1;
			NetControl2.PrcessFileReceviedProgress = null;
			NetControl2.ProcessFileReceiveFinished = null;
			NetControl2.ProcessMessageBeginSend = null;
			return server;
		}

		public static PcServer StartServer(double trialminutes = 60)
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			return StartServer(port, trialminutes);
		}

		public static string LastLine(PcServer server)
		{
			return (string)server.Lines[server.Lines.Count - 1];
		}

		/// <summary>
		/// Runs the message loop until done, as the program's own loop would.
		/// </summary>
		public static void Pump(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.True(done());
		}
	}
}
