using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace SmartDeviceApplication1
{
	/// <summary>
	/// The link to the server program on the PC. Each request goes to "http://"+HostName+"/" with
	/// a query of the password (p), a command word (c), its argument (a; several are joined by
	/// '|'), a flag word (f), the image quality (q) and resolution (r) indexes, and x=1 when the
	/// next black-and-white screen may come as XOR differences to the last one. The server answers
	/// 200 with the data, 403 to a wrong password, 402 when its trial time is over and 500 when the
	/// command failed.
	/// </summary>
	public class NetControl2
	{
		public static ProcessFileTransferProgress PrcessFileReceviedProgress;
		public static ProcessFileReceiveFinished ProcessFileReceiveFinished;
		public static ProcessMessageBeginSend ProcessMessageBeginSend;

		public static string HostName;
		/// <summary>
		/// True when the last screen arrived as zipped XOR differences in CompressFilefullpath.
		/// </summary>
		public static bool IsCompressData=false;
		public static bool IsSendingCommandAndGetImage=false;

		//commands that Resource has no word for
		public static string CommandGetRootFolders="$$RootFolders";
		public static string CommandGetFolderInfo="$$FolderInfo";
		public static string XorImageContentType="application/x-xor-image";

		// Host and resolution of the last black-and-white screen, which the next one may be XORed
		// with. Null when there is none.
		private static string LastBlackWhiteImage=null;
		private static string CurrentImage { get { return HostName+"|"+Resource.ResulotionIndex; } }
		private static string LastError="";

		public NetControl2()
		{
		}

		/// <summary>
		/// Calls a callback on the thread of the form that set it.
		/// </summary>
		private static void Call(Delegate callback,params object[] args)
		{
			if(callback==null)
				return;
			Control control=callback.Target as Control;
			if(control!=null && control.InvokeRequired)
				control.Invoke(callback,args);
			else
				callback.DynamicInvoke(args);
		}

		/// <summary>
		/// Sends one request, with the file uploadfile as its body when it is not null. Returns
		/// the answer, or null with LastError set when there was no connection or the server
		/// refused; an answer that the trial time is over sets Resource.IsTimeout.
		/// </summary>
		private static HttpWebResponse Send(string command,string argument,string flag,string uploadfile)
		{
			Call(ProcessMessageBeginSend);
			string url="http://"+HostName+"/?p="+Uri.EscapeDataString(Resource.PasswordForTransfer)+"&c="+Uri.EscapeDataString(command)
				+"&a="+Uri.EscapeDataString(argument)+"&q="+Resource.ImageQualityIndex+"&r="+Resource.ResulotionIndex;
			if(flag!=null)
				url+="&f="+Uri.EscapeDataString(flag);
			if(LastBlackWhiteImage==CurrentImage && Resource.ImageQualityIndex==0)
				url+="&x=1";
			try
			{
				HttpWebRequest request=(HttpWebRequest)WebRequest.Create(url);
				request.KeepAlive=false;
				if(uploadfile!=null)
				{
					FileStream fs=new FileStream(uploadfile,FileMode.Open,FileAccess.Read);
					request.Method="POST";
					request.AllowWriteStreamBuffering=false;
					request.ContentLength=fs.Length;
					Stream stream=request.GetRequestStream();
					byte[] buffer=new byte[Resource.UploadFileBuffer];
					int size;
					while((size=fs.Read(buffer,0,buffer.Length))>0)
					{
						stream.Write(buffer,0,size);
						Call(PrcessFileReceviedProgress,(int)fs.Position,(int)fs.Length);
					}
					fs.Close();
					stream.Close();
				}
				return (HttpWebResponse)request.GetResponse();
			}
			catch(Exception e)
			{
				HttpWebResponse answer=(e is WebException)?(HttpWebResponse)((WebException)e).Response:null;
				LastError=e.Message;
				if(answer!=null)
				{
					LastError=answer.StatusDescription;
					if(answer.StatusCode==HttpStatusCode.PaymentRequired)
						Resource.IsTimeout=true;
					answer.Close();
				}
				return null;
			}
		}

		/// <summary>
		/// Writes the answer's body to target from its current position, reporting done plus the
		/// bytes read so far of total. Closes the answer; false when it was null or broke off.
		/// </summary>
		private static bool Receive(HttpWebResponse answer,Stream target,long done,long total)
		{
			if(answer==null)
				return false;
			try
			{
				Stream stream=answer.GetResponseStream();
				byte[] buffer=new byte[8192];
				long received=0;
				int size;
				while((size=stream.Read(buffer,0,buffer.Length))>0)
				{
					target.Write(buffer,0,size);
					received+=size;
					Call(PrcessFileReceviedProgress,(int)(done+received),(int)total);
				}
				return received==answer.ContentLength;
			}
			catch(Exception e)
			{
				LastError=e.Message;
				return false;
			}
			finally
			{
				answer.Close();
			}
		}

		private static bool ReceiveFile(HttpWebResponse answer,string filepath)
		{
			if(answer==null)
				return false;
			FileStream fs=new FileStream(filepath,FileMode.Create);
			bool isok=Receive(answer,fs,0,answer.ContentLength);
			fs.Close();
			return isok;
		}

		private static bool Finished(bool isok)
		{
			Call(ProcessFileReceiveFinished,isok,isok?"":LastError);
			return isok;
		}

		/// <summary>
		/// Asks for the screen with a command and its argument (the command is done first) and
		/// saves it where ProcessFileReceiveFinished's handler expects it.
		/// </summary>
		private static bool ReceiveImage(string command,string argument,string flag)
		{
			HttpWebResponse answer=Send(command,argument,flag,null);
			LastBlackWhiteImage=null;
			bool isok=false;
			if(answer!=null)
			{
				IsCompressData=answer.ContentType==XorImageContentType;
				isok=ReceiveFile(answer,IsCompressData?Resource.CompressFilefullpath:Resource.StoreScreenImageFileFullpath);
				if(isok && Resource.ImageQualityIndex==0)
					LastBlackWhiteImage=CurrentImage;
			}
			return Finished(isok);
		}

		public static void GetImage()
		{
			ReceiveImage(Resource.CommandTransferImageNow,"",null);
		}

		private static bool SendCommand(string command,string argument)
		{
			HttpWebResponse answer=Send(command,argument,null,null);
			if(answer==null)
				return false;
			answer.Close();
			return true;
		}

		/// <summary>
		/// A mouse or key command. With IsAutoGetImageAfterCommand the new screen comes back in
		/// the same exchange.
		/// </summary>
		private static bool SendCommandAndGetImage(string command,string argument)
		{
			if(!Resource.IsAutoGetImageAfterCommand)
				return SendCommand(command,argument);
			IsSendingCommandAndGetImage=true;
			bool isok=ReceiveImage(command,argument,Resource.CommandAutoTranferImageAfterCommandPrefix);
			IsSendingCommandAndGetImage=false;
			return isok;
		}

		public static bool MouseLeftClick(int x,int y)
		{
			return SendCommandAndGetImage(Resource.CommandMouseLeftClickPreFix,x+"|"+y);
		}

		public static bool MouseRightClick(int x,int y)
		{
			return SendCommandAndGetImage(Resource.CommandMouseRightClickPreFix,x+"|"+y);
		}

		public static bool MouseDoubleClick(int x,int y)
		{
			return SendCommandAndGetImage(Resource.CommandMouseDoubleClickPreFix,x+"|"+y);
		}

		public static bool SendQuickCommand(string keycommand)
		{
			return SendCommandAndGetImage(Resource.CommandPressKeyPrefix,keycommand);
		}

		public static bool OpenWebPageInComputer(string url)
		{
			return SendCommand(Resource.CommandOpenWebpage,url);
		}

		public static bool LockPC()
		{
			return SendCommand(Resource.CommandLockPC,"");
		}

		public static bool UnlockPC(string password)
		{
			return SendCommand(Resource.CommandUnlockPC,Resource.Encript(password));
		}

		public static bool ShutDownComputer()
		{
			return SendCommand(Resource.CommandShoutDownComputer,"");
		}

		public static bool OpenFileInComputer(string path)
		{
			return SendCommand(Resource.CommandOpenFilePrefix,path);
		}

		public static bool OpenFolderInComputer(string path)
		{
			return SendCommand(Resource.CommandOpenFolderPrefix,path);
		}

		public static bool DelFolderInComputer(string path)
		{
			return SendCommand(Resource.CommandDelFolder,path);
		}

		public static bool DelFileInComputer(string path)
		{
			return SendCommand(Resource.CommandDelFile,path);
		}

		public static bool NewFolderInComputer(string path)
		{
			return SendCommand(Resource.CommandNewFolder,path);
		}

		/// <summary>
		/// Saves the desktop folder, the documents folder and the drives to
		/// StoreComputerFilesInfoFullpath, as GetFolderInfo.DecodeSystemFoderAndDrivers reads them.
		/// </summary>
		public static bool GetComputerRootFolderInfoFile()
		{
			return Finished(ReceiveFile(Send(CommandGetRootFolders,"",null,null),Resource.StoreComputerFilesInfoFullpath));
		}

		/// <summary>
		/// Saves a folder's contents to StoreComputerFilesInfoFullpath, as GetFolderInfo.DecodeInfo
		/// reads them.
		/// </summary>
		public static bool GetComputerFolderInfoFile(string path)
		{
			return Finished(ReceiveFile(Send(CommandGetFolderInfo,path,null,null),Resource.StoreComputerFilesInfoFullpath));
		}

		/// <summary>
		/// Downloads a PC file of the given size; above FilePartSize in parts, each tried up to
		/// RetryCountForDownloadBigFile times.
		/// </summary>
		public static bool DownLoadFileFromPC(string pcfilepath,long size,string filepath)
		{
			if(size<=Resource.FilePartSize)
				return Finished(ReceiveFile(Send(Resource.CommandDownLoadFileFromPC,pcfilepath,null,null),filepath));

			FileStream fs=new FileStream(filepath,FileMode.Create);
			bool isok=true;
			for(long offset=0;offset<size && isok;offset+=Resource.FilePartSize)
			{
				long length=Math.Min(Resource.FilePartSize,size-offset);
				for(int i=0;i<Resource.RetryCountForDownloadBigFile;i++)
				{
					if(i>0)
						Thread.Sleep(Resource.IdleSecondsAfterErrorInDownBigFile*1000);
					fs.SetLength(offset);
					fs.Position=offset;
					isok=Receive(Send(Resource.CommandDownLoadFilePartFromPC,pcfilepath+"|"+offset+"|"+length,null,null),fs,offset,size);
					if(isok || Resource.IsTimeout)
						break;
				}
			}
			fs.Close();
			return Finished(isok);
		}

		/// <summary>
		/// Uploads a phone file to a PC path, flagged as a voice message when issoundfile is set.
		/// </summary>
		public static bool TranferFileToPC(string filepath,string pcfilepath,bool issoundfile)
		{
			HttpWebResponse answer=Send(Resource.CommandTranferFileToPC,pcfilepath,issoundfile?Resource.CommandCurrentFileIsSoundFileFlag:null,filepath);
			if(answer!=null)
				answer.Close();
			return answer!=null;
		}
	}
}
