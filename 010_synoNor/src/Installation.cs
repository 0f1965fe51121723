/*
 * Prepares a database session. Initialize first checks that two required tables exist. It then
 * builds the eval manager and layout and links them to each other. Next it fills the session with
 * registered dictionaries, mail and file settings from the "init" dictionary, file extension
 * mappings, fonts, table, view and field metadata, and connection details taken from the
 * connection string. It creates the user task last. The database handle is kept in a static field
 * that the private system-code helper reads, so Initialize must have run before that helper.
 * Failures come back as the returned string, not as exceptions: an empty string means success, and
 * otherwise a message fragment is returned with every out parameter set to null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using _elmeVik;
using _priviVel;
using _ixsaZo.Helpers;
using _selraLio;
using _selraLio.Archive;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using _ralveTia;

namespace _synoNor;

public static class Installation
{
    /// <summary>
    /// Assigned by Initialize once the table check has passed, and read by Get2workSystemCode;
    /// until then it is null.
    /// </summary>
    private static ISqlBase mySqlBase;

    /// <summary>
    /// On success it returns an empty string. On failure it returns a message that begins with a
    /// space. The three out parameters are assigned on every path, the exception path included.
    /// </summary>
    public static string Initialize(string[] args, VelravexVersions destination, VelraVexSession Instance, Utilities utility, ISqlBase sqlBase, out IZWorkLayout velraVexLayout, out IEvalManager evalManager, out IUserTask userTask)
    {
        try
        {
            Logger.Info("initialize");
            // Both tables must exist. If either is missing, nothing is set up: the outputs are
            // null and a not-supported message is returned.
            if (!sqlBase.CheckTableExists("ilbedrijven") || !sqlBase.CheckTableExists("a8tabelrelaties"))
            {
                velraVexLayout = null;
                evalManager = null;
                userTask = null;
                return " wordt niet ondersteund door 2serve";
            }
            else
            {
                var server = string.Empty;
                var database = string.Empty;
                var skinColor = "rood";
                var errorsvalue = string.Empty;
                mySqlBase = sqlBase;
                // The eval manager and the layout refer to each other. The manager is created
                // first and passed into the layout, then receives the layout back before its eval
                // classes are analysed, so this order has to stay.
                evalManager = new EvalManager(sqlBase, VelraVexHandler.Instance, Instance, utility);
                velraVexLayout = new VelraVexLayout(new Point(1400, 30), 800, 800, sqlBase, evalManager, VelraVexHandler.Instance, Instance, utility);
                evalManager.VelravexLayout = velraVexLayout;
                evalManager.AnalyseAllEvalClasses();

                // Gives the static SqlBaseUtility the same database handle this session uses.
                SqlBaseUtility.sqlBase = sqlBase;
                Logger.Info($"Checking database for '{Instance.TaskName}' for environment {Instance.Environment}");
                // The table name depends on the destination: XP reads a2database and any other
                // value reads a1database. Further down, the first two characters of this value are
                // parsed as an int, so it must start with a two-digit number.
                Instance.DBVersion = sqlBase.RetrieveScalar<string>("select databaseversie from a" + (destination == VelravexVersions.XP ? "2" : "1") + "database");
                // Each of these five registered dictionaries starts empty and compares its keys
                // case-insensitively.
                Instance.SetRegisteredDictionary("settings", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
                Instance.SetRegisteredDictionary("systemverbs", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
                Instance.SetRegisteredDictionary("usersettings", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
                Instance.SetRegisteredDictionary("var0", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
                Instance.SetRegisteredDictionary("kennis0", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
                // The "init" dictionary is read from the session, not created here, and its values
                // drive the settings below.
                var initdict = Instance.GetRegisteredDictionary("init");
                var environment = initdict.GetAs("environment", string.Empty);
                Instance.Environment = environment;
                var sendMail = initdict.GetAs("sendmaildirect", "ja");
                var removemail = initdict.GetAs("removeservermail", "ja");
                var files = initdict.GetAs("bestanden", string.Empty);
                // Without an archief setting, the archive becomes an "archief" subfolder of the
                // files folder; for example, files "D:\data" gives "D:\data\archief".
                var archief = initdict.GetAs("archief", Path.Combine(files, "archief"));
                // A sendmaildirect value containing '@' is treated as a test address: mail goes
                // directly to it and server mail is kept. Otherwise each flag is on only for "ja"
                // in any case, so "JA" gives true and "nee" gives false.
                if (!string.IsNullOrEmpty(sendMail) && sendMail.Contains('@'))
                {
                    Instance.SystemDictionary.Set("testsendmailaddress", sendMail);
                    Instance.SystemDictionary.Set("sendmaildirect", true);
                    Instance.SystemDictionary.Set("removeservermail", false);
                }
                else
                {
                    Instance.SystemDictionary.Set("testsendmailaddress", string.Empty);
                    Instance.SystemDictionary.Set("sendmaildirect", sendMail.ToLower() == "ja");
                    Instance.SystemDictionary.Set("removeservermail", removemail.ToLower() == "ja");
                }
                Instance.SystemDictionary.Set("bestandenmap", files);
                Instance.SystemDictionary.Set("filedir", files);
                Instance.SystemDictionary.Set("archief", archief);
                Instance.FileDir = files;
                // Maps each extension to a usage, a viewer and a MIME type. For example, csv has
                // usage Unknown but opens in the Excel viewer.
                Instance.FileExtensions.AddRange(new List<FileExtension>
                    {
                        new() { Extension = "doc", Kind = FileUsage.Document, Viewer = FileViewer.External, Mime = "application/msword", Description = "microsoft word"
                        },
                        new() { Extension = "docx", Kind = FileUsage.WordXML, Viewer = FileViewer.External, Mime = "application/vnd.openxmlformats-officedocument.wordprocessingml.document", Description = "microsoft word (xml)"                         },
                        new()
                            { Extension = "txt", Kind = FileUsage.Text, Viewer = FileViewer.External, Mime= "text/plain", Description = "tekst zonder opmaak"
                        },
                        new()
                            { Extension = "ini", Kind = FileUsage.Text, Viewer = FileViewer.External, Mime = "text/plain", Description = "configuratiebestand"
                        },
                        new()
                            { Extension = "pdf", Kind = FileUsage.Pdf, Viewer = FileViewer.Internal, Mime = "application/pdf", Description = "pdf document"
                        },
                        new()
                            { Extension = "html", Kind = FileUsage.Html, Viewer = FileViewer.Browser, Mime = "text/html", Description = "webpagina"
                        },
                        new()
                            { Extension = "htm", Kind = FileUsage.Html, Viewer = FileViewer.Browser, Mime = "text/html", Description = "webpagina"
                        },
                        new()
                            { Extension = "odt", Kind = FileUsage.OpenOffice, Viewer = FileViewer.External, Mime = "application/vnd.oasis.opendocument.text", Description = "openoffice tekstdocument"
                        },
                        new()
                            { Extension = "jpg", Kind = FileUsage.Image, Viewer = FileViewer.Browser, Mime = "image/jpeg", Description = "afbeelding"
                        },
                        new()
                            { Extension = "jpeg", Kind = FileUsage.Image, Viewer = FileViewer.Browser, Mime = "image/jpeg", Description = "afbeelding"
                        },
                        new()
                            { Extension = "gif", Kind = FileUsage.Image, Viewer = FileViewer.Browser, Mime = "image/gif", Description = "afbeelding"
                        },
                        new()
                            { Extension = "log", Kind = FileUsage.Text, Viewer = FileViewer.External, Mime = "text/plain", Description = "applicatie log bestand"
                        },
                        new()
                            { Extension = "rtf", Kind = FileUsage.RichText, Viewer = FileViewer.External, Mime = "application/rtf", Description = "document met opmaak"
                        },
                        new()
                            { Extension = "csv", Kind = FileUsage.Unknown, Viewer = FileViewer.Excel, Mime = "text/csv", Description = "spreadsheet (algemeen)"
                        },
                        new()
                            { Extension = "xls", Kind = FileUsage.Excel, Viewer = FileViewer.Excel, Mime = "application/vnd.ms-excel", Description = ""
                        },
                        new()
                            { Extension = "xlsx", Kind = FileUsage.ExcelXML, Viewer = FileViewer.Excel, Mime = "application/vnd.ms-excel", Description = ""
                        }
                    });

                Instance.EditFontSize = 11;
                Instance.EditFontName = "Tahoma";
                Instance.DisplayFontSize = 12;
                Instance.DisplayFontName = "Tahoma";

                // Example: environment "prod" gives "<temp>\zalvitor\prod".
                Instance.ClipboardMap = Path.Combine(Path.GetTempPath(), $"zalvitor\\{Instance.Environment}");
                Logger.Trace($"Collecting Table and view information");
                Instance.TableDefinitions = sqlBase.RetrieveObjects<TableDefinition>("SELECT * from a8tabel");
                Instance.ViewDefinitions = sqlBase.RetrieveObjects<ViewDefinition>("SELECT * from a8view");

                Logger.Trace("Collecting Basis administratie");

                // DbIs2Show is 1 only when the administration with id 1 is named "2show", compared
                // case-insensitively; otherwise it is 0.
                Instance.DbIs2Show = sqlBase.RetrieveScalar<string>("SELECT top 1 administratie from iladministratie where administratieid = 1").Equals("2show", System.StringComparison.OrdinalIgnoreCase)
                    ? 1
                    : 0;
                Logger.Trace("versie controle ");
                var versie = sqlBase.GetVersionInfo();
                var version = versie.Version;
                int.TryParse(version.Split('.')[0], out var build);
                var edition = versie.Edition;
                DateTime.TryParse(versie.Creation, out var date);

                // Takes the first row of a2database. If that table is empty, Rows[0] throws, and
                // the outer handler turns the exception into the returned message.
                var databaseCode = sqlBase.RetrieveDataTable("select top 1 * from a2database", out errorsvalue).Rows[0];

                Logger.Trace("Database Analyse");

                // The setting is read as a string first; when it is missing, or holds the literal
                // value "missing", the test2work.txt check in the working directory decides.
                if (initdict.GetAs("within2work", "missing").Equals("missing", System.StringComparison.OrdinalIgnoreCase))
                {
                    Instance.Within2work = System.IO.File.Exists("test2work.txt") ? 1 : 0;
                }
                else
                {
                    // Reached only when the setting is present, so it is read a second time, now
                    // as a boolean.
                    Instance.Within2work = initdict.GetAs("within2work", false) ? 1 : 0;
                }

                if (Instance.Within2work == 1)
                {
                    Logger.Info("Bij zalvitor");
                }

                // Splits the connection string on ';' and then on '=', using lower-case keys. For
                // example, "Server=SQL1;Database=Prod" gives server=SQL1 and database=Prod. Only
                // the first and last '=' parts of each entry are kept, and a key that appears
                // twice makes ToDictionary throw.
                var splitDict = initdict.GetAs<string>("dbconnection").Split(
                        new[] { ';' },
                        StringSplitOptions.RemoveEmptyEntries)
                    .ToDictionary(k => k.Split('=').First().ToLower(), v => v.Split('=').Last());
                
                server = splitDict.GetAs<string>("server");
                database = splitDict.GetAs<string>("database");

                Instance.SqlServer = server;
                Instance.DesignCatalog = "";

                Instance.DataCatalog = database;

                Instance.DesignDb = "";
                Instance.DataDb = "";
                Instance.DataCatalog = database;

                // With no intern setting and Within2work set, the intern prefix points at
                // SQL\DEVELOP: on that server itself it is "intern.dbo.", and on any other server
                // it is "[SQL\DEVELOP].intern.dbo.". Otherwise the configured value ends with
                // exactly one dot; for example, "x.dbo.." becomes "x.dbo.".
                if (initdict.GetAs("intern", "").IsBlank() && Instance.Within2work == 1)
                {
                    Instance.InternDb = $"{(server.ToUpper() == "SQL\\DEVELOP" ? "" : "[SQL\\DEVELOP].")}intern.dbo.";
                }
                else
                {
                    Instance.InternDb = $"{initdict.GetAs("intern", "").TrimEnd('.')}.";
                }

                Instance.InternCatalog = "intern";

                Instance.SystemDictionary.Set("interndbo", Instance.InternDb);

                // Companies and field metadata are loaded only when the first two characters of
                // the database version are above 22; for example, "23.1" loads them and "22.5"
                // does not.
                if (int.Parse(Instance.DBVersion.Left(2)) > 22)
                {
                    Logger.Trace("Ophalen administraties");
                    Instance.ReloadCompanies(false);
                    Instance.FieldDefinitions = sqlBase.RetrieveObjects<FieldDefinition>("select v.*, t.tabel from a8veld v inner join a8tabel t on t.tabelid = v.tabelid");
                    Instance.FieldRelations = sqlBase.RetrieveObjects<FieldRelation>("select * from a8tabelrelaties");
                }

                Logger.Trace($"starten userTask");

                // The user task is created last, from the session that has just been filled.
                userTask = new UserTaskXP(sqlBase, Instance);
                Instance.SkinColor = skinColor;
            }
        }
        catch (Exception ex)
        {
            // The outputs become null and the exception message is returned, but settings already
            // written to the session remain in place.
            Logger.Error(ex);
            velraVexLayout = null;
            evalManager = null;
            userTask = null;
            return $" geeft de foutmelding: {ex.Message}";
        }

        return "";
    }

    private static void InformProgress(string message)
    {
    }

    /// <summary>
    /// Joins the server build number, the id, the licence database name and the server creation
    /// date, then hashes the result. For example, build 15, id 7 and database "lic" give "157lic"
    /// followed by the date digits. It reads mySqlBase, so it needs Initialize to have set that
    /// field first.
    /// </summary>
    private static string Get2workSystemCode(string licenceDatabase, int zworkid)
    {
        var versie = mySqlBase.GetVersionInfo();
        var version = versie.Version;
        // If the build cannot be parsed it stays 0, and if the creation date cannot be parsed it
        // stays DateTime.MinValue, so a value is hashed either way.
        int.TryParse(version.Split('.')[0], out var build);
        var edition = versie.Edition;
        DateTime.TryParse(versie.Creation, out var date);
        var tocode = $"{build}{zworkid}{licenceDatabase}{date.ToString("yyyyMMddHHmmsss")}";
        return StringSha256Hash(tocode);
    }

    /// <summary>
    /// Returns the SHA-256 of the UTF-8 bytes as 64 upper-case hex characters with no separators,
    /// or an empty string for null or empty input.
    /// </summary>
    public static string StringSha256Hash(string text) =>
        string.IsNullOrEmpty(text) ? string.Empty : BitConverter.ToString(new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", String.Empty);
}
