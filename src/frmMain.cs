/*
 * Runs as a hidden form that registers a global key combination and, when it is pressed, launches
 * a companion executable from this program's own folder. On Load the form hides itself and calls
 * Init. Init reads registry flags to decide whether the hot key is enabled, then registers the
 * combination and starts the hot key component. If Init fails the form closes, and closing stops
 * the component when it is listening. Other setup routines read a combination or a command line
 * from the registry, and Print appends diagnostic lines to a log file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using libHotKeys;

namespace HotKeys
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Relative key, used under both HKCU and HKLM, that holds the Enable and Combination
        /// values.
        /// </summary>
        private String sSETTINGS_REG_KEY = @"Software\CalnoRix\GPRemover\HotKeys";
        /// <summary>
        /// Created by Init or InitFromReg and passed to each registered sxKeyCombination, so that
        /// firing the combination calls KeyCombinationHandler.
        /// </summary>
        private dlgKeyCombinationHandler _dlgHandler = null;
        /// <summary>
        /// File name, relative to this program's folder, that KeyCombinationHandler launches and
        /// AppExists checks for.
        /// </summary>
        private String sAPP_TO_RUN       = "GPRemoverBasic.exe";
        private String sREG_VAL_COMBINATION = "Combination";


        #region Constructors

        public frmMain()
        {
            InitializeComponent();
            // Print swallows its own errors, so a logging failure cannot abort construction.
            Print("Instance Created");

        }
       
        #endregion

        #region Private Methods

        private bool InitHotKey()
        {
            // FindGPRemoverPath has already shown a warning when it returns null, so this method
            // only needs to bail out.
            String sCommandLine = this.FindGPRemoverPath("GPRemoverConsole.exe");
            if(sCommandLine == null)
                return false;

            Print(String.Format("Command Line: {0}", sCommandLine));

            // This combination (Ctrl, Alt, K, P) carries a command line string instead of a
            // delegate.
            hotKeyComponent1.AddCombination(new sxKeyCombination(new Keys[] { Keys.ControlKey, Keys.Menu, 
                Keys.K, Keys.P }, sCommandLine));
			
            try
            {
                Print("Start Component...");
                // Start can throw; the error is shown and false is returned so the caller can
                // react.
                hotKeyComponent1.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Error Starting Hot Key Component:\n{0}", ex.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stop HotKey Component - If running.
        /// </summary>
        private void StopHotKey()
        {
            // Returning early avoids calling Stop on a component that never started, for example
            // when Init returned false before Start.
            if (!hotKeyComponent1.bListening)
                return;

            try { hotKeyComponent1.Stop(); }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Load Params from registry.
        /// </summary>
        /// <returns>full path to GPRemover.exe</returns>
        private string GetRegParams()
        {
            try
            {
                // CreateSubKey opens the key or creates it. A missing Command value then becomes
                // an empty string through Convert.ToString, which File.Exists rejects. Any access
                // error is caught and gives null.
                RegistryKey rkey = Registry.LocalMachine.CreateSubKey(@"Software\CalnoRix\HotKeys\GPRemover");
                if (rkey == null)
                    return null;

                String sCommandLine = Convert.ToString(rkey.GetValue("Command", null));
                if (sCommandLine != null && File.Exists(sCommandLine))
                    return sCommandLine;
                
                return null; 
            }
            catch
            {
                return null;
            }
        }

      
        private string FindGPRemoverPath(String sExeName)
        {
            try
            {
				String sRegCommand = GetRegParams();
                if (sRegCommand != null)
                    return sRegCommand;

                String sExecutablePath = System.Windows.Forms.Application.ExecutablePath;
                // Cuts the path at its last backslash, so C:\Apps\HotKeys.exe gives C:\Apps.
                String sDir = sExecutablePath.Substring(0, sExecutablePath.LastIndexOf(@"\"));
                String sPath = sDir + @"\" + sExeName;

                if (!Directory.Exists(sDir) || !File.Exists(sPath))
                {
                    MessageBox.Show("File GPRemover.exe was not found.", "Hot Keys", 
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
                return sPath;
            }
            catch (Exception)
            {
                MessageBox.Show(@"File GPRemover.exe was not found.", "Hot Keys", 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        #endregion

        #region Event Handlers

        private void frmMain_Load(object sender, EventArgs e)
        {
            // Together with ShowInTaskbar false and the Minimized state, this leaves no visible
            // window.
            this.Hide();

            // Close raises FormClosing, which runs StopHotKey.
            if(!Init())
                Close();
            
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            StopHotKey();
        }

        #endregion

        private Boolean InitFromReg()
        {
            Boolean bSucceeded = false;
            try
            {
                // First HKCU

                Object reg = null;
                object[] aValues = null;
                object[] aValues2 = null;
                RegistryKey rkey = null;

                _dlgHandler = new dlgKeyCombinationHandler(KeyCombinationHandler);
                
                // HKCU is tried first, and HKLM only when HKCU yields no usable array, so a
                // per-user combination wins.
                rkey = Registry.CurrentUser.CreateSubKey(sSETTINGS_REG_KEY);
                reg = rkey.GetValue(sREG_VAL_COMBINATION, null);
                // The value must be an array with at least two entries. Each entry goes through
                // Convert.ToInt16 to a Keys code, so a multi-string value {"17","75"} gives
                // ControlKey and K. A binary value (byte[]) fails the object[] cast and lands in
                // the catch.
                if ( reg != null && reg.GetType().IsArray )
                {
                    aValues2 = (object[])reg;
                    if (aValues2 != null && aValues2.Length > 1)
                    {
                        Keys[] keys = new Keys[aValues2.Length];
                        for (int i = 0; i < aValues2.Length; i++)
                        {
                            keys[i] = (Keys)Convert.ToInt16(aValues2[i]);
                        }
                        hotKeyComponent1.AddCombination(new sxKeyCombination(keys, _dlgHandler));
                        bSucceeded = true;
                    }

                }

                
                if (!bSucceeded)
                {
                    rkey = Registry.LocalMachine.CreateSubKey(sSETTINGS_REG_KEY);
                    reg = rkey.GetValue(sREG_VAL_COMBINATION, null);
                    if (reg != null && reg.GetType().IsArray)
                    {
                        aValues = (object[])reg;
                        if (aValues != null && aValues.Length > 1)
                        {
                            Keys[] keys = new Keys[aValues.Length];
                            for (int i = 0; i < aValues.Length; i++)
                            {
                                keys[i] = (Keys)Convert.ToInt16(aValues[i]);
                            }
                            hotKeyComponent1.AddCombination(new sxKeyCombination(keys, _dlgHandler));
                            bSucceeded = true;
                        }

                    }

                }
                // Start runs only once a combination has been added from one of the two hives.
                if (bSucceeded)
                {
                    hotKeyComponent1.Start();
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // If Start threw after a combination was added, this still returns true.
                return bSucceeded;
            }


        }

        private Boolean AppExists()
        {
            try
            {

                String sExecutablePath = System.Windows.Forms.Application.ExecutablePath;
                String sDir = sExecutablePath.Substring(0, sExecutablePath.LastIndexOf(@"\"));
                String sPath = sDir + @"\" + sAPP_TO_RUN;

                // Any path or IO exception counts as the file not existing.
                return File.Exists(sPath);

            }
            catch
            {
                return false;
            }
        }


        private void KeyCombinationHandler()
        {
            // Launch errors are swallowed, so a failed Process.Start does not propagate out of the
            // hot key callback.
            try
            {
                String sExecutablePath = System.Windows.Forms.Application.ExecutablePath;
                // The +1 keeps the trailing backslash, so the file name is appended directly.
                String sDir = sExecutablePath.Substring(0, sExecutablePath.LastIndexOf(@"\") + 1);
                String sPath = sDir + sAPP_TO_RUN;
                // A second candidate without the extension. The first one that exists is the one
                // started.
                String sPath2 = sDir + "GPRemoverBasic";

                if (File.Exists(sPath) || File.Exists(sPath2))
                    System.Diagnostics.Process.Start(File.Exists(sPath) ? sPath : sPath2);


            }
            catch{}
        }

        private bool Init()
        {
            RegistryKey rkey = null;
            Boolean bAllusers = false;
            Boolean bEnable = false;

            try 
            {
                // OpenSubKey returns null for a missing key, which leaves bAllusers false. Any
                // nonzero ALLUSERS value counts as true.
                rkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\GPRemoverBasic");
                if (rkey != null)
                {
                    bAllusers = Convert.ToBoolean(rkey.GetValue("ALLUSERS", 0));
                    rkey.Close();
                }
            }
            catch{}

            try
            {
                rkey = Registry.CurrentUser.CreateSubKey(sSETTINGS_REG_KEY);
                // Enable defaults to -1 when absent. 0 disables outright and 1 enables. Any other
                // value enables only when ALLUSERS is set, so a missing Enable with ALLUSERS=1
                // still registers the hot key.
                int nEnable = Convert.ToInt16(rkey.GetValue("Enable", -1));
                rkey.Close();

                bEnable = (nEnable == 1);
                if (nEnable == 0)
                    return false;
                if (!bEnable && !bAllusers) 
                    return false;


                _dlgHandler = new dlgKeyCombinationHandler(KeyCombinationHandler);

                // Fixed combination of Left Control, K and P; the registry Combination value is
                // not consulted on this path.
                Keys[] keys = new Keys[3]{Keys.LControlKey, Keys.K, Keys.P};
                hotKeyComponent1.AddCombination(new sxKeyCombination(keys, _dlgHandler));
                // A Start failure is caught below and returns false, which makes frmMain_Load
                // close the form.
                hotKeyComponent1.Start();

                return true;

            }
            catch{return false;}
        }

        private void Print(String sText)
        {
            try
            {

                // Each call creates the folder if needed, opens the log in append mode, writes one
                // line and closes it; any IO error is ignored.
                if (!Directory.Exists(@"C:\temp"))
                    Directory.CreateDirectory(@"C:\temp");

                StreamWriter sw = new StreamWriter(@"C:\temp\HotkeyLog.txt", true);
                sw.WriteLine(sText);
                sw.Close();
            }
            catch{}
        }

    }
}
