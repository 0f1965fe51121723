/*
 * Static front over one NLog logger configured from NLog.config in the application base directory.
 * The level methods forward to that logger and do nothing when the static constructor failed to
 * set it up, while the Error overloads also write to the console and may stop in the debugger. The
 * remaining members change the loaded NLog configuration at run time: variables naming the current
 * user, the levels of rules, the connection string of the "db" target, and the path of the log
 * file.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace _elmeVik
{
  public class Logger
  {
    private static bool dbConnected = false;
    private static readonly NLog.Logger InternalLogger;

    /// <summary>
    /// Write-only: stores the value in the NLog variable "user" for layouts that read it in later
    /// log lines.
    /// </summary>
    public static string User
    {
      set
      {
        LogManager.Configuration.Variables["user"] = (NLog.Layouts.SimpleLayout) value;
      }
    }

    /// <summary>
    /// Stored as text in the NLog variable "userid".
    /// </summary>
    public static int UserId
    {
      set
      {
        LogManager.Configuration.Variables["userid"] = (NLog.Layouts.SimpleLayout) value.ToString();
      }
    }

    static Logger()
    {
      if (Logger.InternalLogger != null)
        return;
      try
      {
        // NLog.config is read from the application base directory. Any failure is written to the
        // console and leaves InternalLogger null. The base directory ends in a separator, except
        // under mono-service (its working directory): trimmed, not cut to its parent.
        LogManager.Configuration = (global::NLog.Config.LoggingConfiguration) new XmlLoggingConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar), "NLog.config"));
        LogManager.Configuration.Variables["basedir"] = (NLog.Layouts.SimpleLayout) AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        Logger.InternalLogger = LogManager.GetLogger("zalviTorLogger");
      }
      catch (Exception ex)
      {
        Console.WriteLine("Logging Exception");
        Console.WriteLine(ex.Message);
      }
    }

    public static void Trace(string message, params object[] args)
    {
      if (Logger.InternalLogger == null)
        return;
      Logger.InternalLogger.Trace(message, args);
    }

    public static void Debug(string message, params object[] args)
    {
      if (Logger.InternalLogger == null)
        return;
      Logger.InternalLogger.Debug(message, args);
    }

    public static void Info(string message, params object[] args)
    {
      if (Logger.InternalLogger == null)
        return;
      Logger.InternalLogger.Info(message, args);
    }

    public static void Warn(string message, params object[] args)
    {
      if (Logger.InternalLogger == null)
        return;
      Logger.InternalLogger.Warn(message, args);
    }

    /// <summary>
    /// The console line here is formatted with args, and the debugger break happens on every call.
    /// </summary>
    public static void Error(Exception exception, string message, params object[] args)
    {
      if (Logger.InternalLogger != null)
        Logger.InternalLogger.Error(exception, message, args);
      Console.WriteLine(string.Format(message, args) + "\t" + exception.Message);
      Debugger.Break();
    }

	public static void Error(bool throwError, Exception exception, string message, params object[] args)
    {
      if (Logger.InternalLogger != null)
        Logger.InternalLogger.Error(exception, message, args);
      // Here the console line shows message without args applied, and breaking is left to
      // throwError.
      Console.WriteLine(message + "\t" + exception.Message);
      if(throwError)
      {
        Debugger.Break();
      }      
    }

    public static void Error(string message, params object[] args)
    {
      if (Logger.InternalLogger != null)
        Logger.InternalLogger.Error(message, args);
      Console.WriteLine(message);
      Debugger.Break();
    }

    public static void Error(Exception exception)
    {
      if (Logger.InternalLogger != null)
        Logger.InternalLogger.Error<Exception>(exception);
      Console.WriteLine(exception.Message);

			// No break for cancellations or for exceptions whose Source is "calviTra".
			if (!(exception is TaskCanceledException) && exception.Source != "calviTra" )
			{
				Debugger.Break();
			}				
    }

    /// <summary>
    /// The exception as text for a log line: its type, message and stack trace, with those of its
    /// inner exceptions.
    /// </summary>
    public static string FormatException(Exception exception)
    {
      // A null exception gives an empty string.
      return exception?.ToString() ?? "";
    }

    /// <summary>
    /// By default only the rule named databaseRule changes; with dbOnly false every rule does.
    /// ReconfigExistingLoggers makes loggers already created pick up the new levels.
    /// </summary>
    public static void SetLevel(string level, bool dbOnly = true)
    {
      if (dbOnly)
      {
        Logger.SetRuleLevel(level, LogManager.Configuration.FindRuleByName("databaseRule"));
      }
      else
      {
        foreach (LoggingRule rule in LogManager.Configuration.LoggingRules)
        {
          Logger.SetRuleLevel(level, rule);
        }
      }
      LogManager.ReconfigExistingLoggers();
    }

    /// <summary>
    /// Levels below the given one are disabled and the rest enabled: "Warn" turns off Trace, Debug
    /// and Info and turns on Warn, Error and Fatal. LogLevel.FromString throws on an unknown name.
    /// </summary>
    private static void SetRuleLevel(string level, LoggingRule rule)
    {
      foreach (LogLevel allLevel in LogLevel.AllLevels)
      {
        if (allLevel < LogLevel.FromString(level))
          rule.DisableLoggingForLevel(allLevel);
        else
          rule.EnableLoggingForLevel(allLevel);
      }
    }

    /// <summary>
    /// Returns the name, such as "Info", of the lowest enabled level, either of the database rule
    /// or across all rules.
    /// </summary>
    public static string GetLevel(bool db = false)
    {
      if (db)
        return LogManager.Configuration.FindRuleByName("databaseRule").Levels.Min<LogLevel>().ToString();
      return LogManager.Configuration.LoggingRules.Min<LoggingRule, LogLevel>((Func<LoggingRule, LogLevel>) (rule => rule.Levels.Min<LogLevel>())).ToString();
    }

    /// <summary>
    /// Returns a file path. Without a "logfile" target it builds logs/&lt;today&gt;.log under the
    /// current directory without checking that it exists; with one it renders the target's FileName
    /// for the current time and throws if that file is missing.
    /// </summary>
    public static string GetLogFolder()
    {
      FileTarget target = LogManager.Configuration.FindTargetByName<FileTarget>("logfile");
      if (target == null)
        return Path.Combine(Environment.CurrentDirectory, "logs", DateTime.Now.ToString("yyyy-MM-dd") + ".log");
      LogEventInfo logEvent = new LogEventInfo()
      {
        TimeStamp = DateTime.Now
      };
      string path = target.FileName.Render(logEvent);
      if (!File.Exists(path))
        throw new Exception("Log file does not exist.");
      return path;
    }

    public static void SetDatabase(string connectionString)
    {
      // Applies once: after a successful call, later ones return at once. With no configuration or
      // no "db" target it returns without setting the flag, so a later call can still try.
      if (Logger.dbConnected)
        return;
      DatabaseTarget target = LogManager.Configuration?.FindTargetByName<DatabaseTarget>("db");
      if (target == null)
        return;
      target.ConnectionString = (NLog.Layouts.Layout) connectionString;
      LogManager.ReconfigExistingLoggers();
      Logger.dbConnected = true;
    }
  }
}
