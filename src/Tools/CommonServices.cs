/*
 * Builds printer label text for an engine record and sends it to the label printer over TCP. Each
 * public label method reads a template file from the PrintTemplate folder under the current
 * directory. It derives fields from the engine number, sort number, unloading timestamp and sensor
 * values, fills "{{Name}}" placeholders through GetTemplate, and returns the text plus a CRLF, or
 * null when the template file is absent. Barcodes end with a modulo-43 check character from
 * ValidateRules, built on the encode and decode tables. Module barcodes take week and year from
 * GetWeekNumber, which sets the shared static year before GetEngineModule reads it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using RALDATIA_SmartM.Commons;
using RALDATIA_SmartM.Core.Loggers;
using RALDATIA_SmartM.DbModels.Models;
using Zebra.Sdk.Comm;

namespace OffLineStation.Tools
{
    /// <summary>
    /// All members are static; the only shared state is the barcode year below.
    /// </summary>
    public class CommonServices
    {
        private const string NewLine = "\r\n";
        /// <summary>
        /// Set once at load and overwritten by every GetWeekNumber call with the year of the date
        /// it was given, so the year in a module barcode depends on that call having run first.
        /// </summary>
        static int  barCodeYear = DateTime.Now.Year;//生产年份
        /// <summary>
        /// Fills the 1.0L_1 template for a timing cover label. EngineNumber needs at least three
        /// characters and UnLoadingTimestamp needs a value, or Substring or Value throws.
        /// </summary>
        public static string GetTimingCoverLable(tblRecObjects tblRecObject)
        {
            string templatePath = Directory.GetCurrentDirectory() + "\\PrintTemplate\\1.0L_1.txt";
            if (!File.Exists(templatePath))
                return null;
            string data = File.ReadAllText(templatePath);

            var engineType = tblRecObject.EngineNumber.Substring(0, 3);
            // Only the leading three-character prefix is removed; a repeat later in the number
            // stays.
            var serial = tblRecObject.EngineNumber.Substring(3);
            // StrInsertSpace groups the serial in threes, so engine number "ABC1234567" prints as
            // "ABC 123 456 7".
            string engineSerialNumber = engineType + " " + StrInsertSpace(serial);
            string date = tblRecObject.UnLoadingTimestamp.Value.ToString("dd.MM.yy");
            string time = tblRecObject.UnLoadingTimestamp.Value.ToString("HH:mm ss");
            string sortNo = TrimLeftZero(tblRecObject.SortNr);
            // Example: serial "1234567" and SortNr "012" (trimmed to "12") give "012345671205".
            // Its check character is appended for printing, and the plant code is "05-" plus that
            // character.
            string barcode = "0" + serial + sortNo + "05";

            string rule = ValidateRules(barcode);
            string plantCode = "05" + "-" + rule;
            string printCode = barcode + rule;

            string template = GetTemplate(data, new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("EngineSerialNumber", engineSerialNumber),
                new KeyValuePair<string, string>("Date", date),
                new KeyValuePair<string, string>("Time", time),
                new KeyValuePair<string, string>("Barcode", printCode),
                new KeyValuePair<string, string>("SortNo", sortNo),
                new KeyValuePair<string, string>("PlantCode", plantCode)
            });
            return template + NewLine;
        }
        /// <summary>
        /// Fills the 1.5L_3&amp;1.0L_2 template; Barcode is the only placeholder set, with the
        /// module barcode from GetEngineModule.
        /// </summary>
        public static string GetEngineModuleLabel(tblRecObjects tblRecObject)
        {
            string templatePath = Directory.GetCurrentDirectory() + "\\PrintTemplate\\1.5L_3&1.0L_2.txt";
            if (!File.Exists(templatePath))
                return null;
            string data = File.ReadAllText(templatePath);
            string engineModule = GetEngineModule(tblRecObject);

            string template = GetTemplate(data, new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("Barcode", engineModule),
            });
            return template + NewLine;
        }
        /// <summary>
        /// Same derivation as GetTimingCoverLable on the 1.5L_2 template, plus the crankshaft
        /// sensor value placed as stored, with its asterisks kept.
        /// </summary>
        public static string GetTimingCoverLableType2(tblRecObjects tblRecObject, tblRecUnitData recUnitData)
        {
            string templatePath = Directory.GetCurrentDirectory() + "\\PrintTemplate\\1.5L_2.txt";
            if (!File.Exists(templatePath))
                return null;
            string data = File.ReadAllText(templatePath);

            var engineType = tblRecObject.EngineNumber.Substring(0, 3);
            var crankValue = recUnitData.CrankShaftSensor;
            var serial = tblRecObject.EngineNumber.Substring(3);
            string engineSerialNumber = engineType + " " + StrInsertSpace(serial);
            string date = tblRecObject.UnLoadingTimestamp.Value.ToString("dd.MM.yy");
            string time = tblRecObject.UnLoadingTimestamp.Value.ToString("HH:mm ss");
            string sortNo = TrimLeftZero(tblRecObject.SortNr);
            string barcode = "0" + serial + sortNo + "05";

            string rule = ValidateRules(barcode);

            string plantCode = "05" + "-" + rule;
            string printCode = barcode + rule;

            string template = GetTemplate(data, new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("EngineSerialNumber", engineSerialNumber),
                new KeyValuePair<string, string>("CrankshaftOffsetValue", crankValue),
                new KeyValuePair<string, string>("Date", date),
                new KeyValuePair<string, string>("Time", time),
                new KeyValuePair<string, string>("Barcode", printCode),
                new KeyValuePair<string, string>("SortNo", sortNo),
                new KeyValuePair<string, string>("PlantCode", plantCode)
            });
            return template + NewLine;

        }
        /// <summary>
        /// Fills the 1.5L_1 template with the module barcode and the seven sensor values, each with
        /// every '*' removed; a null sensor value throws on Replace.
        /// </summary>
        public static string GetOffsetDataLable(tblRecObjects tblRecObject, tblRecUnitData recUnitData)
        {
            string templatePath = Directory.GetCurrentDirectory() + "\\PrintTemplate\\1.5L_1.txt";
            if (!File.Exists(templatePath))
                return null;
            string data = File.ReadAllText(templatePath);
            string engineModule = GetEngineModule(tblRecObject);
            // The QR payload is the module barcode and the seven cleaned values joined by '&' and
            // ended with '=', so module M with values 1 to 7 gives "M&1&2&3&4&5&6&7=".
            string qr = engineModule + "&" + recUnitData.CrankShaftSensor.Replace("*", "") 
                        + "&" + recUnitData.CamCylinder1.Replace("*", "")
                        + "&" + recUnitData.CamCylinder2.Replace("*", "")
                        + "&" + recUnitData.CamCylinder3.Replace("*", "")
                        + "&" + recUnitData.CamCylinder4.Replace("*", "")
                        + "&" + recUnitData.IntakeSensorWheel.Replace("*", "")
                        + "&" + recUnitData.ExhaustSensorWheel.Replace("*", "") +"=";

            string template = GetTemplate(data, new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("Module", engineModule),
                new KeyValuePair<string, string>("QRcode", qr),
                new KeyValuePair<string, string>("CrankOffsetValue", recUnitData.CrankShaftSensor.Replace("*","")),
                new KeyValuePair<string, string>("Number1", recUnitData.CamCylinder1.Replace("*", "")),
                new KeyValuePair<string, string>("Number2", recUnitData.CamCylinder2.Replace("*", "")),
                new KeyValuePair<string, string>("Number3", recUnitData.CamCylinder3.Replace("*", "")),
                new KeyValuePair<string, string>("Number4", recUnitData.CamCylinder4.Replace("*", "")),
                new KeyValuePair<string, string>("Number5", recUnitData.IntakeSensorWheel.Replace("*", "")),
                new KeyValuePair<string, string>("Number6", recUnitData.ExhaustSensorWheel.Replace("*", "")),
            });
            return template + NewLine;


        }
        /// <summary>
        /// Builds the module barcode: "005", engine type, a space, the serial, "II", year,
        /// two-digit week and day number. A check character is computed over all of it, including
        /// the prefix and the space.
        /// </summary>
        private static string GetEngineModule(tblRecObjects tblRecObject)
        {
            var engineType = tblRecObject.EngineNumber.Substring(0, 3);
            var pre = "005" + engineType + " ";
            var serial = tblRecObject.EngineNumber.Substring(3);
            // Week 5 pads to "05". A week of 0 never arrives here, because GetWeekNumber replaces
            // it with the last week of the year before.
            var weekNo = GetWeekNumber(tblRecObject.UnLoadingTimestamp.Value).ToString().PadLeft(2, '0');
            // The year is that of the unloading date, or the year before when its week 0 is
            // counted as the last week of the previous year.
            var year = (barCodeYear % 100).ToString();
            int dayNo = (int)tblRecObject.UnLoadingTimestamp.Value.DayOfWeek;
            // DayOfWeek counts Sunday as 0, so it is remapped to give Monday 1 through Sunday 7.
            var day = (dayNo == 0 ? 7 : dayNo).ToString();
            // Example: serial "1234567", year 2024, week 5 and a Sunday give "1234567II24057".
            var barCode = serial + "II" + year + weekNo + day;

            string rule = ValidateRules(pre + barCode);
            return pre + barCode + rule;
        }
        /// <summary>
        /// Removes just one leading '0': "0012" becomes "012" and "12" stays as it is. Null and
        /// empty strings are returned as given.
        /// </summary>
        private static string TrimLeftZero(string str)
        {
            if (str != null && str != "")
            {
                if (str.IndexOf('0') == 0)
                {
                    return str.Substring(1, str.Length - 1);
                }
            }
            return str;
        }
        /// <summary>
        /// Replaces each "{{Key}}" with its value; placeholders with no matching key stay in the
        /// text, and a null value removes its placeholder. A null or empty template gives null,
        /// which the callers turn into a bare CRLF.
        /// </summary>
        private static string GetTemplate(string info, List<KeyValuePair<string, string>> param)
        {

            if (info == null || info == string.Empty)
                return null;
            if (param == null || param.Count == 0)
                return info;
            foreach (var item in param)
            {
                info = info.Replace("{{" + item.Key + "}}", item.Value);
            }
            return info;

        }
        /// <summary>
        /// Splits the text into groups of three from the left, joined by single spaces. "1234567"
        /// has length 7, so quotient is 3 and the result is "123 456 7". Up to three characters
        /// come back unchanged, and null or empty gives null.
        /// </summary>
        private static string StrInsertSpace(string info)
        {

            if (info == null || info == string.Empty)
                return null;
            if (info.Length <= 3)
                return info;
            StringBuilder sb = new StringBuilder();
            int length = info.Length;
            int quotient = (length / 3) + (length % 3 == 0 ? 0 : 1);
            for (int i = 0; i < quotient; i++)
            {

                int len = (length - i * 3) >= 3 ? 3 : (length - i * 3);
                sb.Append(info.Substring(i * 3, len));
                if (i < quotient - 1)
                {
                    sb.Append(" ");
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Adds up each character's value (digits 0-9, letters 10-35, the seven symbols 36-42) and
        /// returns the character for the sum modulo 43, so the decoding lookup is always in range.
        /// Example: "Z9" sums to 35 + 9 = 44, and 44 % 43 = 1 gives '1'.
        /// </summary>
        public static string ValidateRules(string str)
        {
            int sum = 0;
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];
                int num = 0;
                // A character outside the table, such as '&' or a lowercase letter, makes
                // MatchingStringEncoding throw, so no check character is produced.
                if (!char.IsNumber(ch))
                {
                    num = MatchingStringEncoding(ch);
                }
                else
                {
                    num = int.Parse(ch.ToString());
                }
                sum += num;
            }
            int index = sum % 43;
            return MatchingStringDecoding(index).ToString();
        }
        #region 特殊 方法 
        //特殊校验以及编码规则
        //0-9,A-Z,-，. $,/,+,%
        public static int MatchingStringEncoding(char _value)
        {
            int result;//存储指定处理转换后的值
            //0-9
            if (_value >= '0' && _value <= '9')
                result = _value - '0';          //'0' gives 0, '1' gives 1, and so on.
                                                //A-Z
            else if (_value >= 'A' && _value <= 'Z')
                result = _value - 'A' + 10;    //'A' gives 10, up to 'Z' at 35.
            else
            {
                // The symbols run in a fixed order from 36 to 42; MatchingStringDecoding keeps the
                // same order, so each value maps back to its character.
                switch (_value)
                {
                    case '-':
                        result = 36;
                        break;
                    case '.':
                        result = 37;
                        break;
                    case ' ':
                        result = 38;
                        break;
                    case '$':
                        result = 39;
                        break;
                    case '/':
                        result = 40;
                        break;
                    case '+':
                        result = 41;
                        break;
                    case '%':
                        result = 42;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("MatchingStringEncoding: Value " + _value.ToString() + " is not in the legal range!");
                }
            }
            return result;
        }
        /// <summary>
        /// 指定数字转换 baruCode
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static char MatchingStringDecoding(int value)
        {
            // Inverse of MatchingStringEncoding: 0-9 map to digits, 10-35 to 'A'-'Z' and 36-42 to
            // the symbols; any other value, negatives included, throws.
            char result;
            if (value >= 0 && value <= 9)
                result = (char)('0' + value); //Cast the int 0-9 into a char where 0 equal character '0', 1 = '1', 2 = '2', ect.
            else if (value >= 10 && value <= 35)
                result = (char)('A' - 10 + value);//Cast the int 10-35 into a char, where 10 = character 'A', 11 = 'B' ect.
            else
            {
                switch (value)
                {
                    case 36:
                        result = '-';
                        break;
                    case 37:
                        result = '.';
                        break;
                    case 38:
                        result = ' ';
                        break;
                    case 39:
                        result = '$';
                        break;
                    case 40:
                        result = '/';
                        break;
                    case 41:
                        result = '+';
                        break;
                    case 42:
                        result = '%';
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("MatchingStringDecoding: Value " + value.ToString() + " is not in the legal range!");
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the week of the date and stores its year in barCodeYear. A date in the short
        /// week 0 at the start of a year counts as the last week of the year before, and
        /// barCodeYear is set back by one.
        /// </summary>
        private static int GetWeekNumber(DateTime date)
        {
            barCodeYear = date.Year;
            int weekNo = GetWeekOfYear(date);
            if (weekNo == 0)
            {
                weekNo = GetLastWeekOfYear(date.Year - 1);
                barCodeYear = date.Year - 1;
            }
            return weekNo;
        }
        private static int GetWeekOfYear(DateTime date)
        {
            // The zh-CN week rule is read from its own CultureInfo; the calling thread's culture
            // is left as it is.
            CultureInfo culture = new CultureInfo("zh-CN");
            DateTime firstDay = new DateTime(date.Year, 1, 1);
            System.Globalization.Calendar calendar = culture.Calendar;
            System.Globalization.CalendarWeekRule weekRule = culture.DateTimeFormat.CalendarWeekRule;
            DayOfWeek firstDayOfWeek = culture.DateTimeFormat.FirstDayOfWeek;
            // Compares the week of 1 January with that of 5 January. If they differ, the week
            // holding 1 January has at most four days of the year, so every result drops by one
            // and those days fall in week 0.
            int firstWeek = calendar.GetWeekOfYear(firstDay, weekRule, firstDayOfWeek);
            DateTime fifthDay = firstDay.AddDays(4);
            int fifthDayWeek = calendar.GetWeekOfYear(fifthDay, weekRule, firstDayOfWeek);
            bool isFirstWeekOfYear = firstWeek == fifthDayWeek;
            int result = calendar.GetWeekOfYear(date, weekRule, firstDayOfWeek);
            result = isFirstWeekOfYear ? result : result - 1;
            return result;
        }
        /// <summary>
        /// Week number of 31 December under the same culture rules, without the one-week shift that
        /// GetWeekOfYear applies.
        /// </summary>
        private static int GetLastWeekOfYear(int year)
        {
            DateTime lastDay = new DateTime(year, 12, 31);
            CultureInfo culture = new CultureInfo("zh-CN");
            System.Globalization.Calendar calendar = culture.Calendar;
            System.Globalization.CalendarWeekRule weekRule = culture.DateTimeFormat.CalendarWeekRule;
            DayOfWeek firstDayOfWeek = culture.DateTimeFormat.FirstDayOfWeek;
            int lastWeek = calendar.GetWeekOfYear(lastDay, weekRule, firstDayOfWeek);
            return lastWeek;
        }
        /// <summary>
        /// Opens a Zebra SDK TCP connection to Common.PrintIP on port 9100 and writes all label
        /// strings, joined in argument order, as one UTF-8 payload. string.Concat treats null
        /// entries as empty, so a label whose template was missing is left out without notice.
        /// </summary>
        public static bool CallPrintServer(params string[] info)
        {
            Connection connection = new TcpConnection(Common.PrintIP, 9100);

            try
            {
                connection.Open();
                var str = string.Concat(info);
                LogHelper.WriteInfoLog(typeof(CommonServices), "Start print,info:\r\n" + str);
                connection.Write(Encoding.UTF8.GetBytes(str));
                LogHelper.WriteInfoLog(typeof(CommonServices), "print success");
                return true;
            }
            catch (ConnectionException ex)
            {
                LogHelper.WriteErrorLog(typeof(CommonServices), "Connect print error \r\n"+ex.Message);
                return false;
            }
            finally
            {
                connection.Close();
            }
        }
        #endregion


    }
}
