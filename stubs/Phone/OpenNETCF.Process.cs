// STAND-IN for OpenNETCF.Diagnostics.Process, the device library that starts the phone's browser.
// No registry serves that library and this machine has no phone browser: Start only writes the
// program and the argument it would launch to the console.
using System;

namespace OpenNETCF.Diagnostics
{
	public class ProcessStartInfo
	{
		public bool UseShellExecute;
		public string FileName;
		public string Arguments;
	}

	public class Process
	{
		public ProcessStartInfo StartInfo=new ProcessStartInfo();

		public bool Start()
		{
			Console.WriteLine("Phone browser: "+StartInfo.FileName+" "+StartInfo.Arguments);
			return true;
		}
	}
}
