/*
 * Keeps two-level settings (category, then key) read from an XML file, with names at both levels
 * matched ignoring case. The constructor resolves the path, starts a FileSystemWatcher on that one
 * file and loads it. Watcher events only set Invalidated, and every public read or write reloads
 * the whole file first when that flag is set. Each setter changes the in-memory dictionaries and
 * then rewrites the whole file. Values keep their type across a save and reload through a Type
 * attribute that SaveSettings writes and GetValue reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;


namespace _elmeVik
{
    public class Config : IDisposable
    {
      private string ConfigPath { get; set; }

      private FileSystemWatcher FileWatcher { get; set; }

      /// <summary>
      /// Set from the watcher's event handler and cleared after each load or save; public members
      /// check it before touching Settings.
      /// </summary>
      private bool Invalidated { get; set; }

      /// <summary>
      /// Replaced wholesale by each LoadSettings, so an inner dictionary obtained before a reload
      /// is no longer part of Settings afterwards.
      /// </summary>
      private Dictionary<string, Dictionary<string, object>> Settings { get; set; } = new Dictionary<string, Dictionary<string, object>>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);

      public Config(string configPath)
      {
        Logger.Trace("Config.Constructor({0})", new object[1] { configPath });
        this.Init(configPath);
      }

      /// <summary>
      /// Disposes only the watcher; the configuration file is not held open between loads and
      /// saves.
      /// </summary>
      public void Dispose()
      {
        if (this.FileWatcher == null)
          return;
        this.FileWatcher.Dispose();
      }

      /// <summary>
      /// Returns the live inner dictionary, not a copy: edits to it change the in-memory settings
      /// but reach the file only when a later SetCategory or SetSetting saves.
      /// </summary>
      public Dictionary<string, object> GetCategory(string category)
      {
        Logger.Trace("Config.GetCategory({0})", new object[1]
        {
          (object) category
        });
        if (this.Invalidated)
          this.LoadSettings();
        // An unknown category is created empty and written to disk at once, so even a read can
        // change the file.
        if (!this.Settings.ContainsKey(category))
        {
          this.Settings.Add(category, new Dictionary<string, object>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase));
          this.SaveSettings();
        }
        return this.Settings[category];
      }


      public object GetSetting(string category, string key)
      {
        Logger.Trace("Config.GetSetting({0},{1})", new object[2]
        {
          (object) category,
          (object) key
        });
        // Goes through GetCategory, so asking for a key in an unknown category creates and saves
        // that empty category before the ArgumentException is thrown.
        Dictionary<string, object> category1 = this.GetCategory(category);
        if (!category1.ContainsKey(key))
          throw new ArgumentException("Setting.category.key '" + category + "." + key + "' not found.");
		return category1[key];
      }

      public T GetSetting<T>(string category, string key)
      {
        Logger.Trace("Config.GetSettin<t>({0},{1})", new object[2]
        {
          (object) category,
          (object) key
        });
        // Only int gets a conversion: Convert.ToInt32 turns a stored string "5" or decimal 5.0
        // into 5. Any other T is a plain cast, which throws InvalidCastException when the stored
        // type differs, such as a decimal read as double.
        if (typeof(T) == typeof(int))
          return (T) (object) Convert.ToInt32(this.GetSetting(category, key));
        return (T) this.GetSetting(category, key);
      }

      public bool SetCategory(string category, Dictionary<string, object> categorySettings)
      {
        Logger.Trace("Config.SetCategory({0}, categorySettings)", new object[1]
        {
          (object) category
        });
        if (this.Invalidated)
          this.LoadSettings();
        // A new category adopts the caller's dictionary itself, comparer included; an existing one
        // is merged key by key, so keys absent from categorySettings keep their old values.
        if (!this.Settings.ContainsKey(category))
        {
          this.Settings.Add(category, categorySettings);
        }
        else
        {
          categorySettings.ToList<KeyValuePair<string, object>>().ForEach((Action<KeyValuePair<string, object>>) (categorySetting =>
          {
            if (this.Settings[category].ContainsKey(categorySetting.Key))
              this.Settings[category][categorySetting.Key] = categorySetting.Value;
            else
              this.Settings[category].Add(categorySetting.Key, categorySetting.Value);
          }));
        }
        return this.SaveSettings();
      }

      public bool SetSetting(string category, string key, object value)
      {
        Logger.Trace("Config.SetSetting({0},{1}, value)", new object[2]
        {
          (object) category,
          (object) key
        });
        if (this.Invalidated)
          this.LoadSettings();
        // A missing category gets the same case-insensitive comparer that LoadSettings uses.
        if (!this.Settings.ContainsKey(category))
          this.Settings.Add(category, new Dictionary<string, object>((IEqualityComparer<string>) System.StringComparer.OrdinalIgnoreCase));
        if (!this.Settings[category].ContainsKey(key))
          this.Settings[category].Add(key, value);
        else
          this.Settings[category][key] = value;
        return this.SaveSettings();
      }

      private bool Init(string configPath)
      {
        Logger.Trace("Config.Init({0})", new object[1] { configPath });
        if (string.IsNullOrEmpty(configPath))
          throw new ArgumentNullException(nameof (configPath));
        // A relative path is joined to the application base directory; Path.GetDirectoryName only
        // drops that directory's trailing separator.
        if (!Path.IsPathRooted(configPath))
        {
          if (File.Exists(Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), configPath)))
            configPath = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), configPath);
          else
            configPath = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), configPath);
        }
        // The file must already exist; unlike a missing category, a missing file is never created.
        if (!File.Exists(configPath))
          throw new FileNotFoundException("Configuration not found at path: '" + configPath + "'.");
        this.ConfigPath = configPath;
        // Init may replace an earlier watcher, so the old one is disposed first to stop its
        // events.
        if (this.FileWatcher != null)
          this.FileWatcher.Dispose();
        // Watching the directory with the file name as filter catches edits, re-creation and
        // renames onto that name; the handler only marks the settings stale, so the reload waits
        // for the next access.
        this.FileWatcher = new FileSystemWatcher(Path.GetDirectoryName(this.ConfigPath), Path.GetFileName(this.ConfigPath));
		this.FileWatcher.Changed += this.FileWatcher_Changed;
		this.FileWatcher.Created += this.FileWatcher_Changed;
        this.FileWatcher.Renamed += this.FileWatcher_Changed;
        this.FileWatcher.EnableRaisingEvents = true;
        return this.LoadSettings();
      }

      private void FileWatcher_Changed(object sender, FileSystemEventArgs e)
      {
        Logger.Trace("Config.Filewatcher_Changed()");
        this.Invalidated = true;
      }

      private bool LoadSettings()
      {
        Logger.Trace("Config.LoadSetings()");
        XDocument xdocument = XDocument.Load(this.ConfigPath);
        // The root's children are categories and their children are settings, each needing a Type
        // attribute for GetValue. Duplicate names at either level, compared ignoring case, make
        // ToDictionary throw.
        this.Settings = xdocument.Root.Elements().ToDictionary<XElement, string, Dictionary<string, object>>((Func<XElement, string>) (category => category.Name.LocalName), (Func<XElement, Dictionary<string, object>>) (category => category.Elements().ToDictionary<XElement, string, object>((Func<XElement, string>) (setting => setting.Name.LocalName), (Func<XElement, object>) (setting => this.GetValue(setting.Value, setting.Attribute((XName) "Type").Value)), (IEqualityComparer<string>) System.StringComparer.OrdinalIgnoreCase)), (IEqualityComparer<string>) System.StringComparer.OrdinalIgnoreCase);
        this.Invalidated = false;
        return true;
      }

      private bool SaveSettings()
      {
        Logger.Trace("Config.SaveSettings()");
        // The root is named Settings and each value carries its full type name, so an int 8080 is
        // written as text 8080 with Type System.Int32 and loads back as an int. Types GetValue
        // does not list, such as bool, load back as their string text.
        new XDocument((object[]) new XElement[1]
        {
          new XElement((XName) "Settings", (object) this.Settings.Select<KeyValuePair<string, Dictionary<string, object>>, XElement>((Func<KeyValuePair<string, Dictionary<string, object>>, XElement>) (category => new XElement((XName) category.Key, (object) category.Value.Select<KeyValuePair<string, object>, XElement>((Func<KeyValuePair<string, object>, XElement>) (setting => new XElement((XName) setting.Key, new object[2]
          {
            (object) new XAttribute((XName) "Type", (object) setting.Value.GetType()),
            (object) setting.Value.ToString()
          })))))))
        }).Save(this.ConfigPath);
        this.Invalidated = false;
        return true;
      }

      /// <summary>
      /// Turns the type names SaveSettings writes back into values; parsing uses the current
      /// culture and throws FormatException on text that does not parse.
      /// </summary>
      private object GetValue(object value, string type)
      {
        Logger.Trace("Config.GetValue(value,{0})", new object[1]
        {
          (object) type
        });
        switch (type)
        {
          case "System.String":
            return (object) (string) value;
          case "System.Int32":
            return (object) int.Parse((string) value);
          case "System.Decimal":
            return (object) decimal.Parse((string) value);
          case "System.Single":
            return (object) float.Parse((string) value);
          // Any other type name yields the raw string unchanged.
          default:
            return value;
        }
      }
    }
}
