using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace libHotKeys
{
    /// <summary>
    /// Listens for key combinations anywhere, with or without the focus, by polling the keyboard
    /// on the UI thread.
    /// </summary>
    public class HotKeyComponent : Component
    {
        private List<sxKeyCombination> _aCombinations = new List<sxKeyCombination>();
        private Timer _tmrPoll = new Timer();

        /// <summary>
        /// High bit set while the key is down.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern short GetAsyncKeyState(int vKey);

        #region Constructors

        public HotKeyComponent(IContainer container)
        {
            container.Add(this);
            _tmrPoll.Interval = 50;
            _tmrPoll.Tick += new EventHandler(tmrPoll_Tick);
        }

        #endregion

        #region Public Members

        /// <summary>
        /// True between Start and Stop.
        /// </summary>
        public Boolean bListening { get; private set; }

        public void AddCombination(sxKeyCombination kc)
        {
            _aCombinations.Add(kc);
        }

        public void Start()
        {
            _tmrPoll.Start();
            bListening = true;
        }

        public void Stop()
        {
            _tmrPoll.Stop();
            bListening = false;
        }

        #endregion

        #region Event Handlers

        private void tmrPoll_Tick(object sender, EventArgs e)
        {
            foreach (sxKeyCombination kc in _aCombinations)
                kc.Poll();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Stop();
                _tmrPoll.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
