using System;
using log4net;
using log4net.Config;

namespace RALDATIA_SmartM.Core.Loggers
{
    /// <summary>
    /// Writes info and error entries through log4net, configured from the exe's config.
    /// </summary>
    public static class LogHelper
    {
        static LogHelper()
        {
            XmlConfigurator.Configure();
        }

        public static void WriteInfoLog(Type type, string message)
        {
            LogManager.GetLogger(type).Info(message);
        }

        public static void WriteErrorLog(Type type, string message)
        {
            LogManager.GetLogger(type).Error(message);
        }
    }
}
