using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SmartDeviceApplication1
{
	/// <summary>
	/// Runs a form until it is closed or hidden, and turns the phone's Back key (Escape) in it
	/// into BackKeyPressed before the focused control sees the key.
	/// </summary>
	public class AppRunner
	{
		/// <summary>
		/// The handler added last is asked first; once one marks the key handled, the others are
		/// not asked.
		/// </summary>
		public static event HandledEventHandler BackKeyPressed;

		public static void Run(Form form)
		{
			form.KeyPreview=true;
			form.KeyDown+=new KeyEventHandler(Form_KeyDown);
			form.VisibleChanged+=new EventHandler(Form_VisibleChanged);
			form.ShowDialog();
			form.VisibleChanged-=new EventHandler(Form_VisibleChanged);
			form.KeyDown-=new KeyEventHandler(Form_KeyDown);
		}

		/// <summary>
		/// Hiding the form ends ShowDialog as closing it does; under Mono a hidden dialog would
		/// otherwise leave the other forms disabled.
		/// </summary>
		private static void Form_VisibleChanged(object sender,EventArgs e)
		{
			Form form=(Form)sender;
			if(!form.Visible)
				form.DialogResult=DialogResult.Cancel;
		}

		private static void Form_KeyDown(object sender,KeyEventArgs e)
		{
			if(e.KeyCode!=Keys.Escape || BackKeyPressed==null)
				return;
			HandledEventArgs args=new HandledEventArgs(false);
			Delegate[] handlers=BackKeyPressed.GetInvocationList();
			for(int i=handlers.Length-1;i>=0 && !args.Handled;i--)
				((HandledEventHandler)handlers[i])(sender,args);
			e.Handled=args.Handled;
		}
	}
}
