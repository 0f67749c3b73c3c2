/*
 * Loads the program's settings from Config.xml in the program's base directory by XML
 * deserialization the first time GetInstatnce is called, then keeps that one object for every
 * later call. The settings hold the database server, database, login and a list of serial barcode
 * readers with their port parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Xml.Serialization;

namespace VyrobniProcesy
{
    /// <summary>
    /// The settings, read once from Config.xml beside the program.
    /// </summary>
    public class ConfigInfo
    {
        /// <summary>
        /// Null until the first GetInstatnce. After that every call returns this same object, so a
        /// property changed on it, as the tests change Server, is seen by every later caller.
        /// </summary>
        private static ConfigInfo _instance;

        public string Server { get; set; }

        public string ConfigDatabase { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Starts empty, so a file with no readers gives an empty list, not null.
        /// </summary>
        public List<BarCodeReader> Readers { get; set; } = new List<BarCodeReader>();

        public static ConfigInfo GetInstatnce()
        {
            if (_instance == null)
            {
                // A missing or malformed file throws here and _instance stays null, so the next
                // call tries again.
                using (FileStream file = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.xml")))
                {
                    _instance = (ConfigInfo)new XmlSerializer(typeof(ConfigInfo)).Deserialize(file);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// One serial barcode reader of the settings.
    /// </summary>
    public class BarCodeReader
    {
        public string PortName { get; set; }

        public int BaudRate { get; set; }

        public Parity Parity { get; set; }

        public int DataBits { get; set; }

        public StopBits StopBits { get; set; }
    }
}
