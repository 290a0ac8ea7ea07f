// Stand-in for GPRemoverBasic.exe, the maker's separate program that the hot key starts. It only
// records that it was started: one line in GPRemoverBasic.log in its own folder.
using System;
using System.IO;

namespace GPRemoverBasic
{
    static class Program
    {
        static void Main()
        {
            String sLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GPRemoverBasic.log");
            File.AppendAllText(sLog, String.Format("{0:s} GPRemoverBasic started{1}", DateTime.Now,
                Environment.NewLine));
        }
    }
}
