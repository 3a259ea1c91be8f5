using System;
using System.IO;
using System.Xml;

namespace pos.ClientConfig
{
    /// <summary>
    /// 应用程序配置: the connection strings and the DSN, read from pos.ClientConfig.xml beside the
    /// application.
    /// </summary>
    public class XmlAppConfig
    {
        private const string FileName = "pos.ClientConfig.xml";
        private static readonly XmlDocument _settings = Load();

        public static string OleDbConString { get { return Read("OleDbConString"); } }
        public static string OleDbRetailConString { get { return Read("OleDbRetailConString"); } }
        public static string OleDbStockConString { get { return Read("OleDbStockConString"); } }
        public static string OleDbPriceConString { get { return Read("OleDbPriceConString"); } }
        public static string MyDSN { get { return Read("MyDSN"); } }

        /// <summary>
        /// The application's base directory without a trailing separator; the SQL appends
        /// "\file.mdb" to it.
        /// </summary>
        public static string MainExePath
        {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }

        internal static string Read(string name)
        {
            XmlNode node = _settings.DocumentElement.SelectSingleNode(name);
            return node == null ? string.Empty : node.InnerText.Trim();
        }

        private static XmlDocument Load()
        {
            XmlDocument settings = new XmlDocument();
            settings.Load(Path.Combine(AppContext.BaseDirectory, FileName));
            return settings;
        }
    }
}
