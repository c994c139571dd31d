/*
 * Reads listing files of folders, files and icons, and loads the icons for display. DecodeInfo
 * parses three '|'-separated lines and then pulls icon bytes stored after them. It writes each
 * icon into the icons folder under Resource.AppHomeDirectory and adds it once to the shared
 * ImageListForMobile, with ExtAndImageIndexForMobile mapping each extension to its image index.
 * GetImageIndexFromFilename reads that map, so DecodeInfo must run first for file icons to show.
 * FileItem takes its image index from that lookup, while Folder uses a fixed index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace SmartDeviceApplication1
{
	/// <summary>
	/// 解析目录、文件信息文件，并提取其中附带的图标。
	/// 本类所涉及到的文件均以系统默认编码读取。
	/// </summary>
	internal class GetFolderInfo
	{
		private static string NoneExt="none";
		private static string IconFolderName="icons";
		/// <summary>
		/// Keys are extension names exactly as the listing gives them; values are positions in
		/// ImageListForMobile.
		/// </summary>
		private static Hashtable ExtAndImageIndexForMobile=new Hashtable();
		public static ImageList ImageListForMobile=new ImageList();

		public GetFolderInfo()
		{
		}

		/// <summary>
		/// Line one holds folder names. Line two holds name and size pairs, and line three holds
		/// extension and icon byte count pairs; an empty line two gives null arrays. With an odd
		/// count of parts the last one is dropped, so "a.txt|12|b" gives one name and one size.
		/// </summary>
		public static void DecodeInfo(string StoreInfoFilefullpath,ref string[] Directores,ref string[] FileNames,ref string[] FileSizes)
		{
			FileStream fs=new FileStream(StoreInfoFilefullpath,FileMode.Open);
			// The reader buffers ahead of the lines it returns, so fs.Position cannot show where
			// the text ends. currentposition counts the bytes instead, assuming each line ends in
			// the two-byte CR LF that WriteLine writes.
			StreamReader sr=new StreamReader(fs,Encoding.Default,false,30);
			int currentposition=0;
			string str;
			string[] files;
			string[] icons;

			str=sr.ReadLine();
			currentposition+=Encoding.Default.GetByteCount(str)+2;
			if(str=="")Directores=null;
			else 
			{
				Directores=str.Split('|');
			}

			str=sr.ReadLine();
			currentposition+=Encoding.Default.GetByteCount(str)+2;
			if(str=="")
			{
				FileNames=null;
				FileSizes=null;
			}
			else
			{
				files=str.Split('|');
				
				FileNames=new string[files.Length/2];
				FileSizes=new string[files.Length/2];
				for(int i=0;i<files.Length-1;i=i+2)
				{
					FileNames[i/2]=files[i];
					FileSizes[i/2]=files[i+1];
				}
			}
			str=sr.ReadLine();
			currentposition+=Encoding.Default.GetByteCount(str)+2;
			if(str=="")
				fs.Close();
			else
			{
				icons=str.Split('|');
				string[] extnames=new string[icons.Length/2];
				string[] iconsizes=new string[icons.Length/2];
				for(int i=0;i<icons.Length-1;i=i+2)
				{
					extnames[i/2]=icons[i];
					iconsizes[i/2]=icons[i+1];
				}
				// From here the icon blocks are read back to back, in the order of line three,
				// each as long as its listed size.
				fs.Position=currentposition+102;
				DirectoryInfo di=new DirectoryInfo(Resource.AppHomeDirectory+"\\"+GetFolderInfo.IconFolderName);
				if(!di.Exists)
					di.Create();
				for(int i=0;i<extnames.Length;i++)
				{
					// The bytes are read before the name is checked, so a skipped entry still
					// moves the stream on to the next icon.
					byte[] iconbytes=new byte[int.Parse(iconsizes[i])];					
					fs.Read(iconbytes,0,iconbytes.Length);					
					if(!IsPlainIconName(extnames[i]))
						continue;
					string filefullpath=Resource.AppHomeDirectory+"\\"+GetFolderInfo.IconFolderName+"\\"+extnames[i]+".ico";
					FileStream fs_tmp=new FileStream(filefullpath,FileMode.Create);					
					fs_tmp.Write(iconbytes,0,iconbytes.Length);
					fs_tmp.Close();
					// A repeated extension overwrites its .ico file but keeps its first image
					// index; Count-1 is the index of the image just added.
					if(!GetFolderInfo.ExtAndImageIndexForMobile.ContainsKey(extnames[i]))
					{
						GetFolderInfo.ImageListForMobile.Images.Add(new Bitmap(Path.GetFullPath(filefullpath)));
						GetFolderInfo.ExtAndImageIndexForMobile.Add(extnames[i],GetFolderInfo.ImageListForMobile.Images.Count-1);						
					}
				}
				sr.Close();
				fs.Close();
			}			
		}				
		
		/// <summary>
		/// The lookup uses the lower-cased extension, so only keys stored in lower case can match.
		/// "Report.DOC" looks up "doc", and unknown extensions fall back to index 5.
		/// </summary>
		public static int GetImageIndexFromFilename(string filename)
		{
			string extname=GetExtNameFromFilename(filename);
			if(ExtAndImageIndexForMobile.ContainsKey(extname))
				return (int)ExtAndImageIndexForMobile[extname];
			else
				return 5;
		}

		public static void DecodeSystemFoderAndDrivers(string StoreInfoFilefullpath,ref string DesktopDir,ref string MyDocumentDir,ref string[] Drivers)
		{	
			StreamReader sr=new StreamReader(StoreInfoFilefullpath,Encoding.Default);
			DesktopDir=sr.ReadLine();
			MyDocumentDir=sr.ReadLine();
			Drivers=sr.ReadLine().Split('|');
			sr.Close();
		}
		
		/// <summary>
		/// "a.TXT" gives "txt" and "README" gives NoneExt. A shortcut such as "x.lnk" gives its
		/// whole lower-cased name, so each shortcut gets its own key; the test is case-sensitive,
		/// so "x.LNK" gives "lnk".
		/// </summary>
		private static string GetExtNameFromFilename(string filename)
		{
			string extname=Path.HasExtension(filename)?Path.GetExtension(filename).Substring(1):NoneExt;
			if(extname=="lnk")
				extname=filename;
			 return extname.ToLower();
		}

		private static bool IsPlainIconName(string name)
		{
			// Rejects empty names and names that would add a folder or drive to the icon path
			// built from them.
			return name.Length>0 && name.IndexOfAny(new char[]{'\\','/',':'})<0;
		}

		private static void WriteLine(FileStream fs,string s)
		{			
			byte[] bb=Encoding.Default.GetBytes(s+"\r\n");
			fs.Write(bb,0,bb.Length);
		}
	}

	#region 树状控件上的点 FileItem/Folder

	public class FileItem:ListViewItem
	{
        
		public string  FileSize;
		public string FileName;
		public string Fullpath;
		public Folder ParentFolder;

		/// <summary>
		/// The second column comes from Resource.ConvertSize2, so FileSize must parse as a long or
		/// construction throws.
		/// </summary>
		public FileItem(string Fullpath,string FileSize,Folder ParentFolder,object IsShowColumnItem):
		base(new string[]{Path.GetFileName(Fullpath),Resource.ConvertSize2(long.Parse(FileSize))})
		{
			this.Fullpath=Fullpath;
			this.FileSize=FileSize;
			FileName=Path.GetFileName(Fullpath);
			this.ParentFolder=ParentFolder;
			base.Text=FileName;
			
			this.ImageIndex=GetFolderInfo.GetImageIndexFromFilename(FileName);
		}

		public FileItem(string Fullpath,string FileSize,Folder ParentFolder)		
		{
			this.Fullpath=Fullpath;
			this.FileSize=FileSize;
			FileName=Path.GetFileName(Fullpath);
			this.ParentFolder=ParentFolder;
			base.Text=FileName;
			
			this.ImageIndex=GetFolderInfo.GetImageIndexFromFilename(FileName);
		}
	}

	public class Folder:ListViewItem
	{		
		public string Fullpath;		
		public Folder ParentFolder;
		public ArrayList ChildFolders=new ArrayList();
		public ArrayList FileItems=new ArrayList();
		public bool IsUpdate=false;

		/// <summary>
		/// The label is the part after the last backslash: "C:\Data" gives "Data", "C:\" gives
		/// "C:", and a path with no backslash is used whole.
		/// </summary>
		public Folder(string Fullpath,Folder ParentFolder)
		{
			this.Fullpath=Fullpath;
			this.ParentFolder=ParentFolder;
			
			int lastpos=Fullpath.LastIndexOf("\\");
			if(lastpos<0)
				base.Text=Fullpath;
			else if(lastpos==Fullpath.Length-1)
				base.Text=Fullpath.Substring(0,lastpos);
			else
				base.Text=Fullpath.Substring(lastpos+1);
			
			this.ImageIndex=4;
		}
        
	}
	#endregion
}
