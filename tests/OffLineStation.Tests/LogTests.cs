/*
 * Writes one info and one error entry through LogHelper, then reads today's file in the Logs
 * folder under the base directory and checks both entries in order. A fresh GUID marker keeps
 * lines from other runs that day out of the count. FileShare.ReadWrite lets the read open a file
 * the logger may still hold. The expected texts pad INFO with two spaces to match the five letters
 * of ERROR.
 */
using System;
using System.IO;
using System.Linq;
using OffLineStation.Tools;
using RALDATIA_SmartM.Core.Loggers;
using Xunit;

namespace OffLineStation.Tests
{
    /// <summary>
    /// Log files written through LogHelper with the log4net section of the config.
    /// </summary>
    public class LogTests
    {
        [Fact]
        public void LogHelperWritesInfoAndErrorEntriesToTheDaysFile()
        {
            string marker = Guid.NewGuid().ToString("N");
            LogHelper.WriteInfoLog(typeof(CommonServices), "info " + marker);
            LogHelper.WriteErrorLog(typeof(CommonServices), "error " + marker);

            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            string[] lines;
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                lines = reader.ReadToEnd().Split('\n').Where(l => l.Contains(marker)).ToArray();
            }
            Assert.Equal(2, lines.Length);
            Assert.Contains("INFO  OffLineStation.Tools.CommonServices - info " + marker, lines[0]);
            Assert.Contains("ERROR OffLineStation.Tools.CommonServices - error " + marker, lines[1]);
        }
    }
}
