using System.Globalization;

namespace pos.ClientConfig
{
    /// <summary>
    /// 前台配置: the till's own settings, from the same settings file as XmlAppConfig.
    /// </summary>
    public class XmlPosConfig
    {
        /// <summary>
        /// 1 for a database whose payment lines have no describ column.
        /// </summary>
        public static int DBChoose { get { return int.Parse(XmlAppConfig.Read("DBChoose"), CultureInfo.InvariantCulture); } }
        public static bool IsTonyBalance { get { return bool.Parse(XmlAppConfig.Read("IsTonyBalance")); } }
        public static string MainExePath { get { return XmlAppConfig.MainExePath; } }
    }
}
