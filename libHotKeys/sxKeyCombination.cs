using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace libHotKeys
{
    /// <summary>
    /// Called when all keys of a combination are pressed together.
    /// </summary>
    public delegate void dlgKeyCombinationHandler();

    /// <summary>
    /// Keys pressed together, and what a press of them does: call a handler or start a command line.
    /// </summary>
    public class sxKeyCombination
    {
        private Keys[] _aKeys;
        private String _sCommandLine = null;
        private dlgKeyCombinationHandler _dlgHandler = null;
        private Boolean _bDown = false;

        #region Constructors

        /// <summary>
        /// A press of the keys starts sCommandLine.
        /// </summary>
        public sxKeyCombination(Keys[] keys, String sCommandLine)
        {
            _aKeys = keys;
            _sCommandLine = sCommandLine;
        }

        /// <summary>
        /// A press of the keys calls handler.
        /// </summary>
        public sxKeyCombination(Keys[] keys, dlgKeyCombinationHandler handler)
        {
            _aKeys = keys;
            _dlgHandler = handler;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Reads the keys and fires once when they are all down together; not again until they
        /// have been let go.
        /// </summary>
        internal void Poll()
        {
            Boolean bDown = true;
            foreach (Keys key in _aKeys)
                bDown &= HotKeyComponent.GetAsyncKeyState((int)key) < 0;

            if (bDown && !_bDown)
            {
                if (_dlgHandler != null)
                    _dlgHandler();
                else
                    Process.Start(_sCommandLine);
            }
            _bDown = bDown;
        }

        #endregion
    }
}
