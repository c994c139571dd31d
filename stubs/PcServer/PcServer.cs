// STAND-IN for the server program that runs on the PC. It acts on no real PC: its screen is a
// picture it draws itself, showing each command it received as a line of text and a mark at each
// click point; a folder stands for the PC's disks (drive C: is its subfolder C). Downloads,
// uploads, new folders and deletes act on the real files there. It takes every command word from
// the program's Resource after Resource.ShowPanel().
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using SmartDeviceApplication1;

namespace PcServerStandIn
{
	public class PcServer
	{
		public static string DesktopFolder=@"C:\Users\PC\Desktop";
		public static string DocumentsFolder=@"C:\Users\PC\Documents";
		/// <summary>
		/// What the screen shows, oldest first.
		/// </summary>
		public ArrayList Lines=new ArrayList();
		private ArrayList Clicks=new ArrayList();
		private HttpListener Listener=new HttpListener();
		private string Password;
		private string Root;
		private DateTime TrialEnd;
		// The last black-and-white screen sent, which the next one may be XORed with.
		private byte[] LastImage=null;
		private byte[] Icon;

		public PcServer(int port,string password,string root,double trialminutes)
		{
			Resource.ShowPanel();
			Password=password;
			Root=Path.GetFullPath(root);
			TrialEnd=DateTime.Now.AddMinutes(trialminutes);
			Directory.CreateDirectory(Local(DesktopFolder));
			Directory.CreateDirectory(Local(DocumentsFolder));
			Bitmap icon=new Bitmap(16,16);
			Graphics.FromImage(icon).Clear(Color.White);
			MemoryStream ms=new MemoryStream();
			icon.Save(ms,ImageFormat.Png);
			Icon=ms.ToArray();
			Listener.Prefixes.Add("http://127.0.0.1:"+port+"/");
		}

		public void Start()
		{
			Listener.Start();
			Thread thread=new Thread(new ThreadStart(Serve));
			thread.IsBackground=true;
			thread.Start();
		}

		public void Stop()
		{
			Listener.Close();
		}

		private void Serve()
		{
			while(true)
			{
				HttpListenerContext context;
				try
				{
					context=Listener.GetContext();
				}
				catch
				{
					return;
				}
				try
				{
					Handle(context);
				}
				catch(Exception e)
				{
					Answer(context,500,e.Message,new byte[0],"text/plain");
				}
			}
		}

		private void Answer(HttpListenerContext context,int status,string description,byte[] body,string type)
		{
			context.Response.StatusCode=status;
			context.Response.StatusDescription=description;
			context.Response.ContentType=type;
			context.Response.ContentLength64=body.Length;
			context.Response.OutputStream.Write(body,0,body.Length);
			context.Response.Close();
		}

		private void Show(string line)
		{
			Console.WriteLine(line);
			Lines.Add(line);
			if(Lines.Count>20)
				Lines.RemoveAt(0);
		}

		/// <summary>
		/// The local path of a PC path: "C:\Data\a.txt" is Root/C/Data/a.txt.
		/// </summary>
		private string Local(string pcpath)
		{
			string[] parts=pcpath.Split(new char[]{'\\'},StringSplitOptions.RemoveEmptyEntries);
			string path=Path.Combine(Root,parts[0].TrimEnd(':'));
			for(int i=1;i<parts.Length;i++)
				path=Path.Combine(path,parts[i]);
			return path;
		}

		private void Handle(HttpListenerContext context)
		{
			NameValueCollection query=context.Request.QueryString;
			if(DateTime.Now>TrialEnd)
			{
				Answer(context,402,"Trial time is over",new byte[0],"text/plain");
				return;
			}
			if(Resource.Decript(query["p"]==null?"":query["p"])!=Password)
			{
				Answer(context,403,"Password refused",new byte[0],"text/plain");
				return;
			}
			string c=query["c"];
			string a=query["a"]==null?"":query["a"];
			string[] args=a.Split('|');
			int resolution=int.Parse(query["r"]);
			byte[] body=new byte[0];

			if(c==Resource.CommandTransferImageNow)
			{
			}
			else if(c==NetControl2.CommandGetRootFolders)
			{
				ArrayList drives=new ArrayList();
				foreach(string dir in Directory.GetDirectories(Root))
					if(Path.GetFileName(dir).Length==1)
						drives.Add(Path.GetFileName(dir)+":\\");
				drives.Sort();
				body=Encoding.Default.GetBytes(DesktopFolder+"\r\n"+DocumentsFolder+"\r\n"+string.Join("|",(string[])drives.ToArray(typeof(string)))+"\r\n");
			}
			else if(c==NetControl2.CommandGetFolderInfo)
				body=FolderInfo(Local(a));
			else if(c==Resource.CommandDownLoadFileFromPC)
				body=File.ReadAllBytes(Local(a));
			else if(c==Resource.CommandDownLoadFilePartFromPC)
			{
				FileStream fs=new FileStream(Local(args[0]),FileMode.Open,FileAccess.Read);
				fs.Position=long.Parse(args[1]);
				body=new byte[Math.Min(int.Parse(args[2]),fs.Length-fs.Position)];
				fs.Read(body,0,body.Length);
				fs.Close();
			}
			else if(c==Resource.CommandTranferFileToPC)
			{
				bool issound=query["f"]==Resource.CommandCurrentFileIsSoundFileFlag;
				string path=issound?Path.Combine(Root,a):Local(a);
				FileStream fs=new FileStream(path,FileMode.Create);
				context.Request.InputStream.CopyTo(fs);
				Show((issound?"Voice message received: ":"File received: ")+a+" ("+fs.Length+" bytes)");
				fs.Close();
			}
			else if(c==Resource.CommandNewFolder)
				Directory.CreateDirectory(Local(a));
			else if(c==Resource.CommandDelFolder)
				Directory.Delete(Local(a),true);
			else if(c==Resource.CommandDelFile)
				File.Delete(Local(a));
			else if(c==Resource.CommandMouseLeftClickPreFix || c==Resource.CommandMouseRightClickPreFix || c==Resource.CommandMouseDoubleClickPreFix)
			{
				// Click points come in the coordinates of the picture the phone was sent.
				Point point=new Point(int.Parse(args[0])*(resolution+1),int.Parse(args[1])*(resolution+1));
				Clicks.Add(point);
				string button=c==Resource.CommandMouseLeftClickPreFix?"Left click":(c==Resource.CommandMouseRightClickPreFix?"Right click":"Double click");
				Show(button+" at "+point.X+","+point.Y);
			}
			else if(c==Resource.CommandPressKeyPrefix)
				Show("Key: "+a);
			else if(c==Resource.CommandOpenFilePrefix)
				Show("Open file: "+a);
			else if(c==Resource.CommandOpenFolderPrefix)
				Show("Open folder: "+a);
			else if(c==Resource.CommandOpenWebpage)
				Show("Open web page: "+a);
			else if(c==Resource.CommandLockPC)
				Show("Computer locked");
			else if(c==Resource.CommandUnlockPC)
				Show("Unlock with a password of "+Resource.Decript(a).Length+" characters");
			else if(c==Resource.CommandShoutDownComputer)
				Show("Shut down");
			else
			{
				Answer(context,500,"Unknown command",body,"text/plain");
				return;
			}

			if(c==Resource.CommandTransferImageNow || query["f"]==Resource.CommandAutoTranferImageAfterCommandPrefix)
				AnswerScreen(context,int.Parse(query["q"]),resolution,query["x"]=="1");
			else
				Answer(context,200,"OK",body,"application/octet-stream");
		}

		/// <summary>
		/// Lines of child folders, of files with their sizes, and of file types with the sizes of
		/// their icons; then a 102-byte gap and the icons, as GetFolderInfo.DecodeInfo reads them.
		/// </summary>
		private byte[] FolderInfo(string path)
		{
			ArrayList folders=new ArrayList();
			ArrayList files=new ArrayList();
			ArrayList types=new ArrayList();
			foreach(string dir in Directory.GetDirectories(path))
				folders.Add(Path.GetFileName(dir));
			foreach(FileInfo file in new DirectoryInfo(path).GetFiles())
			{
				files.Add(file.Name+"|"+file.Length);
				string ext=Path.HasExtension(file.Name)?Path.GetExtension(file.Name).Substring(1):"none";
				if(ext=="lnk")
					ext=file.Name;
				if(!types.Contains(ext.ToLower()+"|"+Icon.Length))
					types.Add(ext.ToLower()+"|"+Icon.Length);
			}
			MemoryStream ms=new MemoryStream();
			byte[] lines=Encoding.Default.GetBytes(string.Join("|",(string[])folders.ToArray(typeof(string)))+"\r\n"
				+string.Join("|",(string[])files.ToArray(typeof(string)))+"\r\n"+string.Join("|",(string[])types.ToArray(typeof(string)))+"\r\n");
			ms.Write(lines,0,lines.Length);
			ms.Write(new byte[102],0,102);
			foreach(string type in types)
				ms.Write(Icon,0,Icon.Length);
			return ms.ToArray();
		}

		private Bitmap DrawScreen()
		{
			Bitmap screen=new Bitmap(640,480);
			Graphics g=Graphics.FromImage(screen);
			g.Clear(Color.White);
			Font font=new Font(FontFamily.GenericSansSerif,14,FontStyle.Bold);
			g.DrawString("PC screen (stand-in server)",font,Brushes.Black,8,4);
			g.DrawLine(new Pen(Color.Black,2),0,26,640,26);
			for(int i=0;i<Lines.Count;i++)
				g.DrawString((string)Lines[i],font,Brushes.Black,8,30+i*22);
			Pen pen=new Pen(Color.Black,3);
			foreach(Point p in Clicks)
			{
				g.DrawLine(pen,p.X-8,p.Y,p.X+8,p.Y);
				g.DrawLine(pen,p.X,p.Y-8,p.X,p.Y+8);
			}
			g.Dispose();
			return screen;
		}

		/// <summary>
		/// Sends the screen at 1/(resolution+1) of its size: quality 0 as a zipped 1-bit BMP, or as
		/// zipped XOR differences to the last one when the phone holds it (xor); otherwise a JPEG.
		/// </summary>
		private void AnswerScreen(HttpListenerContext context,int quality,int resolution,bool xor)
		{
			Bitmap screen=DrawScreen();
			Bitmap image=new Bitmap(screen.Width/(resolution+1),screen.Height/(resolution+1));
			Graphics g=Graphics.FromImage(image);
			g.DrawImage(screen,0,0,image.Width,image.Height);
			g.Dispose();
			MemoryStream ms=new MemoryStream();
			if(quality>0)
			{
				LastImage=null;
				EncoderParameters parameters=new EncoderParameters(1);
				parameters.Param[0]=new EncoderParameter(System.Drawing.Imaging.Encoder.Quality,(long)quality*30);
				foreach(ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
					if(codec.MimeType=="image/jpeg")
						image.Save(ms,codec,parameters);
				Answer(context,200,"OK",ms.ToArray(),"image/jpeg");
				return;
			}
			byte[] bmp=BlackWhiteBitmap(image);
			byte[] data=(byte[])bmp.Clone();
			string type="application/zip";
			if(xor && LastImage!=null && LastImage.Length==bmp.Length)
			{
				for(int i=62;i<data.Length;i++)
					data[i]^=LastImage[i];
				type=NetControl2.XorImageContentType;
			}
			LastImage=bmp;
			string zipfile=Path.GetTempFileName();
			ImageProcess.CompressFile(new MemoryStream(data),zipfile);
			byte[] zip=File.ReadAllBytes(zipfile);
			File.Delete(zipfile);
			Answer(context,200,"OK",zip,type);
		}

		/// <summary>
		/// A 1-bit BMP: 14-byte file header, 40-byte info header, black and white palette (62 bytes
		/// in all), then rows bottom-up, each padded to 4 bytes.
		/// </summary>
		public static byte[] BlackWhiteBitmap(Bitmap image)
		{
			int w=image.Width;
			int h=image.Height;
			int stride=(w+31)/32*4;
			byte[] bmp=new byte[62+stride*h];
			BinaryWriter writer=new BinaryWriter(new MemoryStream(bmp));
			writer.Write((byte)'B');
			writer.Write((byte)'M');
			writer.Write(bmp.Length);
			writer.Write(0);
			writer.Write(62);
			writer.Write(40);
			writer.Write(w);
			writer.Write(h);
			writer.Write((short)1);
			writer.Write((short)1);
			writer.Write(0);
			writer.Write(stride*h);
			writer.Write(2835);
			writer.Write(2835);
			writer.Write(2);
			writer.Write(2);
			writer.Write(0);
			writer.Write(0x00FFFFFF);
			for(int y=0;y<h;y++)
				for(int x=0;x<w;x++)
					if(image.GetPixel(x,h-1-y).GetBrightness()>0.5)
						bmp[62+y*stride+x/8]|=(byte)(0x80>>(x%8));
			return bmp;
		}

		/// <summary>
		/// mono PcServer.exe [--port 4567] [--password ""] [--folder pc] [--trial 60]
		/// </summary>
		public static void Main(string[] args)
		{
			int port=4567;
			string password="";
			string folder="pc";
			double trial=60;
			for(int i=0;i+1<args.Length;i+=2)
			{
				if(args[i]=="--port") port=int.Parse(args[i+1]);
				else if(args[i]=="--password") password=args[i+1];
				else if(args[i]=="--folder") folder=args[i+1];
				else if(args[i]=="--trial") trial=double.Parse(args[i+1]);
			}
			PcServer server=new PcServer(port,password,folder,trial);
			server.Start();
			Console.WriteLine("Stand-in PC server on 127.0.0.1:"+port+", disks in "+server.Root+", trial "+trial+" minutes");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
