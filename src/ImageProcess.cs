/*
 * Reads files whole into memory and packs or unpacks single-entry zip archives with SharpZipLib.
 * It also rebuilds an image by XOR-ing a decompressed file against a second, raw file. Every
 * public method goes through GetMemoryStreamFromFile, and all but CompressFile also go through
 * DeCompress. XorTwoImage copies the first 62 bytes of the decompressed data unchanged.
 */
using System.Drawing;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace SmartDeviceApplication1
{
	public class ImageProcess
	{
		public ImageProcess()
		{
		}
		
		public static Image GetImage(string ImgCompressFile)
		{
			// The bitmap keeps reading from the decompressed stream, which is left open for it.
			return new Bitmap(DeCompress(GetMemoryStreamFromFile(ImgCompressFile)));
		}

		public static Image GetImage(string ImgCompressFile,string ImgFile)
		{
			
			MemoryStream mmsout=XorTwoImage(DeCompress(GetMemoryStreamFromFile(ImgCompressFile)),GetMemoryStreamFromFile(ImgFile));
			// A bitmap needs its stream for as long as it lives, so a copy is returned.
			Bitmap StreamImg=new Bitmap(mmsout);
			Image NewImg=new Bitmap(StreamImg);
			StreamImg.Dispose();
			mmsout.Close();
			return NewImg;
		}

		public static void GetImage(string ImgCompressFile,string ImgFile,string outfile)
		{
			MemoryStream mmsout=XorTwoImage(DeCompress(GetMemoryStreamFromFile(ImgCompressFile)),GetMemoryStreamFromFile(ImgFile));
			byte[] bb=mmsout.ToArray();mmsout.Close();
			FileStream fs=new FileStream(outfile,FileMode.Create);
			fs.Write(bb,0,bb.Length);fs.Close();
		}

		/// <summary>
		/// Only the archive's first entry is read; the input stream is closed and the output
		/// rewound for the caller.
		/// </summary>
		private static MemoryStream DeCompress(MemoryStream fs)
		{
			ZipInputStream zis=new ZipInputStream(fs);
			zis.GetNextEntry();
			byte[] dbuff=new byte[50000];
			int size=0;
			MemoryStream msout=new MemoryStream();
			while((size=zis.Read(dbuff,0,dbuff.Length))>0)
			{
				msout.Write(dbuff,0,size);
			}
			zis.Close();fs.Close();
			msout.Position=0;
			return msout;
		}
		public static void DeCompressFile(string filein,string fileout)
		{
			MemoryStream mmsout=DeCompress(GetMemoryStreamFromFile(filein));
			byte[] bb=mmsout.ToArray();mmsout.Close();
			FileStream fs=new FileStream(fileout,FileMode.Create);
			fs.Write(bb,0,bb.Length);fs.Close();
		}
		
		/// <summary>
		/// The result has ms1's length. If ms2 runs short, ReadByte returns -1 and the XOR turns
		/// each remaining byte into its bitwise complement.
		/// </summary>
		private static MemoryStream XorTwoImage(MemoryStream ms1,MemoryStream ms2)
		{
			
			ms1.Position=0;ms2.Position=0;
			MemoryStream mms1=new MemoryStream((int)ms1.Length);
			byte[] bb=new byte[62];
			ms1.Read(bb,0,bb.Length);
			mms1.Write(bb,0,bb.Length);
			ms2.Position=62;
			
			int length=(int)ms1.Length-62;
			for(int i=0;i<length;i++)
				mms1.WriteByte((byte)(ms1.ReadByte()^ms2.ReadByte()));
			ms1.Close();ms2.Close();
			mms1.Position=0;
			return mms1;
		}
		
		private static MemoryStream GetMemoryStreamFromFile(string filepath)
		{			
			FileStream fs=new FileStream(filepath,FileMode.Open);
			byte[] bb=new byte[fs.Length];
			fs.Read(bb,0,bb.Length);fs.Close();
			return new MemoryStream(bb);
		}
		/// <summary>
		/// Stores all of msin as one entry named "file" at level 5, then closes msin, so the caller
		/// cannot reuse it.
		/// </summary>
		public static void CompressFile(MemoryStream msin,string fileout)
		{			
			ZipOutputStream zos=new ZipOutputStream(File.Create(fileout));
			zos.SetLevel(5);
			ZipEntry entry=new ZipEntry("file");
			zos.PutNextEntry(entry);						
			
			msin.Position=0;
			byte[] bb=msin.ToArray();
			zos.Write(bb,0,bb.Length);

			zos.Finish();zos.Close();
			msin.Close();
			
		}
		public static void CompressFile(string filein,string fileout)
		{
            
            CompressFile(GetMemoryStreamFromFile(filein),fileout);
		}
	}
}
