using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// The tests share one X display and its keyboard.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HotKeys.Tests
{
    /// <summary>
    /// Runs the real HotKeys.exe under Mono from a temporary copy of its folder, with a registry of
    /// its own, on the test display.
    /// </summary>
    class sxHotKeysRun : IDisposable
    {
        public String sDir;
        public Process process;

        /// <summary>
        /// Starts HotKeys with the given HKCU Enable and HKLM ALLUSERS values (null: not set).
        /// </summary>
        public sxHotKeysRun(int? nEnable, int? nAllUsers, Boolean bWithRemover)
        {
            sDir = bWithRemover ? CopyFolder("HotKeys.exe", "libHotKeys.dll", "GPRemoverBasic.exe")
                : CopyFolder("HotKeys.exe", "libHotKeys.dll");
            WriteValue(@"home/.mono/registry/CurrentUser/software/calnorix/gpremover/hotkeys", "Enable", nEnable);
            WriteValue(@"registry/LocalMachine/software/calnorix/gpremoverbasic", "ALLUSERS", nAllUsers);

            ProcessStartInfo psi = new ProcessStartInfo("mono", "HotKeys.exe");
            psi.WorkingDirectory = sDir;
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            psi.EnvironmentVariables["HOME"] = Path.Combine(sDir, "home");
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(sDir, "registry");
            process = Process.Start(psi);
        }

        /// <summary>
        /// A new temporary folder holding copies of the named files from the test's own folder.
        /// </summary>
        public static String CopyFolder(params String[] aFiles)
        {
            String sTemp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(sTemp);
            foreach (String sFile in aFiles)
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sFile), Path.Combine(sTemp, sFile));
            return sTemp;
        }

        /// <summary>
        /// Runs a command of the test display (xdotool, wmctrl) and returns its output.
        /// </summary>
        public static String Run(String sCommand, String sArguments)
        {
            ProcessStartInfo psi = new ProcessStartInfo(sCommand, sArguments);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            using (Process p = Process.Start(psi))
            {
                String sOutput = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return sOutput;
            }
        }

        /// <summary>
        /// Holds Ctrl+K+P down for half a second, then lets go; the returned process ends after.
        /// </summary>
        public static Process PressCtrlKP()
        {
            return Process.Start("xdotool", "keydown ctrl keydown k keydown p sleep 0.5 keyup p keyup k keyup ctrl");
        }

        /// <summary>
        /// True once HotKeys' window is mapped, which happens after its Load: false if it ends first.
        /// </summary>
        public Boolean WaitForWindow()
        {
            for (int i = 0; i < 50 && !process.HasExited; i++)
            {
                if (Run("wmctrl", "-l").Contains("Form1"))
                    return true;
                Thread.Sleep(200);
            }
            return false;
        }

        /// <summary>
        /// Waits up to ten seconds for a file to be written.
        /// </summary>
        public static Boolean WaitForFile(String sPath)
        {
            for (int i = 0; i < 50 && !File.Exists(sPath); i++)
                Thread.Sleep(200);
            return File.Exists(sPath);
        }

        private void WriteValue(String sKey, String sName, int? nValue)
        {
            String sKeyDir = Path.Combine(sDir, sKey);
            Directory.CreateDirectory(sKeyDir);
            if (nValue != null)
                File.WriteAllText(Path.Combine(sKeyDir, "values.xml"),
                    String.Format("<values><value name=\"{0}\" type=\"int\">{1}</value></values>", sName, nValue));
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            Directory.Delete(sDir, true);
        }
    }
}
