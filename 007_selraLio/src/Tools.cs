/*
 * Static helpers used across the program: screen and form lookups, conversions between streams and
 * strings, and between DataTable rows, structs, classes and dictionaries. It also holds reflection
 * access to non-public members, string formatting, a synthetic left mouse click through user32
 * SendInput, file-name cleanup and random strings. The helpers mostly stand alone. The
 * private-member accessors share lookups that walk up the base types, Join backs Kommalijst, and
 * the private DoClickMouse overload sends the press and release events. Shared state is limited to
 * the read-only true-word list and one Random instance.
 */
using _elmeVik;
using _selraLio.Enums;
using _selraLio.Objects;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Reflection;
using _selraLio.Interfaces;
using System.Drawing;
using System.Runtime.Remoting.Messaging;

namespace _selraLio
{
	public static class Tools
	{

		/// <summary>
		/// Converts the form's screen position into coordinates relative to the screen whose bounds
		/// contain the form's top-left corner. For a screen starting at X 1920 and a form at X 2000
		/// this gives X 80. Returns null when no screen contains that corner.
		/// </summary>
		public static Point? GetLocationWithinScreen(Form form)
		{
			foreach (Screen scherm in Screen.AllScreens)
			{
				if (scherm.Bounds.Contains(form.Location))
				{
					return new Point(form.Location.X - scherm.Bounds.Left, form.Location.Y - scherm.Bounds.Top);
				}
			}

			return null;
		}

		public static Dictionary<string, Form> OpenFormsDictionary()
		{
			Dictionary<string, Form> openforms = new Dictionary<string, Form>();
			foreach (Form f in Application.OpenForms)
			{
				try
				{
					// Forms are keyed by Name, so a second form with the same name makes Add
					// throw. That error is logged and the first form with the name is kept.
					openforms.Add(f.Name, f);
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "Error during collection OpenForms");
				}
			}
			return openforms;
		}

		public static Dictionary<string, Rectangle> ScreensDictionary()
		{
			// Get basic name and boundary info from physical display devices
			var _screenDictionary = new Dictionary<string, Rectangle>();
			foreach (Screen scr in Screen.AllScreens)
			{
				// Keeps the text after the last backslash, so a device name like \\.\DISPLAY1
				// becomes DISPLAY1.
				Match deviceNameMatch = Regex.Match(scr.DeviceName, @"[^\\]+$");
				_screenDictionary.Add(deviceNameMatch.Value, scr.Bounds);
			}


			return _screenDictionary.ToDistinctDictionary();
		}


		public static string StreamToString(Stream stream)
		{
			// Rewinds first so the whole content is read whatever the caller's position, which
			// means the stream must be seekable. Disposing the StreamReader also closes the
			// stream, so it cannot be read again afterwards.
			stream.Position = 0;
			using (var reader = new StreamReader(stream, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}

		public static Stream StringToStream(string src)
		{
			byte[] byteArray = Encoding.UTF8.GetBytes(src);
			// The MemoryStream starts at position 0 over the UTF-8 bytes, with no byte-order mark,
			// so it can be read directly or passed to StreamToString.
			return new MemoryStream(byteArray);
		}




		/// <summary>
		/// Turns each row into a column-name-to-value dictionary and files it under the row's value
		/// in KeyColumnName. That column must exist or the lookup throws. Rows are added in table
		/// order.
		/// </summary>
		public static Dictionary<string, Dictionary<string, object>> ConvertDataTable(RubriekEnum typeId, DataTable resultdata, string KeyColumnName)
		{
			Dictionary<string, Dictionary<string, object>> dict = new Dictionary<string, Dictionary<string, object>>();
			for (int i = 0; i < resultdata.Rows.Count; i++)
			{
				var valueDict = resultdata.Rows[i].ItemArray.Select((item, indexColumn) =>
									new
									{
										index = resultdata.Columns[indexColumn],
										value = item
									})
								  .ToDictionary(k => k.index.ToString(), v => v.value);

				var key = valueDict[KeyColumnName];

				if (typeId == RubriekEnum.Groepalternatief)
				{
					// For this type only the part before the first '~' is the key, so "12~3" is
					// filed under "12".
					key = valueDict[KeyColumnName].ToString().Split('~')[0];
				}

				var keypostfix = "";
				// Duplicate keys are made unique by prefixing underscores: three rows with key A
				// are stored as A, _A and __A.
				while (dict.ContainsKey($"{keypostfix}{key}"))
				{
					keypostfix += "_";
				}

				dict.Add($"{keypostfix}{key}", valueDict);
			}


			return dict;
		}

		public static Dictionary<string, string> RegexMatchGroups(string input, string pattern)
		{
			Dictionary<string, string> groupsList = new Dictionary<string, string>();
			// Null or empty input or pattern, or no match, yields an empty dictionary.
			if (!string.IsNullOrEmpty(input) && !string.IsNullOrEmpty(pattern))
			{
				var match = Regex.Match(input, pattern);
				if (match.Success)
				{
					foreach (Group group in match.Groups)
					{
						// The group name is read through reflection. When it is empty, the group's
						// Index becomes the key instead, and that Index is the group's position in
						// the input string. Groups that end up with the same key make Add throw.
						object name = group.GetType().GetProperty("Name").GetValue(group) as string;
						if (string.IsNullOrEmpty((string)name))
						{
							name = group.Index.ToString();
						}

						groupsList.Add((string)name, group.Value);
					}
				}
			}
			return groupsList;
		}

		public static Dictionary<string, object> StructToDictionary(object structure, Dictionary<string, object> baseDictionary = null)
		{
			// A supplied baseDictionary is filled in place and keeps its own key comparer;
			// otherwise keys are case-insensitive. A field name already present makes Add throw.
			var dict = baseDictionary ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			// Null and non-struct objects are ignored, and the dictionary comes back unchanged.
			// GetFields reads only public fields.
			if (structure != null && structure.GetType().IsValueType)
			{
				foreach (var field in structure.GetType().GetFields())
				{
					object value = field.GetValue(structure);
					// Enum fields are stored as their name, so DictionaryToStruct can parse them
					// back with Enum.Parse.
					if (value != null && value.GetType().IsEnum) { dict.Add(field.Name, value.ToString()); }
					else { dict.Add(field.Name, value); }
				}
			}
			return dict;
		}

		public static T DictionaryToStruct<T>(Dictionary<string, object> dictionary)
			where T : struct
		{
			// T is boxed once so that every FieldInfo.SetValue writes into the same instance.
			// Setting fields on an unboxed struct variable would change only a copy.
			object obj = new T();
			foreach (var field in typeof(T).GetFields())
			{
				if (dictionary.ContainsKey(field.Name))
				{
					try
					{
						// long and double values are narrowed to int and float before assignment.
						// A string going into an enum field is parsed by name, and any other value
						// is assigned as it is.
						if (dictionary?[field.Name]?.GetType() == typeof(long))
						{
							field.SetValue(obj, Convert.ToInt32(dictionary[field.Name]));
						}
						else if (dictionary?[field.Name]?.GetType() == typeof(double))
						{
							field.SetValue(obj, Convert.ToSingle(dictionary[field.Name]));
						}
						else if (field.FieldType.IsEnum && (dictionary[field.Name] is string))
						{
							field.SetValue(obj, Enum.Parse(field.FieldType, (string)dictionary[field.Name]));
						}
						else
						{
							field.SetValue(obj, dictionary[field.Name]);
						}
					}
					catch (ArgumentException)
					{
						// When the value does not fit the field type, its text is parsed as an
						// int, giving 0 if parsing fails, and that int is assigned.
						int.TryParse(dictionary[field.Name].ToString(), out int intvar);
						field.SetValue(obj, intvar);
					}
				}
			}
			return (T)obj;
		}

		/// <summary>
		/// Extension that maps the source's properties, by default only declared public instance
		/// ones, to their values, keyed by lower-cased property name. A null source gives an empty
		/// dictionary.
		/// </summary>
		public static Dictionary<string, object> ClassToDictionary(this object source, BindingFlags bindingAttr = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance)
		{
			// no need to convert if string is given!
			if (source is string)
			{
				return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "field", source } };
			}
			else
			{
				return source?.GetType().GetProperties(bindingAttr)
					.ToDictionary(propInfo => propInfo.Name.ToLower(), propInfo => propInfo.GetValue(source, null))
						??
						new Dictionary<string, object>();
			}
		}

		public static T DictionaryToClass<T>(Dictionary<string, object> dict)
		{
			Type type = typeof(T);
			// Needs a public parameterless constructor. GetProperty matches keys case-sensitively,
			// so a key must use the property's exact name; keys with no matching property are
			// skipped by the null-conditional call.
			object Instance = Activator.CreateInstance(type);
			foreach (var d in dict)
			{
				try
				{
					switch (d.Value)
					{
						// Null values are skipped, leaving the property at its constructed value.
						case null:
							continue;
						case long _:
							type.GetProperty(d.Key)?.SetValue(Instance, Convert.ToInt32(d.Value));
							break;
						default:
							type.GetProperty(d.Key)?.SetValue(Instance, d.Value is double ? Convert.ToSingle(d.Value) : d.Value);
							break;
					}
				}
				catch (ArgumentException)
				{
					if (d.Key == null || d.Value == null)
					{
						continue;
					}
					// On a type mismatch, the value's text is parsed as an int, or gives 0, and
					// assigned instead.
					int.TryParse(d.Value.ToString(), out int intvar);
					type.GetProperty(d.Key)?.SetValue(Instance, intvar);
				}
			}
			return (T)Instance;
		}


		public static T GetPrivateField<T>(object obj, string name) where T : class
		{
			FieldInfo field = GetPrivateFieldInfo(obj.GetType(), name);
			// The value is cast with as, so a value of another type comes back as null.
			return field.GetValue(obj) as T;
		}

		public static void SetPrivateField(object obj, string name, object value)
		{
			FieldInfo field = GetPrivateFieldInfo(obj.GetType(), name);
			field.SetValue(obj, value);
		}


		public static T GetPrivateProperty<T>(object obj, string name) where T : class
		{
			PropertyInfo property = GetPrivatePropertyInfo(obj.GetType(), name);
			return property.GetValue(obj) as T;
		}

		public static void SetPrivateProperty(object obj, string name, object value)
		{
			PropertyInfo property = GetPrivatePropertyInfo(obj.GetType(), name);
			property.SetValue(obj, value);
		}

		public static T CallPrivateMethod<T>(object obj, string name, params object[] parameters)
		{
			T retval;
			try
			{
				// Any exception, whether from a missing method, the call itself or a result of
				// another type, is swallowed and default(T) is returned.
				retval = (T)GetPrivateMethodInfo(obj.GetType(), name).Invoke(obj, parameters);
			}
			catch (Exception)
			{
				retval = default(T);
			}
			return retval;
		}

		public static void CallPrivateMethod(object obj, string name, params object[] parameters)
		{
			// Unlike the generic overload, this lets exceptions propagate, and an exception thrown
			// inside the method arrives wrapped in TargetInvocationException.
			GetPrivateMethodInfo(obj.GetType(), name).Invoke(obj, parameters);
		}


		private static FieldInfo GetPrivateFieldInfo(Type type, string name)
		{
			// GetField with NonPublic does not return private fields declared on base classes. The
			// search therefore recurses through BaseType until the name is found or the top of the
			// hierarchy is passed.
			FieldInfo info = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
			if (info == (FieldInfo)null && type.BaseType != (Type)null)
			{
				return GetPrivateFieldInfo(type.BaseType, name);
			}
			return info;
		}

		private static PropertyInfo GetPrivatePropertyInfo(Type type, string name)
		{
			PropertyInfo info = type.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic);
			if (info == (PropertyInfo)null && type.BaseType != (Type)null)
			{
				return GetPrivatePropertyInfo(type.BaseType, name);
			}
			return info;
		}

		private static MethodInfo GetPrivateMethodInfo(Type type, string name)
		{
			// GetMethod by name alone throws AmbiguousMatchException when the type has several
			// non-public overloads with that name.
			MethodInfo info = type.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);
			if (info == (MethodInfo)null && type.BaseType != (Type)null)
			{
				return GetPrivateMethodInfo(type.BaseType, name);
			}
			return info;
		}

		public static string ReplacePart(string input, string with, int start, int length)
		{
			// For ("abcdef", "XY", 1, 3), Remove drops "bcd" to give "aef", then Insert at 1 gives
			// "aXYef". start plus length must lie within input.
			input = input.Remove(start, length);
			return input.Insert(start, with);
		}

		public static string RemoveBetween(string input, char startChar, char endChar)
		{
			// Both characters are escaped so regex metacharacters can serve as delimiters. The
			// lazy match removes each pair separately: ("a(b)c(d)e", '(', ')') gives "ace". A pair
			// is not matched across a line break, since . excludes newline.
			return Regex.Replace(input, $"{Regex.Escape(startChar.ToString())}(.*?){Regex.Escape(endChar.ToString())}", "");
		}


		public static string Join(string separator, string lastSeparator, IEnumerable<string> values)
		{
			if (values == null || values.Count() == 0)
			{
				return string.Empty;
			}
			else if (values.Count() < 2)
			{
				return values.First();
			}
			// All but the last value are joined with separator, and the last follows after
			// lastSeparator: a, b, c with ", " and " en " gives "a, b en c". values is enumerated
			// several times, so a lazy sequence is evaluated repeatedly.
			return string.Join(lastSeparator, new[] { string.Join(separator, values.Take(values.Count() - 1)), values.Last() });
		}

		public static string Kommalijst(IEnumerable<string> values)
		{
			return Join(", ", " en ", values);
		}


		private static readonly string[] BOOLEAN_TRUE_STRINGS = { "ja", "waar", "1", "true", "on" };
		public static bool StringToBoolean(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return false;
			}

			// Input is trimmed and lower-cased first, so " JA " is true. Every value outside the
			// list, including "nee" or "0", is false.
			return BOOLEAN_TRUE_STRINGS.Contains(input.Trim().ToLower());
		}



		[DllImport("user32.dll", SetLastError = true)]
		private static extern uint SendInput(uint cInputs, ref INPUT input, int size);

		private const uint INPUT_MOUSE = 0;
		private const int MOUSEEVENTF_LEFTDOWN = 0x0002;
		private const int MOUSEEVENTF_LEFTUP = 0x0004;

		/// <summary>
		/// Only the mouse member of the native input record is declared, with fields in native
		/// order because SendInput reads them by layout. Only dwFlags is set, and the rest stay
		/// zero.
		/// </summary>
		private struct INPUT
		{
			public uint dwType;
			public MOUSEINPUT mi;
		}

		private struct MOUSEINPUT
		{
			int dx;
			int dy;
			int mouseData;
			public int dwFlags;
			int time;
			IntPtr dwExtraInfo;
		}

		/// <summary>
		/// Only moves the cursor to the given screen coordinates. The click itself comes from
		/// DoClickMouse, which acts at the current cursor position.
		/// </summary>
		public static void ClickSomePoint(int x, int y)
		{
			Cursor.Position = new Point(x, y);
		}

		public static void DoClickMouse()
		{
			// A click is a left-button press followed by a release, each sent as a separate input
			// event.
			DoClickMouse(MOUSEEVENTF_LEFTDOWN);
			DoClickMouse(MOUSEEVENTF_LEFTUP);
		}

		private static void DoClickMouse(int mouseButton)
		{
			INPUT input = new INPUT
			{
				dwType = INPUT_MOUSE,
				mi = new MOUSEINPUT
				{
					dwFlags = mouseButton
				}
			};

			// SendInput returns the number of events inserted, so 0 means the event was not sent
			// and an exception is thrown.
			if (SendInput(1, ref input, Marshal.SizeOf(input)) == 0)
			{
				throw new Exception();
			}
		}
		public static string ValidFileName(string name)
		{
			var invalids = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
			// The first alternative strips a trailing run of dots together with any invalid
			// characters before it. The second removes every other run of invalid characters, so
			// "re:port.." becomes "report".
			var pattern = $@"([{invalids}]*\.+$)|([{invalids}]+)";
			return Regex.Replace(name, pattern, "");
		}

		//Generate a random string with a given size (and optionally as lower case)
		//Reduce the change of double filenames
		private static readonly Random random = new Random();
		public static string RandomString(int size = 5, bool lowerCase = false)
		{
			StringBuilder builder = new StringBuilder(size);

			// ASCII Numbers from 65 to 90 are A-Z, and 97 to 122 are a-z
			char offset = lowerCase ? 'a' : 'A';
			for (int i = 0; i < size; i++)
			{
				// Next's upper bound is exclusive, so offset + 26 yields the 26 letters starting
				// at offset.
				char ch = (char)random.Next((int)offset, offset + 26);
				builder.Append(ch);
			}

			return lowerCase ? builder.ToString().ToLower() : builder.ToString();
		}
	}
}
