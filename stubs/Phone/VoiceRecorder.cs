// STAND-IN for the phone's microphone, which this machine lacks. It records silence: Stop writes
// a valid PCM WAV (8 kHz, 16-bit, mono) as long as the time between Start and Stop.
using System;
using System.IO;
using System.Text;

namespace SmartDeviceApplication1
{
	public class VoiceRecorder
	{
		private string WavFilepath;
		private DateTime StartTime;

		public void Start(string wavfilepath)
		{
			WavFilepath=wavfilepath;
			StartTime=DateTime.Now;
		}

		public void Stop()
		{
			int datasize=(int)(DateTime.Now-StartTime).TotalMilliseconds*16;
			BinaryWriter writer=new BinaryWriter(new FileStream(WavFilepath,FileMode.Create));
			writer.Write(Encoding.ASCII.GetBytes("RIFF"));
			writer.Write(36+datasize);
			writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			writer.Write(16);
			writer.Write((short)1);
			writer.Write((short)1);
			writer.Write(8000);
			writer.Write(16000);
			writer.Write((short)2);
			writer.Write((short)16);
			writer.Write(Encoding.ASCII.GetBytes("data"));
			writer.Write(datasize);
			writer.Write(new byte[datasize]);
			writer.Close();
		}
	}
}
