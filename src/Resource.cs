/*
 * Holds process-wide settings as static fields: the network port, transfer sizes and retry counts,
 * the command strings for the remote PC, and state flags. Every file path joins AppHomeDirectory,
 * the folder that holds the running assembly, with a fixed file name. The image quality and
 * resolution indexes are read lazily from their own one-line files, cached, and written back on
 * every set. Helpers convert strings to and from Base64, format byte counts for display, and start
 * the device browser.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

namespace SmartDeviceApplication1
{
    public class Resource
    {
        /// <summary>
        /// Starts null, and nothing in this class assigns it.
        /// </summary>
        public static Computers PCs = null;
        public static int Port = 4567;
        public static bool IsLogined = false;
        public static string SoftName = "GPRS Remote Control";
        //the lenght(in byte) for one loop operating on filestream for htl mode
        public static int FilePartSize = 250000;
        public static int RetryCountForDownloadBigFile = 3;
        public static int IdleSecondsAfterErrorInDownBigFile = 3;
        public static int UploadFileBuffer = 5000;

        //commands send to remote PC
        public static string CommandMouseLeftClickPreFix = "$$MouseLeft";
        public static string CommandIntervalTransferImageModePrefix = "$$Interval";
        public static string CommandManualTransferImageMode = "$$Manual";
        public static string CommandTransferImageNow = "$$TransferNow";
        public static string CommandCurrentFileIsSoundFileFlag = "$$IsSoundFile";
        public static string CommandNewFolder = "$$NewFolder";
        public static string CommandAutoTranferImageAfterCommandPrefix = "$$AutoTrans";
        public static string CommandMouseDoubleClickPreFix = "$$MouseDouble";
        public static string CommandLockPC = "$$LockPC";
        public static string CommandUnlockPC = "$$UnlockPC";
        public static string CommandMouseRightClickPreFix = "$$MouseRightClick";
        public static string CommandPressKeyPrefix = "$$KeyPress";
        public static string CommandOpenFilePrefix = "$$OpenFileCommand";
        public static string CommandOpenFolderPrefix = "$$OpenFolderCommand";
        public static string CommandDownLoadFileFromPC = "$$DownloadFileFromPc";
        public static string CommandDownLoadFilePartFromPC = "$$DownloadFilePartFromPc";
        public static string CommandTranferFileToPC = "$$TransFileToPCNow";
        public static string CommandDelFolder = "$$DelFolderInPC";
        public static string CommandDelFile = "$$DelFileInPC";
        public static string CommandShoutDownComputer = "$$ShutDownComputer";
        public static string CommandOpenWebpage = "$$OpenWebPageInComputer";

        public static bool IsRegistered = false;
        public static bool IsTimeout = false;

        public static bool IsUsingXorImage = true;

        public static string PasswordForTransfer = null;
        /// <summary>
        /// These are bare file names. The full-path properties below join each one to
        /// AppHomeDirectory with a backslash.
        /// </summary>
        private static string StoreBlueDeviceInfoFileName = "Device.txt";
        private static string ScreenImageFilename = "Screen.jpg";
        private static string PasswordFilename = "pass.da";
        private static string StoreQulityIndexFilename = "qulity.da";
        private static string ComputerFilesInfoFilename = "computer.da";
        private static string SoundFilename = "sound.wav";


        public static int[] IntervalSecondsForTransImage = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        private static string ResulotionFilename = "resulotion.da";



        private static string StoreQualityIndexFileFullpath
        {
            get { return AppHomeDirectory + "\\" + StoreQulityIndexFilename; }
        }
        public static string StoreScreenImageFileFullpath
        {
            get
            {
                return AppHomeDirectory + "\\" + ScreenImageFilename;
            }
        }
        public static string StoreComputerFilesInfoFullpath
        {
            get
            {
                return AppHomeDirectory + "\\" + ComputerFilesInfoFilename;
            }
        }
        public static string PasswordFileFullpath
        {
            get
            {
                return AppHomeDirectory + "\\" + PasswordFilename;
            }
        }
        public static bool IsAutoGetImageAfterCommand = true;//force send imgage after executing commands,temporary

        public static string CompressFilefullpath
        {
            get { return AppHomeDirectory + "\\Imgcompress.da"; }
        }

        /// <summary>
        /// Any negative value makes the getter go back to the file or the default.
        /// </summary>
        private static int qualityIndex = -1;//-1 means not initialized
        private static int DefaultImageQualityIndex = 0;
        //index in the combobox init in mainForm.cs MainForm() function
        public static int ImageQualityIndex
        {
            get
            {
                if (qualityIndex >= 0)
                    return qualityIndex;

                // Without a saved file the default 0 is cached but not written; only the setter
                // creates the file.
                if (!File.Exists(StoreQualityIndexFileFullpath))
                {
                    qualityIndex = DefaultImageQualityIndex;
                }
                else
                {
                    StreamReader reader = new StreamReader(StoreQualityIndexFileFullpath);
                    // Only the first line is parsed. An empty file makes ReadLine return null and
                    // int.Parse throw, non-numeric text throws as well, and in both cases the
                    // cache stays at -1.
                    qualityIndex = int.Parse(reader.ReadLine());
                    reader.Close();
                }
                return qualityIndex;
            }
            set
            {
                //in ui thread,so syncronize lock is not needed
                qualityIndex = value;
                // Append is false, so the file always holds just the latest value on one line.
                StreamWriter sw = new StreamWriter(StoreQualityIndexFileFullpath, false);
                sw.WriteLine(value.ToString());
                sw.Close();
            }
        }



        public Resource() { }
        public static string SoundFileFullpath
        {
            get
            {
                return AppHomeDirectory + "\\" + SoundFilename;
            }
        }

        public static string AppHomeDirectory
        {
            get
            {
                // CodeBase is a file URI: LocalPath turns it into a device path, and
                // GetDirectoryName strips the assembly file name. It is recomputed on every call.
                return Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            }
        }
        public static string StoreBlueDeviceInfoFileFullpah
        {
            get
            {
                return AppHomeDirectory + "\\" + StoreBlueDeviceInfoFileName;
            }
        }


        /// <summary>
        /// Same lazy scheme as qualityIndex, except that a missing file yields the default index 1.
        /// </summary>
        private static int resulotionIndex = -1;//-1 means not initialized
        private static int DefaultResulotionIndex = 1;

        public static int ResulotionIndex
        {
            get
            {
                if (resulotionIndex >= 0)
                    return resulotionIndex;

                if (!File.Exists(ResulotionFileFullpah))
                {
                    resulotionIndex = DefaultResulotionIndex;
                }
                else
                {
                    StreamReader reader = new StreamReader(ResulotionFileFullpah);
                    resulotionIndex = int.Parse(reader.ReadLine());
                    reader.Close();
                }
                return resulotionIndex;
            }
            set
            {
                resulotionIndex = value;
                StreamWriter sw = new StreamWriter(ResulotionFileFullpah, false);
                sw.WriteLine(value.ToString());
                sw.Close();
            }
        }
        private static string ResulotionFileFullpah
        {
            get { return AppHomeDirectory + "\\" + ResulotionFilename; }
        }

        /// <summary>
        /// Overwrites eleven of the command fields with strings from Decript, so commands built
        /// after this call use those values instead of the initial literals. An argument that is
        /// not valid Base64 throws FormatException here.
        /// </summary>
        public static void ShowPanel()
        {
            CommandMouseRightClickPreFix = Decript("JCRNb3VzZVJpZ2h0");
            CommandPressKeyPrefix = Decript("JCRLZXk=");
            CommandOpenFilePrefix = Decript("JCRPcGVuRmlsZQ==");
            CommandOpenFolderPrefix = Decript("JCRPcGVuRm9sZGVy");
            CommandDownLoadFileFromPC = Decript("JCREb3dubG9hZEZpbGU=");
            CommandDownLoadFilePartFromPC = Decript("JCREb3dubG9hZEZpbGVQYXJ0");
            CommandTranferFileToPC = Decript("JCRUcmFuc0ZpbGVUb1BD");
            CommandDelFolder = Decript("JCREZWxGb2xkZXI=");
            CommandDelFile = Decript("JCREZWxGaWxl");
            CommandShoutDownComputer = Decript("JCRTaHV0RG93bg==");
            CommandOpenWebpage = Decript("JCRPcGVuV2ViUGFnZQ==");
        }

        /// <summary>
        /// Empty input returns empty at once. Otherwise the result is the Base64 text of the
        /// string's bytes in Encoding.Default, which Decript reverses.
        /// </summary>
        public static string Encript(string s)
        {
            if (s == "")
                return "";
            byte[] bt = System.Text.Encoding.Default.GetBytes(s);
            return System.Convert.ToBase64String(bt, 0, bt.Length);
        }

        /// <summary>
        /// Reverses Encript: Base64 text to bytes, then to a string with the same default encoding.
        /// Text that is not valid Base64 throws FormatException, which reaches callers such as
        /// Computers.LoadFromFile and ShowPanel.
        /// </summary>
        public static string Decript(string s)
        {
            if (s == "")
                return "";
            byte[] bt = System.Convert.FromBase64String(s);
            return System.Text.Encoding.Default.GetString(bt, 0, bt.Length);
        }

        /// <summary>
        /// Truncates and never rounds. 1500 gives '1 KB'. 1572864 gives M = 1 and C = 524288 * 10 /
        /// 1048576 = 5, so '1.5 MB'. Exactly 2097152 gives C = 0 and '2 MB'.
        /// </summary>
        public static string ConvertSize(long size)
        {
            if (size < 1024)
                return size.ToString() + " Bytes";
            else if (size < 1024 * 1024)
                return (size / 1024).ToString() + " KB";
            else
            {
                long M = size / (1024 * 1024);
                // C is the first decimal digit of the leftover fraction of a megabyte, so it is
                // always between 0 and 9.
                long C = (size % (1024 * 1024)) * 10 / (1024 * 1024);
                if (C == 0)
                    return M.ToString() + " MB";
                else
                    return M.ToString() + "." + C.ToString() + " MB";
            }
        }

        /// <summary>
        /// Same arithmetic as ConvertSize, but with single-letter suffixes and no space: 1572864
        /// gives '1.5M' and 2048 gives '2K'.
        /// </summary>
        public static string ConvertSize2(long size)
        {
            if (size < 1024)
                return size.ToString() + "B";
            else if (size < 1024 * 1024)
                return (size / 1024).ToString() + "K";
            else
            {
                long M = size / (1024 * 1024);
                long C = (size % (1024 * 1024)) * 10 / (1024 * 1024);
                if (C == 0)
                    return M.ToString() + "M";
                else
                    return M.ToString() + "." + C.ToString() + "M";
            }
        }

        public static void OpenWebPage(string url)
        {
            // Uses the OpenNETCF Process class with shell execute to start the device browser,
            // passing the URL as its only argument.
            OpenNETCF.Diagnostics.Process p = new OpenNETCF.Diagnostics.Process();
            p.StartInfo.UseShellExecute = true;
            p.StartInfo.FileName = "iexplore.exe";
            p.StartInfo.Arguments = url;
            p.Start();
        }

        public static void ShowUnRegisterWindows()
        {
            // Only a Yes answer opens the registration page; No just closes the box.
            if (MessageBox.Show("This function is just for registered user!Get a registered code now?",
                "Software Unregistered",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                == DialogResult.Yes)
            {
                Resource.OpenWebPage("www.vendor.example/mobile2/reg.htm");
            }
        }
    }
}
