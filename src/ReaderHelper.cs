using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;

namespace VyrobniProcesy
{
    /// <summary>
    /// Opens the configured barcode readers once and hands their scans to the screen that is open.
    /// </summary>
    public class ReaderHelper
    {
        private static ReaderHelper _instance;

        private List<BCReader> _readers = new List<BCReader>();
        private SerialDataReceivedEventHandler _handler;

        private ReaderHelper()
        {
            foreach (BarCodeReader bcr in ConfigInfo.GetInstatnce().Readers)
            {
                try
                {
                    BCReader reader = new BCReader(bcr.PortName, bcr.BaudRate, bcr.Parity, bcr.DataBits, bcr.StopBits, bcr);
                    reader.Open();
                    _readers.Add(reader);
                }
                catch (Exception x)
                {
                    // A reader that can't be opened is left out; the others still work.
                    MessageBox.Show("CHYBA: Nepodařilo se otevřít čtečku " + bcr.PortName + " - " + x.Message);
                }
            }
        }

        public static ReaderHelper GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ReaderHelper();
            }
            return _instance;
        }

        /// <summary>
        /// Takes the handler attached last off every reader and attaches this one.
        /// </summary>
        public void ResetReaders(SerialDataReceivedEventHandler handler)
        {
            foreach (BCReader reader in _readers)
            {
                reader.DataReceived -= _handler;
                reader.DataReceived += handler;
            }
            _handler = handler;
        }
    }
}
