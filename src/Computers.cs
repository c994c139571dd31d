/*
 * Keeps a list of remote computers (host, password, note, remember flag) and stores it in a text
 * file under the application folder, one pipe-separated line per entry. SaveToFile rewrites the
 * whole file from the list. LoadFromFile builds a new list from the file, or returns an empty list
 * when the file is absent. Passwords go through Resource.Encript on save and Resource.Decript on
 * load.
 */
using System;
using System.Collections;
using System.IO;

namespace SmartDeviceApplication1
{
    public class Computer
    {
        public string Host;
        public string Password;
        public string Note;
        public bool IsRememberPassword = false;

        public Computer(string Host, string Password, string Note, bool IsRememberPassword)
        {
            this.Host = Host;
            this.Password = Password;
            this.Note = Note;
            this.IsRememberPassword = IsRememberPassword;
        }
    }

    public class Computers : ArrayList
    {
        public Computers()
        {
        }

        public void SaveToFile()
        {
            // Append is false, so the file is replaced each time and entries removed from the list
            // also disappear from disk.
            StreamWriter sw = new StreamWriter(Resource.StoreBlueDeviceInfoFileFullpah, false);
            foreach (Computer apc in this)
            {
                //"@#$" marks a password that is not remembered
                string password = (apc.IsRememberPassword && apc.Password != "") ? Resource.Encript(apc.Password) : "@#$";
                // The line layout is Host|password|Note|True or False, and LoadFromFile reads the
                // fields back by these positions.
                sw.WriteLine(apc.Host + "|" + password + "|" + apc.Note + "|" + apc.IsRememberPassword.ToString());
            }
            sw.Close();
        }

        public static Computers LoadFromFile()
        {
            if (!File.Exists(Resource.StoreBlueDeviceInfoFileFullpah))
                return new Computers();

            Computers pcs = new Computers();
            StreamReader reader = new StreamReader(Resource.StoreBlueDeviceInfoFileFullpah);
            while (reader.Peek() != -1)
            {
                string line = reader.ReadLine();
                // Blank lines are skipped. Any other line needs all four fields, or indexing buf
                // throws.
                if (line.Trim() == "")
                    continue;
                string[] buf = line.Split('|');
                pcs.Add(new Computer(buf[0], buf[1] == "@#$" ? "" : Resource.Decript(buf[1]), buf[2], bool.Parse(buf[3])));
            }
            reader.Close();
            return pcs;
        }

        public Computer GetFromHostName(string Host)
        {
            foreach (Computer apc in this)
            {
                // Plain case-sensitive string equality, and the first matching entry wins.
                if (apc.Host == Host)
                    return apc;
            }
            return null;
        }

        public void RemoveFromHostName(string Host)
        {
            // Removes only the first entry with that host. When none matches, the lookup gives
            // null and Remove changes nothing unless the list holds a null.
            Remove(GetFromHostName(Host));
        }
    }
}
