/*
 * Drives libHotKeys inside the test process: each test adds Ctrl+K+P to a HotKeyComponent, starts
 * it, then presses the keys through xdotool while pumping messages here, because the component's
 * WinForms timer ticks only through this thread's message loop.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using libHotKeys;
using Xunit;

namespace HotKeys.Tests
{
    /// <summary>
    /// libHotKeys in this process, its timer served by pumping messages here.
    /// </summary>
    public class HotKeyComponentTests
    {
        private Keys[] aKeys = { Keys.LControlKey, Keys.K, Keys.P };
        /// <summary>
        /// Counts handler calls; xUnit builds a new instance for each test, so every test starts at
        /// zero.
        /// </summary>
        private int nFired = 0;

        private void Handler()
        {
            nFired++;
        }

        /// <summary>
        /// Presses Ctrl+K+P while the component's timer runs on this thread.
        /// </summary>
        private static void PressAndPump()
        {
            Process p = sxHotKeysRun.PressCtrlKP();
            // Pumps at least 20 rounds of about 20 ms and keeps going until xdotool has let the
            // keys go, so polls see both the press and the release; without DoEvents no Tick runs.
            for (int i = 0; i < 20 || !p.HasExited; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void Handler_FiresOncePerPress()
        {
            using (Container components = new Container())
            {
                HotKeyComponent hotKey = new HotKeyComponent(components);
                hotKey.AddCombination(new sxKeyCombination(aKeys, Handler));
                hotKey.Start();
                PressAndPump();
                // Keys stay down about 0.5 s, roughly ten 50 ms polls, yet the handler fires once
                // because Poll fires only when the keys go from up to all down.
                Assert.Equal(1, nFired);
                PressAndPump();
                Assert.Equal(2, nFired);
            }
        }

        [Fact]
        public void StopAndDispose_EndListening()
        {
            Container components = new Container();
            HotKeyComponent hotKey = new HotKeyComponent(components);
            hotKey.AddCombination(new sxKeyCombination(aKeys, Handler));
            hotKey.Start();
            Assert.True(hotKey.bListening);
            hotKey.Stop();
            Assert.False(hotKey.bListening);
            PressAndPump();
            Assert.Equal(0, nFired);

            hotKey.Start();
            // Disposing the container disposes the component, whose Dispose calls Stop, so
            // bListening turns false.
            components.Dispose();
            Assert.False(hotKey.bListening);
        }

        [Fact]
        public void CommandLine_StartsCommand()
        {
            String sDir = sxHotKeysRun.CopyFolder("GPRemoverBasic.exe");
            using (Container components = new Container())
            {
                HotKeyComponent hotKey = new HotKeyComponent(components);
                hotKey.AddCombination(new sxKeyCombination(aKeys, Path.Combine(sDir, "GPRemoverBasic.exe")));
                hotKey.Start();
                PressAndPump();
            }
            // The log appears only once the started program has run, so this waits for it after
            // the component is disposed.
            Assert.True(sxHotKeysRun.WaitForFile(Path.Combine(sDir, "GPRemoverBasic.log")));
            Directory.Delete(sDir, true);
        }
    }
}
