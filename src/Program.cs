/*
 * Makes sure ModuleList.dat in the program's folder holds the enabled PestModule.dll line. Lines
 * are copied into ModuleListNew.dat, and a PestModule.dll line without "1 IPM Module" is replaced
 * with the enabled text. If no line was replaced, the entry is appended. The new file then
 * replaces the old one, unless an enabled entry was already present.
 */
using System;
using System.IO;
using System.Linq;

namespace SetIPMasEM
{
    class Program
    {
        //this program ensures that the IPM module is automatically laoded by Cumulus

        //module is enabled in file ModuleList.dat with the following text:
        //PestModule.dll 0x00000003 0x00000100 1 IPM Module v.0.1
        
        static void Main(string[] args)
        {
            String myPath = AppDomain.CurrentDomain.BaseDirectory;
            FileStream fs;
            FileStream fs2;
            StreamReader sr;
            StreamWriter sw;
            string str;
            Boolean alreadyEnabled = false;
            Boolean entryFound = false;
            String OldPath = myPath + "ModuleList.dat";
            String NewPath = myPath + "ModuleListNew.dat";
            // The leftover file must be removed first, because FileMode.CreateNew throws if the
            // file exists.
            if (File.Exists(NewPath))
            {
                File.Delete(NewPath);
            }
            fs2 = new FileStream(NewPath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
            sw = new StreamWriter(fs2);
            if (File.Exists(OldPath))
            {
                fs = new FileStream(OldPath, FileMode.Open, FileAccess.Read, FileShare.None);
                sr = new StreamReader(fs);

                str = sr.ReadLine();
                while (str != null)
                {
                    if (str.Contains("PestModule.dll"))
                    {
                        if (str.Contains("1 IPM Module"))
                        {
                            // Stopping here leaves the new file half-written and unused, and the
                            // original is kept.
                            alreadyEnabled = true;
                            break;
                        }
                        else
                        {
                            entryFound = true;
                            // The replacement keeps the entry at the same position in the list.
                            str = "PestModule.dll 0x00000003 0x00000100 1 IPM Module v.0.1"; 
                        }
                    }
                    sw.WriteLine(str);
                    str = sr.ReadLine();
                };
                sr.Close();
            }
            // This also covers a missing ModuleList.dat, which yields a one-line file.
            if (!entryFound)
            {
                sw.WriteLine("PestModule.dll 0x00000003 0x00000100 1 IPM Module v.0.1");
            }
            sw.Close();

            // sw.Close has flushed the new file before it is copied over the original.
            if (!alreadyEnabled)
            {
                File.Delete(OldPath);
                File.Copy(NewPath, OldPath);
            }
        }
    }
}
