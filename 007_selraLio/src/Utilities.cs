using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using _elmeVik;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Objects;

namespace _selraLio
{
    /// <summary>
    /// The helpers of one session: alerts, value conversion between scripts (COM) and .NET, number
    /// proofs and images. A detached instance is returned without replacing the shared Utility,
    /// like VelraVexSession.CreateInstance.
    /// </summary>
    public partial class Utilities
    {
        public static Utilities CreateInstance(ISqlBase sqlBase, VelraVexSession instance, bool detached = false)
        {
            if (detached)
            {
                return new Utilities(sqlBase, instance);
            }
            utility = new Utilities(sqlBase, instance);
            return utility;
        }

        private static Utilities utility;
        public static Utilities Utility => utility;

        private readonly ISqlBase sqlBase;
        private readonly VelraVexSession instance;

        private Utilities(ISqlBase sqlBase, VelraVexSession instance)
        {
            this.sqlBase = sqlBase;
            this.instance = instance;
        }

        #region alerts
        /// <summary>
        /// Shows message on the status line of the main portal when there is one, plays audio (a
        /// sound resource such as "error" or "notify") when given, and logs it at the level of
        /// alertKind ("error", "warning", other kinds as information). With error the message is
        /// also kept in the session's error log.
        /// </summary>
        public void AlertShow(string message, string title = "", string subTitle = "", string alertKind = "", string audio = null, bool error = false, string command = "", object sender = null)
        {
            var text = string.Join(" - ", new[] { title, subTitle, message }.Where(s => !string.IsNullOrEmpty(s)));

            switch (alertKind?.ToLower())
            {
                case "error":
                    Logger.Error("[Alert] {0}", text);
                    break;
                case "warning":
                    Logger.Warn("[Alert] {0}", text);
                    break;
                default:
                    Logger.Info("[Alert] {0}", text);
                    break;
            }

            if (error && instance != null)
            {
                instance.ErrorLog.Add(new ErrorItem { Section = title, Message = message, Severity = alertKind, tag = sender });
            }

            if (!string.IsNullOrEmpty(audio))
            {
                try
                {
                    _2WorkResources.Resources.PlaySound(audio);
                }
                catch (Exception ex)
                {
                    Logger.Warn("[Alert] geluid " + audio + ": " + ex.Message);
                }
            }

            if (instance != null && instance.Parents.TryGetValue(0, out IPortal portal) && portal != null)
            {
                portal.StatusMessage = text;
            }
        }
        #endregion

        #region conversion between script (COM) values and .NET values
        /// <summary>
        /// Values that scripts can use as they are (null, text, numbers, dates, booleans and the Com
        /// types) pass unchanged; enums become their number, dictionaries and data rows become a
        /// ComDictionary, and any other object is wrapped in a ComObject. With a type given, the value
        /// is first converted to that type.
        /// </summary>
        public object ConvertToComValue(object value, Type type)
        {
            if (type != null)
            {
                value = ConvertToNetValue(value, type);
            }

            switch (value)
            {
                case null:
                case DBNull _:
                    return null;
                case string _:
                case bool _:
                case DateTime _:
                case decimal _:
                case byte[] _:
                case ComObject _:
                case ComDictionary _:
                case ComKeyValueList _:
                case ComString _:
                case ComInMemoryFile _:
                case ComStream _:
                case ComPdf _:
                    return value;
                case Enum e:
                    return Convert.ToInt32(e);
                case DataRow row:
                    return new ComDictionary(row);
                case IDictionary<string, object> dso:
                    return new ComDictionary(dso);
                case IDictionary<string, string> dss:
                    return new ComDictionary(dss);
                case IDictionary<object, object> doo:
                    return new ComDictionary(doo);
            }

            if (value.GetType().IsPrimitive)
            {
                return value;
            }

            return new ComObject(this, value);
        }

        /// <summary>
        /// Converts a value from a script (or from text) to type: a ComObject gives its instance, a
        /// ComString its text; null becomes the type's default; enums are read from their name or
        /// number, booleans also from Dutch words ("waar", "ja").
        /// </summary>
        public object ConvertToNetValue(object value, Type type)
        {
            if (value is ComObject comObject)
            {
                value = comObject.Instance;
            }
            if (value is ComString comString && type != typeof(ComString))
            {
                value = comString.Value;
            }

            if (type == null || type == typeof(object))
            {
                return value is DBNull ? null : value;
            }

            if (value == null || value is DBNull)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (value is string s && string.IsNullOrWhiteSpace(s))
                {
                    return null;
                }
                return ConvertToNetValue(value, underlying);
            }

            if (type.IsEnum)
            {
                return value is string enumName
                    ? Enum.Parse(type, enumName, true)
                    : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }

            if (type == typeof(bool) && value is string boolText)
            {
                return Tools.StringToBoolean(boolText) || boolText.Trim().ToLower() == "ja";
            }

            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }

            if (type == typeof(Dictionary<string, object>) && value is IDictionary dictionary)
            {
                var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (DictionaryEntry entry in dictionary)
                {
                    result[entry.Key.ToString()] = entry.Value;
                }
                return result;
            }

            if (value is string text && string.IsNullOrWhiteSpace(text) && type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }

            return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The script's arguments in the order of the method's parameters; a missing argument takes
        /// the parameter's default value.
        /// </summary>
        public object[] ConvertParameters(ParameterInfo[] parameters, object[] values)
        {
            var result = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                result[i] = i < values.Length
                    ? ConvertToNetValue(values[i], parameters[i].ParameterType)
                    : MissingParameter(parameters[i]);
            }
            return result;
        }

        /// <summary>
        /// The script's arguments matched by parameter name (the ComDictionary ignores case); a
        /// missing argument takes the parameter's default value.
        /// </summary>
        public object[] ConvertParameters(ParameterInfo[] parameters, ComDictionary values)
        {
            var result = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                result[i] = values.TryGetValue(parameters[i].Name, out object value)
                    ? ConvertToNetValue(value, parameters[i].ParameterType)
                    : MissingParameter(parameters[i]);
            }
            return result;
        }

        private object MissingParameter(ParameterInfo parameter)
        {
            if (parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }
            return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
        }
        #endregion

        #region number proofs
        /// <summary>
        /// Tests value against the validation (a ValidationTypes number; IBAN when not given). Returns
        /// an empty string when it passes, otherwise the message for the user. Validations that are
        /// not a test of the value itself pass.
        /// </summary>
        public string NumberProof(string value, int validation = (int)ValidationTypes.IBAN)
        {
            value = value?.Trim() ?? "";

            switch ((ValidationTypes)validation)
            {
                case ValidationTypes.IBAN:
                    return IbanProof(value) ? "" : "Geen geldig IBAN";
                case ValidationTypes.NotEmpty:
                    return value.Length > 0 ? "" : "Mag niet leeg zijn";
                case ValidationTypes.Number:
                    return value.Length == 0 || decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out _) ? "" : "Geen geldig getal";
                case ValidationTypes.PositiveNumber:
                    return value.Length == 0 || (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal positive) && positive > 0) ? "" : "Moet een positief getal zijn";
                case ValidationTypes.Grade:
                    return value.Length == 0 || (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal grade) && grade >= 1 && grade <= 10) ? "" : "Moet een cijfer van 1 tot en met 10 zijn";
                case ValidationTypes.Date:
                    return value.Length == 0 || DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out _) ? "" : "Geen geldige datum";
                case ValidationTypes.CurrentDate:
                case ValidationTypes.CurrentDate1:
                    return value.Length == 0 || (DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime date) && date.Date >= DateTime.Today) ? "" : "Datum moet vandaag of later zijn";
                case ValidationTypes.BSNCheck:
                    return value.Length == 0 || BsnProof(value) ? "" : "Geen geldig BSN";
                case ValidationTypes.Check11Proof:
                case ValidationTypes.elevenProof:
                    return value.Length == 0 || ElevenProof(value) ? "" : "Voldoet niet aan de 11-proef";
                default:
                    return "";
            }
        }

        /// <summary>
        /// ISO 13616: the first four characters moved to the end, letters as 10..35, the number
        /// modulo 97 must be 1.
        /// </summary>
        private static bool IbanProof(string value)
        {
            var iban = new string(value.Where(c => !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant();
            if (iban.Length < 15 || iban.Length > 34 || !char.IsLetter(iban[0]) || !char.IsLetter(iban[1]) || !char.IsDigit(iban[2]) || !char.IsDigit(iban[3]))
            {
                return false;
            }
            int rest = 0;
            foreach (char c in iban.Substring(4) + iban.Substring(0, 4))
            {
                if (c >= '0' && c <= '9')
                {
                    rest = (rest * 10 + (c - '0')) % 97;
                }
                else if (c >= 'A' && c <= 'Z')
                {
                    rest = (rest * 100 + (c - 'A' + 10)) % 97;
                }
                else
                {
                    return false;
                }
            }
            return rest == 1;
        }

        /// <summary>
        /// Each digit times its position counted from the right; the sum must be divisible by 11.
        /// </summary>
        private static bool ElevenProof(string value)
        {
            var digits = value.Where(c => c != '.' && c != ' ').ToArray();
            if (digits.Length == 0 || digits.Any(c => !char.IsDigit(c)))
            {
                return false;
            }
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                sum += (digits[i] - '0') * (digits.Length - i);
            }
            return sum % 11 == 0;
        }

        /// <summary>
        /// BSN: nine digits (eight with a leading zero), weights 9..2 and -1 for the last; the sum
        /// must be divisible by 11.
        /// </summary>
        private static bool BsnProof(string value)
        {
            var bsn = value.Replace(".", "").Replace(" ", "");
            if (bsn.Length == 8)
            {
                bsn = "0" + bsn;
            }
            if (bsn.Length != 9 || bsn.Any(c => !char.IsDigit(c)))
            {
                return false;
            }
            int sum = 0;
            for (int i = 0; i < 8; i++)
            {
                sum += (bsn[i] - '0') * (9 - i);
            }
            sum -= bsn[8] - '0';
            return sum % 11 == 0 && sum != 0;
        }
        #endregion

        #region images and text
        /// <summary>
        /// The image resource of that name, or null when there is none; small gives it at 16x16.
        /// </summary>
        public Image GetImage(string imageName, bool small = false)
        {
            Image image;
            try
            {
                image = _2WorkResources.Resources.GetImage(imageName);
            }
            catch (KeyNotFoundException)
            {
                Logger.Warn("[Utilities.GetImage] afbeelding " + imageName + " bestaat niet");
                return null;
            }
            return small && image != null ? new Bitmap(image, 16, 16) : image;
        }

        /// <summary>
        /// Fills the text's "[&amp;...]" tokens as ReplaceVerbs does, with date as the work moment.
        /// </summary>
        public string Fill2WorkDataWithDate(string text, DateTime date)
        {
            var testMode = instance?.TestMode ?? 0;
            var filled = text.ReplaceVariables(new Dictionary<string, object> {
                { "workmoment", date.Werkmoment(testMode) },
                { "workmoment.quote", date.Werkmoment(testMode).Quote(null, 1) }
            }, false, false);
            return instance == null ? filled : instance.ReplaceVerbs(filled, 0);
        }
        #endregion
    }
}
