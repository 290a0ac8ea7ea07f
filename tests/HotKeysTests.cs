/*
 * Starts the real HotKeys.exe with chosen registry values and checks its behaviour from outside
 * through the display: the window appearing, the log file the started program writes, and the exit
 * code.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace HotKeys.Tests
{
    /// <summary>
    /// What the program does, each through the real HotKeys.exe as users start it.
    /// </summary>
    public class HotKeysTests
    {
        [Fact]
        public void TurnedOn_HotKeyStartsRemover_CloseEndsWithZero()
        {
            using (sxHotKeysRun run = new sxHotKeysRun(1, null, true))
            {
                Assert.True(run.WaitForWindow());
                sxHotKeysRun.PressCtrlKP().WaitForExit();
                String sLog = Path.Combine(run.sDir, "GPRemoverBasic.log");
                Assert.True(sxHotKeysRun.WaitForFile(sLog));
                Assert.Contains("GPRemoverBasic started", File.ReadAllText(sLog));

                // Closing the window by its title must end the program normally with exit code 0.
                sxHotKeysRun.Run("wmctrl", "-c Form1");
                Assert.True(run.process.WaitForExit(10000));
                Assert.Equal(0, run.process.ExitCode);
            }
        }

        [Fact]
        public void Init_EnableOverridesAllUsers()
        {
            // Rows are Enable and ALLUSERS values: Enable 0 with ALLUSERS 1, then neither set; in
            // both cases the program must end by itself cleanly.
            int?[,] aOff = { { 0, 1 }, { null, null } };
            for (int i = 0; i < aOff.GetLength(0); i++)
            {
                using (sxHotKeysRun run = new sxHotKeysRun(aOff[i, 0], aOff[i, 1], true))
                {
                    Assert.True(run.process.WaitForExit(10000));
                    Assert.Equal(0, run.process.ExitCode);
                    Assert.DoesNotContain("Exception", run.process.StandardError.ReadToEnd());
                }
            }
            // With only ALLUSERS set to 1 the program stays up and shows its window.
            using (sxHotKeysRun run = new sxHotKeysRun(null, 1, true))
            {
                Assert.True(run.WaitForWindow());
            }
        }

        [Fact]
        public void NoRemover_HotKeyDoesNothingAndKeepsRunning()
        {
            using (sxHotKeysRun run = new sxHotKeysRun(1, null, false))
            {
                Assert.True(run.WaitForWindow());
                sxHotKeysRun.PressCtrlKP().WaitForExit();
                // Without the started program in the folder, the press must not end HotKeys; one
                // second gives a failure time to show.
                Thread.Sleep(1000);
                Assert.False(run.process.HasExited);
            }
        }
    }
}
