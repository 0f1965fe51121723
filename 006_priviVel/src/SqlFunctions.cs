using _elmeVik;
using _selraLio;
using _selraLio.Archive;
using _selraLio.Dossiers;
using _selraLio.Enums;
using _selraLio.Eval;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.SqlObjects;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DraroLor;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;
using System.Data.SqlTypes;
using System.Data.OleDb;
using System.Reflection;
using System.Collections.Concurrent;

namespace _priviVel
{
  [EvalClass]
  public partial class SqlFunctions : EvalBaseClass
  {

    /// <summary>
    /// The constructor keeps no state of its own; it hands every collaborator straight to
    /// EvalBaseClass, and the methods below reach the database, the session and the parent window
    /// through the members that base class provides.
    /// </summary>
    public SqlFunctions(ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utilities) : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities)
    {
    }

    /// <summary>
    /// Recomputes the a8teller counters of every table whose KeyType is 397 or 398, or of one table
    /// when tabelId is positive. For each table it writes laatste (the highest key in use, possibly
    /// raised by show thresholds) and hoogste, and, when reseed is set, resets the identity seed of
    /// KeyType 397 tables. A failure on one table is recorded and the loop moves on, so one bad
    /// table never stops the rest; all failures end in a single warning alert.
    /// </summary>
    [EvalMethod]
    public void ResetTellers(bool reseed = true, string skipKeys = "", int tabelId = 0, int taskId = 61, CancellationToken? cancellationToken = null)
    {
      // haalt de hoogste waarden uit de tabellen en vult de hoogste en laatste
      // teller op en reseedt autoincrement tabellen
      List<TableDefinition> tableList;
      DataTable toShowTable = null;
      StringBuilder errorSummary = new();
      string errors = string.Empty;
      // skipKeys is a comma list of table ids to leave out, for example "12,,40" gives [12, 40]
      // because empty entries are dropped. A non-numeric entry makes int.Parse throw here, before
      // any table is touched.
      List<int> skipList = skipKeys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x)).ToList();

      // With an explicit tabelId the skip list is not consulted, but the table must still have
      // KeyType 397 or 398; otherwise the list is empty and only the progress calls run.
      if (tabelId > 0)
      {
        tableList = Instance.TableDefinitions.Where(t => t.TableId == tabelId && (t.KeyType == 397 || t.KeyType == 398)).ToList();
      }
      else
      {
        tableList = Instance.TableDefinitions.Where(t => (t.KeyType == 397 ||
                                                         t.KeyType == 398) && !skipList.Contains(t.TableId)).ToList();
      }

      // The show thresholds for all tables are read once here rather than per table; toShowTable
      // stays null otherwise, and the per-table use below sits behind the same DbIs2Show test.
      if (Instance.DbIs2Show == 1)
      {
        toShowTable = sqlBase.RetrieveDataTable($"select tabelid, wis2showvanaf, start2showvanaf from {Instance.DesignDb}a8tabel", 40);
      }
      // A caller that passes its own token, as EraseCompleteArchive does, already owns a progress
      // bar, so no new bar is opened for this run.
      if (!cancellationToken.HasValue)
      {
        cancellationToken = Instance.SetProgress?.Invoke(taskId, ProgressBarType.Marquee, tableList.Count, "Reset keys", true);
      }
      foreach (TableDefinition velravexTable in tableList)
      {
        try
        {
          // With the default task 61 this method owns a marquee bar; under another task id it
          // advances the caller's bar one step per table instead.
          Instance.IncrementProgress?.Invoke(taskId, taskId == 61 ? ProgressBarType.Marquee : ProgressBarType.Increment, "");
          // The database prefix is chosen from the table's DataBase value: "data" maps to DataDb,
          // "intern" to InternDb and any other value to DesignDb. The prefix is glued directly in
          // front of the table name in every statement for this table.
          string lowestComp = velravexTable.DataBase == "data" ? Instance.DataDb : (velravexTable.DataBase == "intern" ? Instance.InternDb : Instance.DesignDb);

          // isnull(max(...),0) makes an empty table yield 0 instead of NULL. Any error text is
          // turned into an exception so the catch at the end of the loop records it and the
          // counter row for this table is left unchanged.
          int thismax = sqlBase.RetrieveScalar<int>($"select isnull(max({velravexTable.KeyField}),0) as mx from {lowestComp}{velravexTable.Table}", out errors);
          if (!string.IsNullOrEmpty(errors))
          {
            throw new Exception(errors);
          }

          // highestId starts equal to the key maximum and only becomes something else for table
          // 1211; it is what is written to hoogste, while thismax goes to laatste.
          int highestId = thismax;

          // For table 1211 the highest value is also sought in every foreign-key column that
          // a8tabelrelaties lists for pkveldid 6543. One max query per relation is joined with
          // UNION and wrapped in select max(h); for example maxima 120 in the table itself and 150
          // in a related table raise both thismax and highestId to 150.
          if (velravexTable.TableId == 1211)
          {
            DataTable tabres = sqlBase.RetrieveDataTable($"select fkveld, fktabel,[database] from {Instance.DesignDb}a8tabelrelaties where pkveldid=6543", 40);
            string highd = string.Empty;
            foreach (DataRow rel in tabres.Rows)
            {
              if (!string.IsNullOrEmpty(highd))
              {
                highd += " union ";
              }
              // A relation row marked "data" reads from DataDb; every other value reads from
              // DesignDb.
              highd += $" select isnull(max({rel["fkveld"]}), 0) as h from " + ((string)rel["database"] == "data" ? Instance.DataDb : Instance.DesignDb) + rel["fktabel"];
            }
            highestId = sqlBase.RetrieveScalar<int>("select max(h) from (" + highd + ") hs", 0).NullDefaultInt();
            if (highestId > thismax)
            {
              thismax = highestId;
            }
          }


          // zorg voor default wanneer leeg
          if (Instance.DbIs2Show == 1)
          {

            DataTable toShowRows = toShowTable.WhereClause($"tabelid={velravexTable.TableId}");
            if (toShowRows.Rows.Count == 0)
            {
              // The missing threshold row is only reported; the counter is still written from the
              // key maximum.
              errorSummary.AppendLine($"{velravexTable.Table}: not found in toShowTable");
            }
            else
            {
              DataRow toShowRow = toShowRows.Rows[0];
              // skip is the largest of the two show columns and the current maximum, so thismax
              // can only grow here. For example thismax 40 with start2showvanaf 1000 and
              // wis2showvanaf 0 gives 1000, keeping new keys above the show ranges.
              int skip = Math.Max(Math.Max(toShowRow["wis2showvanaf"].NullDefaultInt(), toShowRow["start2showvanaf"].NullDefaultInt()), thismax);
              if (skip > thismax)
              {
                thismax = skip;
              }
            }

          }
          // The counter row is upserted: an UPDATE that touches no row means the table has no
          // a8teller entry yet, so the INSERT that follows creates it with the same laatste and
          // hoogste values.
          int effectedrows = sqlBase.ExecuteQuery($"UPDATE {Instance.DataDb}a8teller SET laatste={thismax}, hoogste={highestId} WHERE tabelid={velravexTable.TableId}", out errors);
          if (effectedrows == 0)
          {
            sqlBase.ExecuteQuery($"INSERT INTO {Instance.DataDb}a8teller (tabelid,laatste,hoogste) " +
                                    $" values ({velravexTable.TableId},{thismax}, {highestId})", out errors);
          }

          // reseed
          if (velravexTable.KeyType == 397 && reseed)
          {
            sqlBase.ExecuteQuery($"DBCC checkident ('{lowestComp}{velravexTable.Table}', RESEED, {thismax})", out errors);

          }
          // errors holds the message of the last statement run for this table, so this reports the
          // insert or reseed outcome when those ran after the update.
          if (!string.IsNullOrWhiteSpace(errors))
          {
            errorSummary.AppendLine($"{velravexTable.Table}: {errors}");
          }
        }
        catch (Exception ex)
        {
          errorSummary.AppendLine($"{velravexTable.Table}: {ex.Message}");
        }
      }
      // Only the bar this method opened itself under task 61 is closed; for any other task id the
      // caller closes its own bar.
      if (taskId == 61)
      {
        Instance.ClearProgress?.Invoke(taskId, ProgressBarType.End);
      }

      // The alert is posted with BeginInvoke because this method can run off the UI thread, and
      // the form must show the alert on its own thread.
      if (errorSummary.Length > 0)
      {

        ((Form)parent.Me).BeginInvoke(new MethodInvoker(() =>
        {
          utility.AlertShow("Er zijn fouten opgetreden in ResetTellers, lees klembord", "Datadictionary", "", "warning");
        }));
      }
    }

    /// <summary>
    /// Gives the rows selected by QueryWithIds new, consecutive key values taken from a counter
    /// variable. The table must have a single-column key, found as the field with Sequence 1 and
    /// RegieId 0; QueryWithIds is the clause placed after the table name, normally starting with
    /// "where".
    /// </summary>
    [EvalMethod]
    public void RenumberPrimaryKey(string tableName, string QueryWithIds)
    {
      // tabel heeft gekeyd teller en is PK op 1 veld
      var velravexTable = Instance.FieldDefinitions.First(s => s.Table == tableName && s.Sequence == 1 && s.RegieId == 0);

      //stel het variabele teller in het velravexTable object in als geen variabele is en laat deze openstaan
      var tellerVar = variable.Clean(velravexTable.Variable, openBrace: "", closeBrace: "");
      // When the key field has no counter variable of its own the name is derived from the table,
      // for example table "Dossier" gives "tellerdossier".
      if (string.IsNullOrEmpty(tellerVar))
      {

        // set de teller naam
        tellerVar = "teller" + tableName.ToLower();
      }

      // maak een teller variabele aan hernummeren begint altijd vannaf 100.000
      Dictionary<string, object> variableValues = variable.Dictionary(this.parent.hWnd, "invars|intern");

      // A counter that does not exist yet starts at 99999, so the first renumbered row receives
      // 100000.
      if (!variableValues.ContainsKey(tellerVar))
      {
        variableValues[tellerVar] = 99999;
      }

      // The text before the first lowercase "where" is prepared together with " where 1=0", which
      // lets SQL Server check the statement without returning rows. Any message that comes back is
      // shown as a status alert and nothing is renumbered.
      var names = QueryWithIds.Split(new string[] { "where" }, 2, StringSplitOptions.None);
      var checkquerycorrectness = sqlBase.PrepareCommand(names[0] + " where 1=0", Instance.DataCatalog, 40);
      if (!string.IsNullOrWhiteSpace(checkquerycorrectness))
      {
        ((Form)parent.Me).BeginInvoke(new MethodInvoker(() =>
        {
          utility.AlertShow(string.Format("Renumber {0}: {1}", tableName, checkquerycorrectness), "Datadictionary", "", "status");
        }));
        return;
      }

      // doe de update
      List<int> changeIds = sqlBase.RetrieveDataTable($"select [{velravexTable.Field}] as oldid from {tableName} {QueryWithIds}", 40).ToList<int>("oldid");
      StringBuilder report = new StringBuilder();

      if (changeIds.Count > 0)
      {
        // het laatst gebruikte id moet eenbacht bereikbaar zijn
        int nxt = ((int)variableValues[tellerVar]) + 1;
        utility.UpdateTeller(variableValues, tellerVar, nxt+changeIds.Count);
        string errors = string.Empty;
        foreach (int oldid in changeIds)
        {
          // Each update targets one old key. The report row shows the new key when exactly one row
          // changed, the error text when the update failed, and otherwise the still empty error
          // text.
          int rowsmade = sqlBase.ExecuteQuery($"UPDATE [{tableName}] SET " +
                                      $" [{velravexTable.Field}] = {nxt} " +
                                      $" WHERE [{velravexTable.Field}] = {oldid} ", out errors) ;
          if (string.IsNullOrEmpty(errors))
          {
            report.Append($"<tr><td>{oldid}</td><td>{(rowsmade == 1 ? nxt.ToString() : errors)}</td></tr>");
          }
          else
          {
            report.Append($"<tr><td>{oldid}</td><td>{errors}</td></tr>");
          }
          // hoogste in a8teller is moved along with every assignment, so after the loop it holds
          // the last key handed out.
          sqlBase.ExecuteQuery($"UPDATE [{Instance.DataDb}a8teller] SET " +
                                      $" hoogste = {nxt} " +
                                      $" WHERE tabelid = {velravexTable.TableId}", "", true);
          // nxt advances even after a failed update, so a failed row's new key stays unused rather
          // than being given to the next row.
          nxt++;

        }
        // The report gets one row per selected key, so any run that renumbered at least one row
        // ends with this alert.
        if (report.Length > 0)
        {
          ((Form)parent.Me).BeginInvoke(new MethodInvoker(() =>
          {
            utility.AlertShow("Er zijn fouten opgetreden in ResetTellers, lees klembord", "Datadictionary", "", "warning");
          }));
        }
      }
    }
    [EvalMethod]
    public void CheckDatadictionary(string settings = "")
    {
      Task.Run(() =>
      {
      });
    }

    /// <summary>
    /// Compares one data-dictionary field with the live SQL column and returns an HTML list item
    /// with every mismatch in Dutch, or an empty string when they agree. An exception while
    /// checking is logged and whatever was collected up to that point is still returned.
    /// </summary>
    private string CheckFieldDefinion(FieldDefinition zworkfield, _selraLio.SqlObjects.DatabaseField sqlField)
    {

      StringBuilder errors = new StringBuilder();
      try
      {
        // The identity flag is checked in both directions: an AutoIncrement field must be an
        // identity column, and any other field must not be one.
        if (zworkfield.Type == RubriekEnum.AutoIncrement && sqlField.IsIdentity.NullDefaultInt() == 0)
        {
          errors.Append("moet autoincrement veld zijn; ");
        }

        if (zworkfield.Type != RubriekEnum.AutoIncrement && sqlField.IsIdentity.NullDefaultInt() == 1)
        {
          errors.Append("staat als autoincrement veld; ");
        }


        // Only the base type name is compared, taken before the first "(" or space and lowercased;
        // for example "VARCHAR(50)" becomes "varchar". Lengths are checked only when the base
        // types already match.
        if (zworkfield.SqlType.Split(new char[] { '(', ' ' })[0].ToLower() != sqlField.DataType.ToLower())
        {
          errors.Append("veld is geen " + zworkfield.SqlType + "; ");
        }
        else
        {
          if (zworkfield.SqlType.ToUpper().Contains("VARCHAR") && zworkfield.Length != sqlField.Length)
          {
            // A length difference on a varchar field is not reported when the field is
            // VARCHAR(MAX) or NVARCHAR(MAX) and SQL Server gives length -1, which is how it
            // reports max columns, nor when the declared type text is exactly VARCHAR(n) with n
            // the SQL length. For example "VARCHAR(MAX)" against length -1 passes.
            if ((zworkfield.SqlType.ToUpper() != "VARCHAR(MAX)" && zworkfield.SqlType.ToUpper() != "NVARCHAR(MAX)" || sqlField.Length != -1) &&
              zworkfield.SqlType.ToUpper() != string.Format("VARCHAR({0})", sqlField.Length))
              errors.Append(string.Format("lengte tekstveld is {0} ipv {1}; ", sqlField.Length, zworkfield.Length));

          }
        }
        // Validations is a comma list of codes. When it holds 5, 7 or 3 and not 18, the column
        // must be NOT NULL. Otherwise every field except the key field (Sequence 1, RegieId 0)
        // must allow NULL, and the key field is not checked.
        string[] valArr = zworkfield.Validations.Split(",");
        if ((valArr.Contains("5") || valArr.Contains("7") || valArr.Contains("3"))
          && !valArr.Contains("18"))
        {
          if (sqlField.IsNullable == "YES")
          {
            errors.Append("mag NIET null zijn; ");
          }
        }
        else if (zworkfield.Sequence != 1 || zworkfield.RegieId != 0)
        {
          if (sqlField.IsNullable == "NO")
          {
            errors.Append("mag WEL null zijn;");
          }
        }
        // A dictionary default containing a "[&" token is a placeholder filled in when a row is
        // made, so the column itself must have no default at all.
        string defaultValue = zworkfield.Default.NullDefaultString();
        string fieldDefault = sqlField.ColumnDefault.NullDefaultString();
        if (defaultValue.Contains("[&")){
          if (!string.IsNullOrWhiteSpace(fieldDefault))
          {
            errors.Append("default mag niet;");
          }
        } else
        {
          // SQL Server reports column defaults wrapped in parentheses, so the wrapping is stripped
          // before comparing. For INT and MONEY every parenthesis is removed, "((0))" becoming
          // "0"; for char types two characters go from each end, "('ja')" becoming "ja"; for other
          // types one goes from each end, "(getdate())" becoming "getdate()".
          if (fieldDefault.Length > 2)
          {
            if (zworkfield.SqlType == "INT" || zworkfield.SqlType == "MONEY")
            {
              fieldDefault = fieldDefault.Replace("(", "").Replace(")", "");
            }
            else if (zworkfield.SqlType.Contains("CHAR", StringComparison.OrdinalIgnoreCase))
            {
              fieldDefault = fieldDefault.Substring(2, fieldDefault.Length - 4);
            }
            else
            {
              fieldDefault = fieldDefault.Substring(1, fieldDefault.Length - 2);
            }
          }
          // A difference is reported only when at least one side is non-blank. The first branch
          // catches every case where the dictionary has no default or the column has one, for
          // example "0" against "1"; the second is then reached only when the dictionary has a
          // default and the column has none, for example "0" against "", which reports the default
          // as absent.
          if (defaultValue != fieldDefault && !(string.IsNullOrWhiteSpace(fieldDefault) && string.IsNullOrWhiteSpace(defaultValue)))
          {
            if (defaultValue == "" || fieldDefault != "")
            {
              errors.Append("default mag niet; ");
            }
            else if (defaultValue != "" || fieldDefault == "")
            {
              errors.Append("default " + defaultValue + " mist; ");
            }
            else
            {
              errors.Append("default is " + fieldDefault + " ipv " + defaultValue + "; ");
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.Error(ex, "CheckFieldDefinion");
      }

      if (errors.Length > 0)
      {
        return "<li>" + zworkfield.Field + ": " + errors.ToString() + "</li>";
      }
      else
      {
        return "";
      }
    }
    /// <summary>
    /// Maps a repair action code to a Dutch message and the SQL that repairs it, runs that SQL
    /// through ProcessCommand, and returns an empty string when the command succeeds or the message
    /// when it does not. Codes 1 and 2 recreate the table, 3 adds a column, 4 alters one, 5 drops
    /// one by name, and 6 drops the whole table.
    /// </summary>
    private string RepairDefinition(int action, int fieldId, int tabelId, string Field = "", string Table = "", string BronDb = "")
    {

      string errors = string.Empty;
      string repairSQL = string.Empty;
      switch (action)
      {
        case 1: // de tabel bestaat niet, aanmaken
          errors = "Tabel " + BronDb + Table + " ontbreekt in sqlserver";
          repairSQL = GetOneMaintenanceSql("createstatement", tabelId);
          break;

        case 2: // de tabel heeft geen velden
          errors = "Tabel " + BronDb + Table + " heeft geen velden";
          repairSQL = GetOneMaintenanceSql("createstatement", tabelId);
          break;

        case 3: // missend veld
          errors = "Veld " + Field + " ontbreekt";
          repairSQL = GetOneMaintenanceSql("addcolumn", tabelId, $"FieldId={fieldId}");
          break;

        case 4: // definitie wijkt af
          errors = "Definitie veld " + Field + " wijkt af";
          repairSQL = GetOneMaintenanceSql("altercolumn", tabelId, $"FieldId={fieldId}");
          break;

        case 5: // veld moet weg
          errors = "Veld " + Field + " is te veel";
          // Dropping a column selects it by name ("Field="), while adding and altering select by
          // field id ("FieldId="), because the column to drop has no entry in the field
          // definitions.
          repairSQL = GetOneMaintenanceSql("dropcolumn", tabelId, "Field=" + Field);
          break;

        case 6: // tabel moet weg
          errors = "Tabel " + BronDb + Table + " is te veel in sqlserver";
          repairSQL = "DROP TABLE " + BronDb + Table;
          break;
      }
      if (velravexLayout.ProcessCommand(0, "", repairSQL, null))
      {

        errors = "";
      }
      return errors;
    }

    /// <summary>
    /// Runs one named statement from the table's maintenance set, for example "createstatement". An
    /// unknown name yields an empty statement and nothing runs; a failing command shows its error
    /// list in an alert titled with the statement name.
    /// </summary>
    [EvalMethod]
    public void ExecuteMaintenanceSql(string sqlName, int tabelId, string aansturing = "")
    {
      string queryResult = GetOneMaintenanceSql(sqlName, tabelId, aansturing);
      if (!string.IsNullOrWhiteSpace(queryResult))
      {

        string errorList = "";
        if (!velravexLayout.ProcessCommand(queryResult, out errorList, 0, ""))
        {
          ((Form)parent.Me).BeginInvoke(new MethodInvoker(() =>
          {
            utility.AlertShow(errorList.ToString(), sqlName, "error", "");
          }));
        }
      }
    }
    
    /// <summary>
    /// Builds the full maintenance dictionary for the table on every call and returns one entry, or
    /// an empty string when the name is absent. Callers that need several statements, such as
    /// RebuildTable and FillPracticeDatabase, fetch the dictionary once and read it themselves.
    /// </summary>
    public string GetOneMaintenanceSql(string sqlName, int tabelId, string aansturing = "")
    {
      Dictionary<string, string> result = GetMaintenanceSqlDictionary(tabelId, aansturing);
      if (result.ContainsKey(sqlName))
      {
        return result.GetAs<string>(sqlName);
      }
      return "";
    }

    /// <summary>
    /// Runs the handler rules stored in a8handler, either the rows listed in handlerIds (ordered by
    /// procedure and sequence) or all rows of procedureId. Each row's action gets its placeholders
    /// filled and runs as a command; when the row names services in "start", those run next through
    /// ExecServices with the resolved condition as their dot clause. A read error or an empty rule
    /// set ends the method without doing anything.
    /// </summary>
    [EvalMethod]
    public void HandleRules(int procedureId, string handlerIds, string ids = "",  int processId = 0, string settings = "")
    {
      string db = "";
      string errors = "";
      StringBuilder notice = new();
      DataTable dt;
      if (!string.IsNullOrEmpty(handlerIds))
      {

        dt = sqlBase.RetrieveDataTable($"select actie, conditie, start from {db}a8handler where handlerid in ({handlerIds}) order by procedureid, volgnummer", out errors, 40);
      } else
      {
        dt = sqlBase.RetrieveDataTable($"select actie, conditie, start from {db}a8handler where procedureid={procedureId} order by volgnummer", out errors, 40);
      }
      if (!string.IsNullOrWhiteSpace(errors) || dt.Rows.Count == 0)
      {
      } else
      {

        foreach (DataRow r in dt.Rows)
        {
          string condition = r.GetAs<string>("conditie");
          // The condition is kept only when it contains "[&id]" and ids were given; any other
          // condition is cleared. For example "dossierid in ([&id])" with ids "4,7" becomes
          // "dossierid in (4,7)".
          if (condition.Contains("[&id]") && !string.IsNullOrWhiteSpace(ids))
          {
            condition = condition.Replace("[&id]", ids);
          }else
          {
            condition = string.Empty;
          }
          // When a "[&" token is still unresolved and a debugger is attached, execution pauses
          // here; without a debugger the call has no effect on the run.
          if (condition.Contains("[&"))
          {
            Debugger.Break();
          }
          string action = r.GetAs<string>("actie");
          // "[&ids]" in the action receives the raw id list and "[&..]" the resolved condition;
          // then the settings string is turned into a value dictionary and its names replace
          // further variables in the action.
          action = action.Replace("[&ids]", ids).Replace("[&..]", condition);
          if (!string.IsNullOrWhiteSpace(settings))
          {
            action = action.ReplaceVariables(settings.ToValueDictionary(false, true));
          }          
          if (action.Contains("[&") )
          {
            Debugger.Break();
          }
          // ReplaceVerbs runs last, just before execution, so verbs inside substituted values are
          // expanded as well.
          velravexLayout.ProcessCommand(Instance.ReplaceVerbs(action, 0), out errors, 0, "");
          if (!String.IsNullOrEmpty(errors))
          {
            notice.AppendLine(errors);
          }
          string start = r.GetAs<string>("start");
          if (!string.IsNullOrWhiteSpace(start))
          {
            // The start value is handed to ExecServices as a service id list or table name, so one
            // rule can trigger a chain of services.
            ExecServices(start, false, false, condition);
          }
        }
      }
    }
    /// <summary>
    /// Runs configured services in order: for each one an optional reset statement, then its action
    /// statement, both through ProcessCommand in "cc" mode, and then the services named in its
    /// Start value by calling itself. The returned dictionary is the summary from the last
    /// ProcessCommand call, or the initial zero summary when no service ran.
    /// </summary>
    [EvalMethod]
    public Dictionary<string, object> ExecServices(string servicIdsOrTableName = "", bool reset = false, bool withResponse = false, string dotClause = "")
    {

      Dictionary<string, object> execSummary = new Dictionary<string, object>() { { "done", 0 }, { "wrong", 0 }, { "results", new StringBuilder() }, { "errors",new StringBuilder() } };


      List<ServiceDefinition> svs;
      Dictionary<string, object> dotClauseValues = dotClause.ToValueDictionary(false, true);
      // Services are chosen in three ways: an empty argument takes all of them by Sequence; a
      // value equal to a table name, ignoring case, takes that table's services in list order;
      // anything else must be a comma list of service ids, and a non-numeric entry makes int.Parse
      // throw.
      if (string.IsNullOrWhiteSpace(servicIdsOrTableName))
      {
        svs = Instance.ServiceDefinitions.OrderBy(o => o.Sequence).ToList();
      }
      else
      {
        TableDefinition table = Instance.TableDefinitions.FirstOrDefault(s => s.Table.ToLower() == servicIdsOrTableName.ToLower());
        if (table != null)
        {
          svs = Instance.ServiceDefinitions.Where(s => s.TableId == table.TableId).ToList();
        }
        else
        {
          List<int> idList = servicIdsOrTableName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
          svs = Instance.ServiceDefinitions.Where(s => idList.Contains(s.ServiceId)).OrderBy(o => o.Sequence).ToList();
        }
      }


      if (svs.Any())
      {
        bool breaking = false;
        if (dotClauseValues.ContainsKey("break"))
        {
          breaking = dotClauseValues.GetAs<bool>("break");
        }
        else if (dotClauseValues.ContainsKey("stopOnError"))
        {
          breaking = dotClauseValues.GetAs<string>("stoponerror") == "stop";
        }

        int taskIdServices = 811;
        // Task 811 is opened once for the whole list and advanced with the service id as text for
        // each service.
        CancellationToken? cancel = Instance.SetProgress?.Invoke(taskIdServices, ProgressBarType.Marquee, svs.Count, "Services", true);
        foreach (ServiceDefinition velravexService in svs)
        {
          Dictionary<string, string> DotClauseData = new();
          var sbr = new StringBuilder();
          var sbe = new StringBuilder();
          DotClauseData.Clear();
          Instance.IncrementProgress?.Invoke(taskIdServices, ProgressBarType.Marquee, $"Service#{velravexService.ServiceId}");

          // The reset statement runs only when reset is requested and the statement is neither
          // empty nor "nee" nor "no".
          if (reset && !string.IsNullOrWhiteSpace(velravexService.ResetStatement) && velravexService.ResetStatement != "nee" && velravexService.ResetStatement != "no")
          {
            velravexLayout.ProcessCommand(0, "cc", Instance.ReplaceVerbs(velravexService.ResetStatement, 0), ref DotClauseData, out execSummary, null);
            if (withResponse)
            {
              sbr.AppendLine($"Reset {execSummary.GetAs<int>("done")} goed, {execSummary.GetAs<int>("wrong")} fout");
              if (execSummary.GetAs<StringBuilder>("results").Length > 0)
              {
                sbr.Append(execSummary.GetAs<StringBuilder>("results").ToString());
              }
              if (execSummary.GetAs<StringBuilder>("errors").Length > 0)
              {
                sbr.Append($"Foutmeldingen:{Environment.NewLine}" + execSummary.GetAs<StringBuilder>("errors").ToString());
                sbr.Append(execSummary.GetAs<StringBuilder>("errors").ToString());
              }
              sbe.Append(sbr.ToString());
              DotClauseData.Clear();
              sbr.Clear();
            }
          }
          // A ResetStatement of exactly "no" switches the whole service off, action included,
          // while "nee" only skips the reset; a null statement counts as empty, so the action
          // still runs.
          if (velravexService.ResetStatement.NullDefaultString("") != "no")
          {
            string actionStatement = velravexService.ActionStatements;
            // "[&..]" in the action receives the dot clause text as given, before verbs are
            // expanded.
            velravexLayout.ProcessCommand(0, "cc", Instance.ReplaceVerbs(actionStatement.Replace("[&..]", dotClause), 0), ref DotClauseData, out execSummary, null);
            if (withResponse)
            {
              sbr.AppendLine($"Actie {execSummary.GetAs<int>("done")} goed, {execSummary.GetAs<int>("wrong")} fout");
              if (execSummary.GetAs<StringBuilder>("results").Length > 0)
              {
                sbr.Append(execSummary.GetAs<StringBuilder>("results").ToString());
              }
              if (execSummary.GetAs<StringBuilder>("errors").Length > 0)
              {
                sbr.Append($"Foutmeldingen:{Environment.NewLine}" + execSummary.GetAs<StringBuilder>("errors").ToString());
                sbr.Append(execSummary.GetAs<StringBuilder>("errors").ToString());
              }
              sbe.AppendLine(sbr.ToString());
            }
            if (!string.IsNullOrEmpty(velravexService.Start))
            {
              // Start chains recurse with the same reset, response and dot clause settings, so a
              // chained service runs exactly as its parent did.
              ExecServices(velravexService.Start, reset, withResponse, dotClause);
            }
          }
        }
        Instance.ClearProgress?.Invoke(taskIdServices, ProgressBarType.End);
      }
      return execSummary;
    }
    /// <summary>
    /// Deletes archive files and their database rows. bestandclause may be a "where ..." clause on
    /// dmbestand, a comma list of bestandid values, or a full select statement. Files are removed
    /// from disk first, then the rows of every dm table tied to those files.
    /// </summary>
    [EvalMethod]
    public void EraseDmBestand(string bestandclause)
    {
      string bestSql = bestandclause.ToLower();
      string identSql = string.Empty;

      // Two queries come out of the clause: bestSql reads the file rows and identSql yields only
      // their ids. For example "12,15" gives "...where bestandid in (12,15)" for both; a full
      // select keeps everything after its first "from ", so its source and filter carry over.
      if (bestandclause.ToLower().StartsWith("where"))
      {
        bestSql = "select bestandid,bron,identificatie,archief from dmbestand " + bestSql;
        identSql = "select bestandid from dmbestand " + bestandclause.ToLower();
      }
      else if (!bestandclause.ToLower().StartsWith("select"))
      {
        bestSql = "select bestandid,bron,identificatie,archief from dmbestand where bestandid in (" + bestandclause + ")";
        identSql = "select bestandid from dmbestand where bestandid in (" + bestandclause + ")";
      }
      else
      {
        identSql = "select bestandid from " + bestSql.Split(new string[] { "from " }, 2, StringSplitOptions.None)[1];
      }

      // When a full select is passed it must return the columns bron and identificatie, since the
      // loop below reads them; no rows means nothing is deleted, neither files nor rows.
      DataTable dt = sqlBase.RetrieveDataTable(bestSql, out _, 40);
      if (dt == null || dt.Rows.Count == 0)
      {
        return;
      }

      foreach (DataRow r in dt.Rows)
      {
        // A file is removed from disk when its bron is 0 or its lowercased path starts with the
        // "archief" system setting, which must therefore be lowercase to match; when that setting
        // is absent the prefix "xxx" is used.
        if (r.GetAs<int>("bron", 0) == 0 || r.GetAs<string>("identificatie").ToLower().StartsWith(Instance.SystemDictionary.GetAs<string>("archief", "xxx")))
        {
          File.Delete(r.GetAs<string>("identificatie"));
        }
      }

      // Every delete uses identSql as a subquery over dmbestand, so dmbestand must come last; once
      // its rows are gone the earlier deletes would select nothing.
      var queries = new List<string>(){
                "delete from dmdocument where bestandid in (" + identSql + ")",
                "delete from dmocr where bestandid in (" + identSql + ")",
                "delete from dmbericht where bestandid in (" + identSql + ")",
                "delete from dmroluitgaand where bestandid in (" + identSql + ")",
                "delete from dmrolinkomend where bestandid in (" + identSql + ")",
                "delete from dmzinhoud where bestandid in (" + identSql + ")",
                "delete from dmocr where bestandid in (" + identSql + ")",
                "delete from dmbestand where bestandid in (" + identSql + ")",
            };

      sqlBase.ExecuteQueriesSafely(queries, "", true);
    }

    /// <summary>
    /// Clears all archive data when DbIs2Show is 1 and otherwise does nothing and returns an empty
    /// string. It runs a fixed list of deletes and resets, removes the archive and generated test
    /// folders, and unless told otherwise recomputes the key counters. It returns "" on success,
    /// "error: Cancelled" when stopped, or "error:" followed by HTML rows for the failed
    /// statements.
    /// </summary>
    [EvalMethod]
    public string EraseCompleteArchive(bool noresettellers = false)
    {
      if (Instance.DbIs2Show != 1)
      {
        return "";
      }
      int taskIdworks = 914;
      string errors = string.Empty;
      StringBuilder sbr = new StringBuilder();
      List<string> queries = new List<string>();
      queries.Add("delete from dmbericht");
      queries.Add("delete from dmrolinkomend");
      queries.Add("delete from dmroluitgaand");
      queries.Add("delete from dmdocument");
      queries.Add("delete from dmbestand");
      queries.Add("delete from dmzinhoud");
      queries.Add("delete from dmocr");
      queries.Add("delete from dmstapel");
      queries.Add("delete from tktoewijzing");
      queries.Add("delete from dmleeslijst");
      queries.Add("update ilmailaccount set lastuid=null");
      queries.Add("delete from geverslag where procedureid in (201)");
      queries.Add("delete from wusnotificatie");
      queries.Add($"update {Instance.DesignDb}copaperclip set docid=0");
      queries.Add("DELETE FROM tkactie WHERE actieid < 0");
      queries.Add("UPDATE tkactiedocument SET docid=null");
      queries.Add("UPDATE tkmededeling SET docid=null");
      queries.Add("UPDATE adprognose SET docid=null");
      queries.Add("UPDATE rlzaak SET docid=NULL");
      queries.Add("UPDATE adverplichting SET docid=null");
      queries.Add("UPDATE adbankafschrift SET docid=Null");
      queries.Add("delete from udrecordlock where tekst = 'getIncomingMail'");


      // The bar counts one step per statement plus three more for the steps after the loop; with
      // the 22 statements above it has 25 steps.
      CancellationToken cancel = Instance.SetProgress?.Invoke(taskIdworks, ProgressBarType.Marquee, queries.Count + 3, "EraseArchive", true) ?? default(CancellationToken);
      foreach (string sql in queries)
      {
        Instance.IncrementProgress?.Invoke(taskIdworks, ProgressBarType.Marquee, "");
        sqlBase.ExecuteQuery(sql, out errors);
        if (!string.IsNullOrWhiteSpace(errors))
        {
          sbr.AppendLine("<tr><td>" + sql + "</td><td>" + errors + "</td></tr>");
        }
        // Cancellation is checked only between statements, and statements that already ran are not
        // undone.
        if (cancel.IsCancellationRequested)
        {
          Instance.ClearProgress?.Invoke(taskIdworks, ProgressBarType.End);
          return "error: Cancelled";
        }
      }
      Instance.IncrementProgress?.Invoke(taskIdworks, ProgressBarType.Marquee, "");
      utility.KillFolder((string)Instance.SystemDictionary["archiefmap"]);
      Instance.IncrementProgress?.Invoke(taskIdworks, ProgressBarType.Marquee, "");
      utility.KillFolder(Path.Combine((string)Instance.SystemDictionary["testmap"], "gegenereerd"));
      Instance.IncrementProgress?.Invoke(taskIdworks, ProgressBarType.Marquee, "");

      if (!noresettellers)
      {
        // ResetTellers receives this task id and token, so it does not open a bar of its own and,
        // since the id is not 61, leaves closing the bar to this method. reseed is false, so
        // identity seeds stay as they are.
        ResetTellers(false, "", 0, taskIdworks, cancel);

      }
      Instance.ClearProgress?.Invoke(taskIdworks, ProgressBarType.End);
      if (sbr.Length > 0)
      {
        return "error:" + sbr.ToString();
      }
      return "";
    }
    /// <summary>
    /// Drops and, for Action "create", recreates views and table-valued functions from
    /// ViewDefinitions, reloads cached lists that depend on them, and rebuilds indexes on
    /// schema-bound views. Settings may hold break, progress, progressid and targetdatabase. The
    /// return value is the HTML rows of every failure, empty when all went well.
    /// </summary>
    [EvalMethod]
    public string MaintainViews(string Action = "create", string viewIds = "", string settings = "")
    {
      Dictionary<string, object> vars = settings.ToValueDictionary(false, true);
      StringBuilder sbr = new StringBuilder();
      Dictionary<string, object> resulsDict = Instance.RegisteredDictionaries[$"var{parent.hWnd}"];
      bool breaking = false;
      bool thereisanerror = false;

      if (vars.ContainsKey("break"))
      {
        breaking = vars.GetAs<bool>("break");
      }
      else if (resulsDict.ContainsKey("stopOnError"))
      {
        breaking = resulsDict.GetAs<string>("stoponerror") == "stop";
      }
      bool erase = vars.GetAs("erase", false);
      bool withProgress = vars.GetAs<bool>("progress", true);

      int taskId = vars.GetAs<int>("progressid", 4545);
      string query = string.Empty;
      string targetDb = vars.GetAs("targetdatabase", Instance.DataDb);
      // The targetdatabase setting gives both the prefix and the catalog: for "oefen.dbo." the
      // catalog becomes "oefen". Without the setting the live DataDb and DataCatalog are used.
      string targetCatatalog = vars.GetAs("targetdatabase", Instance.DataCatalog).Replace(".dbo.", "");
      int done = 0;
      string saveSql = string.Empty;
      string reason = string.Empty;
      string execresult = string.Empty;
      List<ViewDefinition> vls;
      // viewIds may be empty for all views, one id, a comma list of ids, "data" for every view of
      // the data database, or a view name matched exactly.
      if (string.IsNullOrWhiteSpace(viewIds))
      {
        vls = Instance.ViewDefinitions;
      }
      else if (viewIds.IsInt())
      {
        vls = Instance.ViewDefinitions.Where(v => v.ViewId == int.Parse(viewIds)).ToList();
      }
      else if (viewIds.Contains(','))
      {
        vls = Instance.ViewDefinitions.Where(v => viewIds.Split(new char[] { ',' },StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList().Contains(v.ViewId)).ToList();
      }
      else if (viewIds == "data")
      {
        vls = Instance.ViewDefinitions.Where(v => v.Database == "data").ToList();
      }
      else
      {
        vls = Instance.ViewDefinitions.Where(v => v.Name == viewIds).ToList();
      }

      if (vls.Count == 0)
      {
        return "";
      }
      // Creation sorts by Database descending, which puts "design" views before "data" views, then
      // by Serie ascending, so lower series are built before the views that use them. Dropping
      // reverses both, removing higher series first.
      if (Action == "drop")
      {
        vls = vls.OrderBy(o => o.Database).ThenByDescending(o => o.Serie).ThenBy(o => o.Name).ToList();
      }
      else
      {
        vls = vls.OrderByDescending(o => o.Database).ThenBy(o => o.Serie).ThenBy(o => o.Name).ToList();
      }
     
      // A bar is opened only under the default id 4545. With another id, as FillPracticeDatabase
      // passes, each view still advances the caller's bar, but the token stays default and is
      // never cancelled.
      CancellationToken cancel = new CancellationToken();
      if (withProgress && taskId == 4545)
      {
        cancel = Instance.SetProgress?.Invoke(taskId, ProgressBarType.Marquee, vls.Count, "Views", true) ?? default(CancellationToken);
      }
      foreach (ViewDefinition velravexView in vls)
      {
        if (cancel.IsCancellationRequested)
        {
          Instance.ClearProgress?.Invoke(taskId, ProgressBarType.End);
          return "error: Cancelled";
        }
        if (withProgress)
        {
          Instance.IncrementProgress?.Invoke(taskId, ProgressBarType.Marquee, "");
        }
        string viewName = velravexView.Name.ToLower();
        string viewSql = Instance.ReplaceVerbs(velravexView.Source, parent.hWnd);
        string viewCatalog = velravexView.Database == "data" ? targetCatatalog : Instance.DesignCatalog;
        string viewDb = velravexView.Database == "data" ? targetDb : Instance.DesignDb;
        thereisanerror = false;
        // Views with a higher Serie whose source mentions this view's name followed by a space are
        // dropped first, through a recursive call with progress off, so they cannot block the drop
        // below. They are created again only if they are also in this run's list.
        List<int> dependents = Instance.ViewDefinitions.Where(v => v.Source.Contains(velravexView.Name + " ")
          && v.Name != velravexView.Name
          && v.Serie > velravexView.Serie).Select(x => x.ViewId).ToList();
        if (dependents.Count > 0)
        {
          MaintainViews("drop", String.Join<int>(",", dependents), $"progress=false&targetdatabase={targetDb}");
        }
        // The lookup covers both the target and the design catalog, so a stale object of the same
        // name is removed from either place.
        List<DatabaseObject> prstobj = sqlBase.GetDatabaseObjects(2, new List<string> { targetCatatalog, Instance.DesignCatalog }, viewName);

        foreach (DatabaseObject presentview in prstobj)
        {
          if (cancel.IsCancellationRequested)
          {
            Instance.ClearProgress?.Invoke(taskId, ProgressBarType.End);
            return "error: Cancelled";
          }
          // An existing object is dropped only when the dictionary knows its name. A source
          // containing "CREATE VIEW" is dropped as a view and anything else as a function. The
          // statement runs through that catalog's sp_executesql, because DROP VIEW and CREATE VIEW
          // cannot name another database and a prefixed sp_executesql runs in its own database.
          ViewDefinition dz = Instance.ViewDefinitions.FirstOrDefault(v => v.Name.ToLower() == presentview.objectname.ToLower());
          if (dz != null)
          {
            if (dz.Source.Contains("CREATE VIEW"))
            {
              saveSql = "DROP VIEW [" + viewName + "]";
            }
            else
            {
              saveSql = "DROP FUNCTION [" + viewName + "]";
            }
            string targetapplied = presentview.catalog == targetCatatalog ? targetDb : Instance.DesignDb;
            sqlBase.ExecuteQuery($"declare @sql nvarchar(max);set @sql = {saveSql.Quote()}exec {targetapplied}sp_executesql @sql;", out execresult);
            if (!string.IsNullOrWhiteSpace(execresult))
            {
              sbr.Append("<tr><td>drop " + targetapplied + "." + viewName + "</td><td>" + execresult + "</td></tr>");
              thereisanerror = true;
            }
          }
        }
        // A view is created only when no drop for it failed; its source, with verbs expanded, runs
        // through sp_executesql of the chosen database.
        if (Action == "create" && !thereisanerror)
        {
          saveSql = $"declare @sql nvarchar(max);set @sql = {viewSql.Quote()}exec {viewDb}sp_executesql @sql;";
          sqlBase.ExecuteQuery(saveSql, out execresult);
          if (!string.IsNullOrWhiteSpace(execresult))
          {
            sbr.Append("<tr><td>" + viewCatalog + "." + viewName + ":</td><td>" + execresult + "</td></tr>");
            thereisanerror = true;
          }
          else if (viewIds != "data")
          {
            // A view that feeds a cached list makes the matching Instance cache reload at once, so
            // the running session sees the new definition. This is skipped when building "data"
            // views for another catalog.
            if (!string.IsNullOrEmpty(velravexView.List))
            {
              switch (velravexView.List.ToLower())
              {
                case "dossiers":
                  Instance.ReloadDossiers(false);
                  break;
                case "fielddefinitions":
                case "tabledefinitions":
                case "servicedefinitions":
                case "viewdefinitions":
                  Instance.ReloadDataDictionary();
                  break;
                case "users":
                  Instance.ReloadUsers(true);
                  break;
                case "fileextensions":
                  Instance.FileExtensions = sqlBase.RetrieveObjects<FileExtension>("SELECT * from " + Instance.DesignDb + "bestandsformaten");
                  break;
                case "faseringen":
                  Instance.Faseringen.Clear();
                  Instance.Faseringen = sqlBase.RetrieveObjects<Fasering>("SELECT * from " + Instance.DataDb + "a9faseringen");
                  break;
                case "ribbons":
                  Instance.ReloadRibbon(true);
                  break;
              }
              // done counts views that carry a list name, whether or not that name has a case
              // above.
              done++;
            }
          }
          // A view created WITH SCHEMABINDING can carry indexes, so its indexes are rebuilt here.
          // tabelId -1 leaves table indexes alone and progress=false keeps the reindex from
          // touching the bar.
          if (viewSql.ToLower().Contains("with schemabinding"))
          {
            execresult = ReIndexDatabases(-1,velravexView.ViewId, "progress=false");
            if (!string.IsNullOrWhiteSpace(execresult))
            {
              sbr.Append("<tr><td>" + viewCatalog + "." + viewName + ":</td><td>" + execresult + "</td></tr>");
              thereisanerror = true;
            }
          }
        }
        // With break set, the run stops at the first view that reports an error.
        if (breaking && thereisanerror)
        {
          break;
        }
      }
      // Only a full, error-free create of every view also rebuilds the company and user temporary
      // tables; thereisanerror here reflects the last view processed.
      if (!breaking && !thereisanerror && Action == "create")
      {
        if (string.IsNullOrWhiteSpace(viewIds))
        {
          CreateOurTables("");
          CreateMyTables("");
        }
      }


      // Only the run that opened the bar closes it and echoes the error table; nested and
      // practice-database runs leave this to their caller.
      if (withProgress && taskId == 4545)
      {
        Instance.ClearProgress?.Invoke(taskId, ProgressBarType.End);
        velravexLayout.EchoResponse(parent.hWnd, "ashtml", sbr.Length > 0 ? "<table width=100%>" + sbr.ToString() + "</Table>" : "", "MaintainViews", done, true);
      }
      return sbr.ToString();
    }

    /// <summary>
    /// Creates or alters the SQL functions stored in a8function, first those marked for the data
    /// database and then, when the design database is a different one, those marked for design. An
    /// existing function gets its CREATE turned into ALTER so its permissions and dependents stay
    /// in place. With stopOnerror the text gathered so far is returned at the first failure.
    /// </summary>
    [EvalMethod]
    public string MakeFunctions(bool stopOnerror, bool eraseNotNeeded, string functionIds = "")
    {
      string exclude = string.Empty;
      string query = string.Empty;
      DataTable dt;
      StringBuilder sbr = new StringBuilder();

      // functionIds narrows both passes to the listed function ids.
      if (!string.IsNullOrEmpty(functionIds))
      {
        exclude = " AND f.functionid IN (" + functionIds + ")";
      }
      dt = sqlBase.RetrieveDataTable("select * from " + Instance.DesignDb + "a8function f WHERE f.datadb=1 " + exclude + " order by f.serie", 40);
      List<DatabaseObject> pruid = sqlBase.GetDatabaseObjects(3, new List<string> { Instance.DataCatalog }, "");
      string createfun;
      bool found;
      foreach (DataRow r in dt.Rows)
      {
        string functionName = (string)r["function"];
        createfun = (string)r["sqlserver"];
        found = pruid.FirstOrDefault(f => f.objectname == functionName) != null;
        if (found)
        {
          // The data pass replaces uppercase "CREATE ", the design pass below lowercase "create ",
          // so each stored text must use the matching case for the switch to ALTER to take effect.
          createfun = createfun.Replace("CREATE ", "ALTER ");
        }
        sqlBase.ExecuteQuery(createfun, out query);
        if (!string.IsNullOrWhiteSpace(query))
        {
          sbr.Append(functionName + ": " + query);
          if (stopOnerror)
          {
            return sbr.ToString();
          }
        }
      }

      if (Instance.DesignDb != Instance.DataDb)
      {
        dt = sqlBase.RetrieveDataTable("select * from " + Instance.DesignDb + "a8function f WHERE designdb=1 " + exclude + " order by serie", 40);
        pruid = sqlBase.GetDatabaseObjects(3, new List<string> { Instance.DesignDb.Replace(".dbo.", "") }, "");
        foreach (DataRow r in dt.Rows)
        {
          string functionName = (string)r["function"];
          createfun = (string)r["sqlserver"];
          found = pruid.FirstOrDefault(f => f.objectname == functionName) != null;
          if (found)
          {
            createfun = createfun.Replace("create ", "alter ");
          }
          sqlBase.ExecuteQuery(createfun, out query);
          if (!string.IsNullOrWhiteSpace(query))
          {
            sbr.Append(functionName + ": " + query);
            if (stopOnerror)
            {
              return sbr.ToString();
            }
          }
        }
      }
      return sbr.ToString();
    }

    /// <summary>
    /// Materialises every view with Temperary 40 once per company into a local temporary table
    /// named after the view plus the company id, then adds the indexes defined for that view. Local
    /// temporary tables live only as long as the session that created them.
    /// </summary>
    public void CreateOurTables(string viewName = "")
    {
      // maakt tijdelijke tabellen per bedrijf uit de views met indexen
      string query = string.Empty;

      List<ViewDefinition> vls = new List<ViewDefinition>();
      if (string.IsNullOrEmpty(viewName))
      {
        vls = Instance.ViewDefinitions.Where(v => v.Temperary == 40).ToList();
      }
      else
      {
        vls = Instance.ViewDefinitions.Where(v => v.Temperary == 40 && v.Name == viewName).ToList();
      }


      // With a view name given the index list is narrowed by a LIKE on the name, and the loop
      // below then keeps only the rows whose viewid matches the view being built.
      DataTable indexi = sqlBase.RetrieveDataTable($"select v.viewid, indexid, uniek, geclusterd, velden, naam from {Instance.DesignDb}a8index vi " +
                                                   $"inner join {Instance.DesignDb}a8view v on vi.viewid=v.viewid " +
                                                   $"where tijdelijk = 40 {(viewName=="" ? "" :" and naam like '%"+viewName + "%'")} order by vi.indexnummer", 40);
      string indexErrors = null;
      foreach (ViewDefinition velravexView in vls)
      {
        foreach (Company company in Instance.CompanyList)
        {
          // Local temporary tables are kept in tempdb, so the previous copy is removed by that
          // name before SELECT INTO builds it again. Errors from the build are logged and the
          // indexes are still attempted.
          sqlBase.ExecuteQuery($"DROP TABLE IF EXISTS tempdb.dbo.#{velravexView.Name}{company.CompanyId}", "", true);
          sqlBase.ExecuteQuery($"select * into #{velravexView.Name}{company.CompanyId} from {velravexView.Name}({company.CompanyId})", out query);
          if (!string.IsNullOrWhiteSpace(query))
          {
            Logger.Error(query, "error creating our tables");
          }

          foreach (DataRow r in indexi.WhereClause($"viewid = {velravexView.ViewId} ").Rows)
          {
            // Index names are "myi" plus the index id. For example index 17, unique and not
            // clustered, on "dossierid" becomes CREATE UNIQUE INDEX myi17 ON #view3(dossierid) for
            // company 3.
            sqlBase.ExecuteQuery("CREATE " + ((int)r["uniek"] == 1 ? "UNIQUE " : "") + " " + ((int)r["geclusterd"] == 1 ? "CLUSTERED " : "") + " " +
                          $" INDEX myi{(int)r["indexid"]} ON #{velravexView.Name}{company.CompanyId}({r["velden"]})", out indexErrors);
            if (!string.IsNullOrWhiteSpace(indexErrors))
            {
              Logger.Error(indexErrors, "error creating index on our tables");
            }
          }
        }
      }
    }

    /// <summary>
    /// Does the same as CreateOurTables for views with Temperary 60, but once for the current user:
    /// each view is called with UserId and stored as a temporary table named after the view alone.
    /// </summary>
    public void CreateMyTables(string viewName = "")
    {
      // maakt tijdelijke tabellen voor de gebruiker uit de views met indexen

      List<ViewDefinition> vls = new List<ViewDefinition>();
      if (string.IsNullOrEmpty(viewName))
      {
        vls = Instance.ViewDefinitions.Where(v => v.Temperary == 60).ToList();
      }
      else
      {
        vls = Instance.ViewDefinitions.Where(v => v.Temperary == 60 && v.Name == viewName).ToList();
      }


      DataTable indexi = sqlBase.RetrieveDataTable($"select v.viewid, indexid, uniek, geclusterd, velden, naam from {Instance.DesignDb}a8index vi " +
                                                   $"inner join {Instance.DesignDb}a8view v on vi.viewid=v.viewid where tijdelijk = 60 order by vi.indexnummer", 40);
      string errors2 = null;
      foreach (ViewDefinition velravexView in vls)
      {
        sqlBase.ExecuteQuery("DROP TABLE IF EXISTS tempdb.dbo.#" + velravexView.Name, "", true);
        string errors = string.Empty;

        // Failures are only logged, so a view that cannot be built still has its index statements
        // tried and logged in turn.
        sqlBase.ExecuteQuery($"select * into #{velravexView.Name} from {velravexView.Name}({Instance.UserId})", out errors);
        if (!string.IsNullOrWhiteSpace(errors))
        {
          Logger.Error(errors, "error creating my tables");
        }

        foreach (DataRow r in indexi.WhereClause($"viewid = {velravexView.ViewId} ").Rows)
        {
          sqlBase.ExecuteQuery($"CREATE {((int)r["uniek"] == 1 ? "UNIQUE " : "")} {((int)r["geclusterd"] == 1 ? "CLUSTERED " : "")} " +
                        $"INDEX myi{(int)r["indexid"]} ON #{r["naam"]} ({r["velden"]})", out errors2);
          if (!string.IsNullOrWhiteSpace(errors2))
          {
            Logger.Error(errors2, "error creating index on my tables");
          }
        }
      }
    }
    /// <summary>
    /// Rebuilds indexes from the a8index definitions. tabelId and viewId each mean 0 for all, a
    /// positive id for one, and a negative value to skip that kind. The design database is handled
    /// in the first pass and the data database in the second. In each pass the existing indexes are
    /// dropped, primary keys rebuilt, and the defined ones created; the return value lists every
    /// failed statement.
    /// </summary>
    [EvalMethod]
    public string ReIndexDatabases(int tabelId = 0, int viewId = 0, string settings = "")
    {
      Dictionary<string, object> vars = settings.ToValueDictionary(false, true);
      StringBuilder sbr = new StringBuilder();
      string errors = string.Empty;
      string sql = string.Empty;
      string tableName = string.Empty;
      string catalog = string.Empty;
      string dbprefix = string.Empty;
      bool withProgress = vars.GetAs<bool>("progress", true);
      int taskId = vars.GetAs<int>("progressid", 1772);

      CancellationToken cancel = default(CancellationToken);
      int made = 0;
      for (int j = 0; j <= 2 - 1; j++)
      {
        if (cancel.IsCancellationRequested)
        {
          break;
        }
        switch (j)
        {
          case 0:
            catalog = Instance.DesignCatalog;
            dbprefix = "design";
            tableName = Instance.DesignDb;
            break;
          case 1:
            catalog = Instance.DataCatalog;
            dbprefix = "data";
            tableName = Instance.DataDb;
            break;
        }
        DataTable tabi = null;
        DataTable xTableI = null;
        string tname = string.Empty;
        int tableprogres = 0;
        int xcount = 0;
        // Table index definitions are read for tables of the current pass's database; geclusterd
        // is forced to 0, so these indexes are never created as clustered.
        if (tabelId >= 0)
        {
          tabi = sqlBase.RetrieveDataTable("select i.indexid, i.indexnummer, uniek, 0 as geclusterd, tabel, velden from  " + Instance.DesignDb + $"a8index i " +
                                          $"inner join {Instance.DesignDb}a8tabel t ON i.tabelid = T.tabelid where [database]={dbprefix.Quote()} {(tabelId > 0 ? $" and t.tabelid={(int)tabelId}" : "")} " +
                                          $"order by t.tabel, i.indexnummer", 40);
          tableprogres = tabi.Rows.Count;
        }
        if (viewId >= 0)
        {
          // View index definitions are read only for views whose SQL contains "schema", since only
          // schema-bound views can be indexed.
          xTableI = sqlBase.RetrieveDataTable("select i.indexid, i.indexnummer, uniek, geclusterd, naam, velden from  " + Instance.DesignDb + $"a8index i " +
                                              $"inner join {Instance.DesignDb}a8view t ON i.viewid = T.viewid where [database]={dbprefix.Quote()} and CHARINDEX('schema', t.sqlserver) > 0 {(viewId > 0 ? $" and t.viewid={viewId}" : "")} order by t.naam, i.indexnummer", out errors, 40);
          xcount = xTableI.Rows.Count;
        }
        // Under the default id 1772 each pass opens its own bar sized to the definitions found;
        // its token is what the loops below check.
        if (withProgress && taskId == 1772 && tableprogres + xcount > 0)
        {
          cancel = Instance.SetProgress?.Invoke(taskId, ProgressBarType.Marquee, tableprogres + xcount, "Indexeren " + dbprefix, true) ?? default(CancellationToken);
        }
        made = 0;
        if (tableprogres > 0)
        {
          // With a single table the scan of existing indexes is limited to that table's name;
          // First throws when the id is not among the table definitions.
          if (tabelId > 0)
          {
            tname = Instance.TableDefinitions.First(t => t.TableId == tabelId).Table;
          }
          // Heaps appear in sys.indexes with a NULL name, so the filter leaves only real indexes.
          DataTable sysi = sqlBase.RetrieveDataTable($"select st.name as tablename, si.name as indexname, is_primary_key  from {catalog}.sys.indexes si " +
                                                     $"inner  join {catalog}.sys.tables st on si.object_id = st.object_id   where si.name is not null  " + (string.IsNullOrEmpty(tname) ? "" : " and st.name = '" + tname + "'"), 40);
          foreach (DataRow r in sysi.Rows)
          {
            if (cancel.IsCancellationRequested)
            {
              sbr.AppendLine(sql + ": Canceled");
              break;
            }
            errors = string.Empty;
            // A primary key index is rebuilt with ALTER INDEX REBUILD because DROP INDEX cannot
            // remove the index behind a PRIMARY KEY constraint; every other index is dropped.
            if ((bool)r["is_primary_key"])
            {
              sql = "ALTER INDEX " + (string)r["indexname"] + " ON " + tableName + (string)r["tablename"] + " REBUILD";
            }
            else
            {
              sql = "DROP INDEX " + (string)r["indexname"] + " ON " + tableName + (string)r["tablename"];
            }
            sqlBase.ExecuteQuery(sql, out errors);
            if (!string.IsNullOrWhiteSpace(errors))
            {
              sbr.AppendLine(sql + ": " + errors);
            }
          }
          foreach (DataRow r in tabi.Rows)
          {
            if (cancel.IsCancellationRequested)
            {
              sbr.AppendLine(sql + ": Canceled");
              break;
            }
            // The name is "ntx" plus the index number padded to two digits, an underscore and the
            // index id; for example number 3 and id 57 give ntx03_57.
            string postfix = ((int)r["indexnummer"]).ToString().PadLeft(2, '0') + "_" + ((int)r["indexid"]).ToString();
            sql = "CREATE " + ((int)r["uniek"] == 1 ? "UNIQUE " : "") + " " + ((int)r["geclusterd"] == 1 ? "CLUSTERED " : "") + " INDEX ntx" + postfix +
                               $" ON {tableName}{(string)r["tabel"]} ({r["velden"]})";
            sqlBase.ExecuteQuery(sql, out errors);
            if (!string.IsNullOrWhiteSpace(errors))
            {
              sbr.AppendLine(sql + ": " + errors);
            }
            else
            {
              made++;
            }
            if (withProgress && taskId == 1772)
            {
              Instance.IncrementProgress?.Invoke(taskId, ProgressBarType.Marquee, "");
            }
          }
        }
        if (xcount > 0)
        {
          string owner = string.Empty;
          if (viewId > 0)
          {
            owner = sqlBase.RetrieveScalar<string>($"select naam from {Instance.DesignDb}a8view where viewid={viewId}");
          }
          DataTable sysi = sqlBase.RetrieveDataTable($"select st.name as viewname, si.name as indexname, is_primary_key  from {catalog}.sys.indexes si " +
                                                     $"inner  join {catalog}.sys.views st on si.object_id = st.object_id   where si.name is not null  " + (string.IsNullOrEmpty(owner) ? "" : " and st.name = '" + owner + "'"), 40);
          foreach (DataRow r in sysi.Rows)
          {
            if (cancel.IsCancellationRequested)
            {
              sbr.AppendLine(sql + ": Canceled");
              break;
            }
            errors = string.Empty;
            // Every named index on views in this catalog, or on the one view when viewId is
            // positive, is dropped before the defined ones are created.
            sql = "DROP INDEX " + (string)r["indexname"] + " ON " + tableName + (string)r["viewname"];
            sqlBase.ExecuteQuery(sql, out errors);
            if (!string.IsNullOrWhiteSpace(errors))
            {
              sbr.AppendLine(sql + ": " + errors);
            }
          }
          foreach (DataRow r in xTableI.Rows)
          {
            if (cancel.IsCancellationRequested)
            {
              sbr.AppendLine(sql + ": Canceled");
              break;
            }
            // The definitions come in indexnummer order and the loop stops at the first failed
            // create, because SQL Server requires a view's first index to be unique clustered
            // before any other index can be added.
            sql = "CREATE " + ((int)r["uniek"] == 1 ? "UNIQUE " : "") + " " + ((int)r["geclusterd"] == 1 ? "CLUSTERED " : "") +
               $" INDEX myi{(int)r["indexid"]}" +
               $" ON {tableName}{(string)r["naam"]} ({r["velden"]})";
            sqlBase.ExecuteQuery(sql, out errors);
            if (!string.IsNullOrWhiteSpace(errors))
            {
              sbr.AppendLine(sql + ": " + errors);
              break;
            }
            made++;
            if (withProgress && taskId == 1772)
            {
              Instance.IncrementProgress?.Invoke(taskId, ProgressBarType.Marquee, "");
            }
          }
        }

        if (withProgress && taskId == 1772 && tableprogres + xcount > 0)
        {
          Instance.ClearProgress?.Invoke(taskId, ProgressBarType.End);
        }
      }
      // made is reset at the start of each pass, so the total in the alert is the count from the
      // data pass.
      if (withProgress)
      {

        if (sbr.Length > 0)
        {
          ((Form)parent.Me).BeginInvoke(new MethodInvoker(() =>
          {
            utility.AlertShow($"Er zijn fouten bij het herindexeren, lees klembord (In totaal {made} indexen gemaakt)", "Datadictionary", "", "error");
          }));
        }
        else {
          ((Form)parent.Me).BeginInvoke(new MethodInvoker(() => {  }));
        }
      }
      return sbr.ToString();
    }

    /// <summary>
    /// Brings a table in line with its definition while keeping its rows. Without a drop statement
    /// it only creates the table; an empty table is dropped and created again; a table with rows is
    /// copied into a new "A0" table, checked by row count, dropped, and replaced by the copy
    /// through a rename. The outcome is shown as an error or status alert.
    /// </summary>
    [EvalMethod]
    public void RebuildTable(int tableId, string settings = "")
    {
      TableDefinition tabelx = Instance.TableDefinitions.FirstOrDefault(t => t.TableId == tableId);

      string query = string.Empty;

      string errormessage = string.Empty;
      Dictionary<string, object> vars = settings.ToValueDictionary(false, true);
      bool withProgress = vars.GetAs<bool>("progress", true);
      if (tabelx == null)
      {
        errormessage = $"Tabel met id {tableId} is onbekend";
      }
      else
      {

        Dictionary<string, string> result = GetMaintenanceSqlDictionary(tableId, settings);

        string targetdatabase = tabelx.DataBase == "data" ? "" : (tabelx.DataBase == "intern" ? Instance.InternDb : Instance.DesignDb);
        string createstatement = result.GetAs<string>("createstatement");
        string dropsql = result.GetAs<string>("dropstatement", "");

        if (string.IsNullOrWhiteSpace(dropsql))
        {
          sqlBase.ExecuteQuery(createstatement, out errormessage);
        }
        else
        {
          // is tabel leeg?
          DataTable xz = sqlBase.RetrieveDataTable($"SELECT {tabelx.KeyField} FROM {tabelx.DbDbo}{tabelx.Table}", out errormessage, 40);
          // i holds the number of rows now in the table, and decides between the simple and the
          // copying rebuild.
          int i = string.IsNullOrEmpty(errormessage) ? xz.Rows.Count : 0;
          if (i == 0)
          {
            // geen gedoe drop maar standaard aanmk
            sqlBase.ExecuteQuery(dropsql, out errormessage);
            sqlBase.ExecuteQuery(createstatement, out errormessage);
          }
          else
          {// wel rows dan rebuild
            // A TOP 1 select of the full field list proves that every column the copy needs exists
            // before any new table is made.
            string veldenlijst = result.GetAs<string>("veldlijst");
            string overslaan = result.GetAs<string>("targetdatabase");

            //test of alle velden aanwezig zijn 
            xz = sqlBase.RetrieveDataTable($"SELECT TOP 1 {veldenlijst} FROM {tabelx.DbDbo}{tabelx.Table}", out errormessage, 40);
            if (!string.IsNullOrEmpty(errormessage))
            {
              errormessage = $"Velden niet (allemaal) aanwezig: {errormessage}";
            }
            else
            {
              // The staging table's name is the table name with "A0" inserted after the prefix
              // from "targetdatabase"; for example prefix "data.dbo." and table "klant" give
              // "data.dbo.A0klant".
              sqlBase.ExecuteQuery(createstatement.Replace(overslaan + tabelx.Table, overslaan + "A0" + tabelx.Table), out errormessage);
              if (!string.IsNullOrEmpty(errormessage))
              {
                errormessage = $"Create {overslaan + "A0" + tabelx.Table} mislukt: {errormessage}";
              }
              else
              {
                // kopieer de regels naar een wachttabel
                query = GetOneMaintenanceSql("insertstatement", tableId, "targetprefix=A0");
                // insertstatement with targetprefix=A0 copies the rows into the staging table, and
                // the copied count must equal the row count read earlier before the existing table
                // may be dropped.
                int cpy = sqlBase.ExecuteQuery(query, out errormessage);

                // check of telling goed is
                if (!string.IsNullOrEmpty(errormessage))
                {
                  errormessage = $"Kopieren naar {overslaan + "A0" + tabelx.Table} is mislukt: {errormessage}";
                } else if (cpy != i)
                {
                  errormessage = $"Kopieren naar {overslaan}A0{tabelx.Table} ging fout: {cpy} ipv {i} regels";
                } else
                {
                  sqlBase.ExecuteQuery(result.GetAs<string>("dropstatement"), out errormessage);
                  if (!string.IsNullOrEmpty(errormessage))
                  {
                    // When the drop fails the staging table is removed again so the next attempt
                    // starts clean. For a "being referenced by object" error the text after "by
                    // object" is shown with quotes and dots removed, naming the object that holds
                    // on to the table.
                    if (errormessage.Contains("being referenced by object"))
                    {
                      string obj = errormessage.Split(new string[] { "by object" }, StringSplitOptions.None)[1].Replace("'", "").Replace(".", "");
                      errormessage = $"Droppen {tabelx.Table} is mislukt, wordt gebruikt in  {obj}";
                      string ignore = string.Empty;
                      sqlBase.ExecuteQuery($"DROP TABLE {overslaan}A0{tabelx.Table}", out ignore);
                    }
                    else
                    {
                      errormessage = $"Droppen {tabelx.Table} is mislukt: {errormessage}";
                      string ignore = string.Empty;
                      sqlBase.ExecuteQuery($"DROP TABLE {overslaan}A0{tabelx.Table}", out ignore);
                    }
                  }
                  else
                  {
                    // The rename runs in the table's own catalog, since sp_rename works in the
                    // current database; afterwards the defined indexes are built for this table
                    // only, with views skipped (-1) and no progress.
                    sqlBase.ExecuteQuery($"USE {tabelx.Catalog}; Exec sp_rename {("A0" + tabelx.Table).Quote()},{tabelx.Table.Quote()}", out errormessage);
                    if (!string.IsNullOrEmpty(errormessage))
                    {
                      errormessage = $"Hernoemen naar {overslaan}{tabelx.Table} is mislukt: {errormessage}";
                    }
                    ReIndexDatabases(tabelx.TableId, -1, "progress=false");
                  }
                }
              }
            }
          }
        }
      }
      if (!string.IsNullOrWhiteSpace(errormessage))
      {
        ((Form)parent.Me).BeginInvoke(new MethodInvoker(() =>
        {
          utility.AlertShow(errormessage, $"(re)Build {tableId}", "", "error");
        }));
      }
      else if (withProgress)
      {
        ((Form)parent.Me).BeginInvoke(new MethodInvoker(() =>
        {
          utility.AlertShow("tabel is opnieuw gedefinieerd", $"(re)Build {tableId}", "", "status");
        }));
      }
    }

    /// <summary>
    /// Derives characteristics for the dossiers of a group and stores them in dozkenmerk; only
    /// "klanten" is handled. For each dossier every applicable source query runs with the dossier's
    /// values filled in, and its result becomes name and value pairs that are inserted and also
    /// kept as variables for later sources of the same dossier. A source that fails once is skipped
    /// for all remaining dossiers.
    /// </summary>
    [EvalMethod]
    public void Bronnen2Kenmerken(string kenmerkgroep, int id = 0, string settings = "")
    {
      string dbPrefix = "do";
      DataTable dt = null;
      DataTable bronnen = null;
      List<int> skipId = new List<int>();
      StringBuilder errorList = new StringBuilder();
      int aantal = 0;
      switch (kenmerkgroep)
      {
        case "klanten":
          // Existing characteristic rows of all group 10 models are removed first, so each run
          // rebuilds them completely.
          sqlBase.ExecuteQuery("delete from " + dbPrefix + "zkenmerk from dozkenmerk " +
                               "inner join " + Instance.DesignDb + "a9model m on dozkenmerk.modelid = m.modelid where m.groepid = 10", "", true);
          dt = sqlBase.RetrieveDataTable(string.Format("select d.dossierid, d.dossier, f.modelid, f.groep, f.onderwerpid, f.groepid from dossier d inner join a9faseringen f " +
                                                       "on d.faseringid=f.faseringid where f.groepid=10"), 40);
          bronnen = sqlBase.RetrieveDataTable("select * from " + Instance.DesignDb + "inkenmerkbron where modelid = -1 or modelid in (select modelid from " + Instance.DesignDb + "a9model where groepid=10)", 40);
          break;
      }

      int n = dt.Rows.Count;
      double onemock = 0;
      CancellationToken cancel = Instance.SetProgress?.Invoke(Task.CurrentId, ProgressBarType.Marquee, 100, "Kenmerken", true) ?? default(CancellationToken);
      foreach (DataRow r in dt.Rows)
      {
        if (cancel.IsCancellationRequested)
        {
          break;
        }
        Dictionary<string, object> derivedVars = new(StringComparer.CurrentCultureIgnoreCase)
        {
          { "dossierid", (int)r["dossierid"] },

        };
        onemock++;
        // Progress is a percentage of dossiers done; for example the 25th of 200 dossiers reports
        // 12.
        Instance.InformProgress?.Invoke(Task.CurrentId, ProgressBarType.Marquee, Convert.ToInt32((onemock / n) * 100), "");
        foreach (DataRow br in bronnen.Rows)
        {
          if (cancel.IsCancellationRequested)
          {
            break;
          }

          // A source applies when its modelid is negative or equals the dossier's model and it has
          // not failed before; a non-empty "als" condition must then also pass DisplayAllowed for
          // this window.
          bool gaDoen = ((int)br["modelid"] < 0 || (int)r["modelid"] == (int)br["modelid"]) && !skipId.Contains((int)br["kenmerkbronid"]);
          string als = br["als"].NullDefaultString();
          if (gaDoen && !string.IsNullOrEmpty(als))
          {
            gaDoen = velravexLayout.DisplayAllowed(als, parent.hWnd);
          }

          if (gaDoen)
          {

            // Variables fill first, so the source can use dossierid and any characteristic found
            // earlier for this dossier, and verbs are expanded afterwards.
            string vc = Instance.ReplaceVerbs(((string)br["bron"]).ReplaceVariables(derivedVars), parent.hWnd);

            Dictionary<string, object> resultNames = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);

            DataTable result;
            string errors;
            result = sqlBase.RetrieveDataTable(vc, out errors, 40);
            if (!string.IsNullOrWhiteSpace(errors))
            {
              skipId.Add((int)br["kenmerkbronid"]);
              errorList.Append($"<tr><td>{br["kenmerkbronid"]}</td><td>:&nbsp;</td><td>{errors}</td></tr>");

            }
            else
            {
              if (result.Rows.Count > 0)
              {
                // vormid 0 takes the first row's columns as names and values; 1 takes each row's
                // first column, lowercased, as name and its second column as value; 2 stores the
                // distinct integers of the first column as one comma list under that column's
                // name. For example vormid 1 rows (Type, A) and (Size, 3) give type=A and size=3;
                // any other vormid stores nothing.
                switch ((int)br["vormid"])
                {
                  case 0:
                    resultNames = result.Rows[0].ToDictionary("");
                    break;
                  case 1:
                    foreach (DataRow rt in result.Rows)
                    {
                      resultNames.Add(rt[result.Columns[0].ColumnName].ToString().ToLower(), rt[result.Columns[1].ColumnName]);
                    }
                    break;
                  case 2:
                    resultNames.Add(result.Columns[0].ColumnName.ToLower(), result.ToDistinctList<int>(result.Columns[0].ColumnName).ToCsvString(","));
                    break;
                }

                if (resultNames.Count > 0)
                {
                  foreach (KeyValuePair<string, object> oneKeyValuePair in resultNames)
                  {
                    // The stored name is the source prefix, a dash and the key, for example prefix
                    // "fin" and key "type" give "fin-type". A null value falls back to the
                    // source's alsleeg, and blank results are not stored.
                    string veldnaam = (string)br["prefix"] + "-" + oneKeyValuePair.Key;
                    string resultString = (oneKeyValuePair.Value ?? br["alsleeg"]).ToString();
                    if (!string.IsNullOrWhiteSpace(resultString))
                    {
                      derivedVars.Add(veldnaam, resultString);
                      // A missing OCR priority is stored as 2.
                      sqlBase.ExecuteQuery("insert into dozkenmerk(dossierid, kenmerk, inhoud, bronid, onderwerpid, modelid, ocrprioriteitid) values (" +
                                              $"{r["dossierid"]},{veldnaam.Quote()},{resultString.Quote()},{br["kenmerkbronid"]},{r["onderwerpid"]},{r["modelid"]}, {br["ocrprioriteitid"].NullDefaultInt(2)})", "", true);
                    }
                  }
                }
              }
            }
          }
        }
        aantal++;
      }
      Instance.ClearProgress?.Invoke(Task.CurrentId, ProgressBarType.End);
      if (errorList.Length > 0)
      {
        velravexLayout.EchoResponse(parent.hWnd, "ashtml", errorList.Length > 0 ? "<table width=100%>" + errorList.ToString() + "</Table>" : "", "Bronnen2Kenmerken(" + kenmerkgroep + ")", aantal, false);
      }
    }
    /// <summary>
    /// Builds the SQL of a characteristics view with one column per distinct characteristic name,
    /// stores it in the a8view row of that group, and for "clients" recreates view 811 at once. It
    /// returns false when there are no characteristics and otherwise true only when the stored
    /// definition updated exactly one row.
    /// </summary>
    [EvalMethod]
    public bool MakeDossierKenmerkenView(string kenmerkgroep)
    {
      StringBuilder extraFields = new StringBuilder();
      StringBuilder extraJoins = new StringBuilder();
      List<string> kenmerkenNames = new List<string>();
      int i = 0;
      string errors = string.Empty;
      switch (kenmerkgroep)
      {
        case "clients":
          kenmerkenNames = sqlBase.RetrieveDataTable("SELECT distinct kenmerk from " + Instance.DataDb + "dozkenmerk inner join " + Instance.DesignDb + "a9model m on dozkenmerk.modelid = m.modelid where m.groepid = 10", 40).ToList<string>("kenmerk");
          break;
      }
      if (kenmerkenNames.Count == 0)
      {
        return false;
      }

      foreach (string kenmerk in kenmerkenNames)
      {
        i++;
        // Each name gets its own alias and left join. For names a and b this yields columns
        // w1.inhoud as [a] and w2.inhoud as [b], with an empty string when a dossier lacks the
        // value. The empty string is written as four quotes because the whole SQL ends up inside a
        // quoted literal in the update below.
        extraFields.Append($",{Environment.NewLine} isnull(w{i}.inhoud, '''') as [{kenmerk}]");
        extraJoins.Append($"{Environment.NewLine} left join dozkenmerk w{i} on w{i}.dossierid = d.dossierid and w{i}.kenmerk = '{kenmerk.Quote()}'");
      }
      string customSql = "SELECT d.dossierid" + extraFields.ToString() + " FROM dossiersonderhanden d " + extraJoins.ToString();
      switch (kenmerkgroep)
      {
        case "clients":

          // i is reused for the affected row count, which decides the return value, and the view
          // is recreated only when the update reported no error.
          i = sqlBase.ExecuteQuery("UPDATE " + Instance.DesignDb + "a8view SET sqlserver='alter view klantkenmerken as (" + customSql + " WHERE d.groepid = 10)' where viewid=811", out errors);
          if (string.IsNullOrWhiteSpace(errors))
          {
            MaintainViews("create", "811");
          }
          break;
        case "work":

          sqlBase.ExecuteQuery("update " + Instance.DesignDb + "a8view set sqlserver='alter view werkkenmerken as (" + (customSql + " WHERE d.groepid = 10").Quote() + ") where viewid=812");
          break;
        case "company":

          sqlBase.ExecuteQuery("update " + Instance.DesignDb + "a8view set sqlserver='alter view bedrijfskenmerken as (" + (customSql + " WHERE d.groepid = 10").Quote() + ") where viewid=813");
          break;
      }
      return i == 1;
    }
    /// <summary>
    /// Fills open checklist items (list 2, with a knowledge variable and an empty result) from the
    /// clients' characteristics view, optionally for one process step only. Per dossier every open
    /// item is resolved through GetKlantKenmerkResultaat, and the updates for that dossier run
    /// together as one batch.
    /// </summary>
    [EvalMethod]
    public string fillInKlantKenmerken(int processtapid)
    {
      DataTable dt = sqlBase.RetrieveDataTable("select * from klantkenmerken where dossierid in (select distinct checklistvanid from tkchecklist cl inner join Design.Dbo.inprocesstap cp on cl.processtapid = cp.processtapid  where listid = 2 and cp.kennisvariabele > '' and resultaat='')", 40);

      if (dt == null)
      {
        return "error: geen klantkenmerken";
      }
      DataTable checklist = sqlBase.RetrieveDataTable("select cl.checklistid, cl.checklistvanid as dossierid, cp.rubriekid, cp.kennisvariabele, cl.voortgangsmelding, cl.resultaat, cl.statusid, cp.onderhandenvariabele, cp.onderhandenrubriekid  from tkchecklist cl inner join " + Instance.DesignDb + "inprocesstap cp on cl.processtapid=cp.processtapid where "
                                                      + (processtapid == 0 ? "" : $"cp.processtapid={processtapid} and ") + "  listid=2 and cp.kennisvariabele  > '' and resultaat='' order by cl.checklistid", out _, 40);

      foreach (DataRow r in dt.Rows)
      {
        Dictionary<string, object> d = r.ToDictionary("");
        List<string> querjes = new List<string>();
        DataTable localCheck = checklist.WhereClause($"dossierid={d.GetAs<int>("dossierid")}");
        foreach (DataRow d2 in localCheck.Rows)
        {
          Tuple<int, string> justReadValue = GetKlantKenmerkResultaat(d2.GetAs<string>("kennisvariabele"), d2.GetAs<int>("dossierid"), d2.GetAs<int>("rubriekid"), d);
          // When the knowledge variable yields nothing and the item has a work-in-progress
          // variable, that one is read instead; its value goes to voortgangsmelding with status 47
          // and the result stays empty.
          if (string.IsNullOrEmpty(justReadValue.Item2) && !string.IsNullOrEmpty(d2.GetAs<string>("onderhandenvariabele")))
          {
            justReadValue = GetKlantKenmerkResultaat(d2.GetAs<string>("onderhandenvariabele"), d2.GetAs<int>("dossierid"), d2.GetAs<int>("onderhandenrubriekid"), d);
            querjes.Add($"update tkchecklist set voortgangsmelding={justReadValue.Item2.Quote()}, statusid=47 where checklistid={d2.GetAs<int>("checklistid")}");
          }
          else
          {
            querjes.Add($"update tkchecklist set resultaat={justReadValue.Item2.Quote()}, statusid={justReadValue.Item1} where checklistid={d2.GetAs<int>("checklistid")}");
          }
        }
        sqlBase.ExecuteQueriesSafely(querjes, "", true);
      }
      return "";
    }

    /// <summary>
    /// Resolves one checklist variable to a status id and display text. A variable of the form
    /// "afspraaksoort-name" takes the latest appointment of that type for the dossier; "document",
    /// "bericht" and "formulier" give status 0 and no text; any other variable is looked up as a
    /// key in the dossier's characteristics.
    /// </summary>
    private Tuple<int, string> GetKlantKenmerkResultaat(string variabele, int dossierid, int rubriekid, Dictionary<string, object> kenmerkdict)
    {
      int velravexProcessStatusId = 0;
      string result = string.Empty;
      DataTable dtx;
      switch (variabele.Split('-')[0].ToLower())
      {
        case "afspraaksoort":
          dtx = sqlBase.RetrieveDataTable("select startdatum, toestandid from tkafspraak af inner join tkagenda ag on af.afspraakid=ag.afspraakid " +
                                          " inner join " + Instance.DesignDb + "inafspraaksoort s on af.soortafspraakid=s.soortid " +
                                          $" where ag.dossierid={dossierid} and s.soortafspraak={variabele.Split('-')[1].Quote()} order by startdatum desc");
          if (dtx == null || dtx.Rows.Count == 0)
          {
            result = "";
            velravexProcessStatusId = 0;
          }
          else
          {
            // The text is the appointment's start date as day, abbreviated month and year in the
            // current culture. The appointment state sets the status: 1 or 2 give 37, 7 or 9 give
            // 2, 8 gives 41, and anything else stays 0.
            result = dtx.Rows[0].GetAs<DateTime>("startdatum", default(DateTime)).ToString("d MMM yyyy");
            switch (dtx.Rows[0].GetAs<int>("toestandid", 0))
            {
              case 1:
              case 2:
                velravexProcessStatusId = 37;
                break;
              case 7:
              case 9:
                velravexProcessStatusId = 2;
                break;
              case 8:
                velravexProcessStatusId = 41;
                break;
            }
          }
          break;
        case "document":
          break;
        case "bericht":
          break;
        case "formulier":
          break;
        default:
          // A known characteristic with a value gives status 40, a known one without a value 41,
          // and an unknown name 20 with empty text.
          if (kenmerkdict.ContainsKey(variabele))
          {
            result = kenmerkdict.GetAs<string>(variabele);
            if (!string.IsNullOrEmpty(result))
            {
              velravexProcessStatusId = 40;
            }
            else
            {
              velravexProcessStatusId = 41;
            }
          }
          else
          {
            velravexProcessStatusId = 20;
          }
          break;
      }
      return new Tuple<int, string>(velravexProcessStatusId, result);
    }

    [EvalMethod]
    public void StatusClick(int fieldId, string referencedField, string key, string comboId, string mouseButton)
    {

      FieldDefinition velravexField = Instance.FieldDefinitions.FirstOrDefault(f => f.FieldId == fieldId);
      if (velravexField == null)
      {
        utility.AlertShow($"ongeldig veldid {fieldId}", "", "", "error");
      }
      else
      {
        IEnumerable<ComboItem> entries = Instance.ComboLists.Where(o => o.ListName == comboId);
      }
    }
    /// <summary>
    /// Synchronises the a8viewveld rows of a view with the columns the view returns now. One row is
    /// read from the view only to obtain its column list; columns not yet registered are inserted
    /// with veldid 0, and registered columns the view no longer has are deleted, all in a single
    /// batch. For example registered a and b against view columns b and c insert c and delete a.
    /// </summary>
    [EvalMethod]
    public void Filla8ViewVelden(int viewId)
    {
      StringBuilder SourceRows = new StringBuilder();
      string viewName = sqlBase.RetrieveScalar<string>($"select naam from {Instance.DesignDb}a8view WHERE viewid={viewId}", "");
      if (string.IsNullOrWhiteSpace(viewName))
      {
        return;
      }
      DataTable sourceData = sqlBase.RetrieveDataTable($"SELECT TOP 1 * FROM {Instance.DataDb}{viewName}", 40);
      DataTable velden = sqlBase.RetrieveDataTable($"SELECT kolomnaam FROM {Instance.DesignDb}a8viewveld where viewid={viewId}", 40);

      List<string> kolomnamen = velden.ToDistinctList<string>("kolomnaam");
      foreach (DataColumn kn in sourceData.Columns)
      {
        if (!kolomnamen.Contains(kn.ColumnName))
        {
          SourceRows.AppendLine($"INSERT INTO {Instance.DesignDb}a8viewveld(viewid, kolomnaam, veldid, definitie) values ({viewId},{kn.ColumnName.Quote()},0,'');");
        }
        kolomnamen.Remove(kn.ColumnName);
      }
      if (kolomnamen.Count > 0)
      {
        string velddelete = string.Join(",", kolomnamen.Select(v => v.ToString().Quote()));
        SourceRows.AppendLine($"DELETE FROM {Instance.DesignDb}a8viewveld WHERE viewid={viewId} and kolomnaam in ({velddelete});");
      }
      if (SourceRows.Length > 0)
      {
        sqlBase.ExecuteQuery(SourceRows.ToString(), "", true);
      }
    }

    /// <summary>
    /// Returns an empty string when the named database exists on the server and a message
    /// otherwise; an id of 0 counts as not found, and any exception becomes its message.
    /// FillPracticeDatabase treats any non-empty answer as a reason to stop.
    /// </summary>
    [EvalMethod]
    public string PracticeDatabaseExists(string targetdatabase, bool createIfNotExisting = true)
    {
      try
      {
        string errors;
        int i = sqlBase.RetrieveScalar<int>("SELECT database_id FROM sys.databases where name=" + targetdatabase.Quote(), out errors);
        if (!string.IsNullOrWhiteSpace(errors))
        {
          return errors;
        }
        if (i == 0)
        {
          if (createIfNotExisting)
          {
            return "aanmaken nog niet gemaakt";
          }
          return "niet aanwezig/gevonden";
        }
        return "";
      }
      catch (Exception e)
      {
        return e.Message;
      }
    }

    /// <summary>
    /// Checks one dossier's bookkeeping in the legacy source database. First it deletes postings
    /// without a journal and journals without postings, then it processes every obligation with
    /// gridid 2730 whose first date falls in the book year. A year Y is bounded by the strings
    /// 'Y0101' and 'Y1231'.
    /// </summary>
    [EvalMethod]
    public void CheckXPBookKeeping(int dossierid, int bookyear)
    {
      string sourcedb = "[SQL\\produktie].kopie2work.dbo.";
      sqlBase.ExecuteQuery("delete from " + sourcedb + "adjournaalpost from " + sourcedb + "adjournaalpost left join " + sourcedb + "adjournaal " +
                          "on adjournaalpost.journaalid = adjournaal.journaalid  where adjournaal.journaalid Is Null", "", true);
      sqlBase.ExecuteQuery("delete from " + sourcedb + "adjournaal from " + sourcedb + "adjournaal left join " + sourcedb + "adjournaalpost " +
                         "on adjournaalpost.journaalid = adjournaal.journaalid  where adjournaalpost.journaalpostid Is Null", "", true);
      DataTable dt = sqlBase.RetrieveDataTable($"select verplichtingid, hek from {sourcedb}adverplichting" +
                                                " where gridid = 2730 " +
                                              $"and adverplichting.dossierid = {dossierid}" +
                                                $" and eerstekeer>= '{bookyear}0101' and eerstekeer<= '{bookyear}1231' order by datum, verplichtingid", 40);
      foreach (DataRow d in dt.Rows)
      {
        ProcessXPExpense(sourcedb, d.GetAs<int>("verplichtingid"));
      }
    }
    /// <summary>
    /// For each journal linked to a forecast of this expense, a journal with status above 22 whose
    /// booking line amount equals the forecast amount and whose booking line is still unprocessed
    /// (verwerking 0) gets that line marked as processed, with one posting and the full amount.
    /// </summary>
    private void ProcessXPExpense(string sourcedb, int uitgaveId)
    {
      DataTable routes = sqlBase.RetrieveDataTable("select statusid, journaalid, pst.boekregelid, pst.verwerking, prog.prognoseid, pst.bedrag as bedr, prog.bedrag " +
                              " from " + sourcedb + "adjournaal jrn inner join " + sourcedb + "adprognose prog on jrn.prognoseid = prog.prognoseid " +
                              " left join " + sourcedb + "adboekregel pst on jrn.boekregelid = pst.boekregelid " +
                              $" where prog.factuurid={uitgaveId} or prog.verplichtingid={uitgaveId}", 40);
      List<int> prognoses = new List<int>();
      foreach (DataRow r in routes.Rows)
      {
        if (r.GetAs<int>("statusid") > 22)
        {
          if (r.GetAs<int>("boekregelid") > 0 && r.GetAs<int>("bedr") == r.GetAs<int>("bedrag"))
          {
            prognoses.Add(r.GetAs<int>("prognoseid"));
            if (r.GetAs<int>("verwerking") == 0)
            {
              sqlBase.ExecuteQuery($"update {sourcedb}adboekregel set verwerking=2, verwerkteposten=1, verwerktbedrag= {r.GetAs<int>("bedrag")} " +
                              $" where boekregelid= {r.GetAs<int>("boekregelid")}", "", true);
            }
            else if (r.GetAs<int>("statusid") == 50)
            {
              prognoses.Add(r.GetAs<int>("prognoseid"));
            }
          }
        }
      }
    }
    /// <summary>
    /// Copies every data table into the practice catalog targetcatalog and then builds the data
    /// views there. A table whose columns are not all present in the target is recreated; otherwise
    /// its rows are deleted; then the insert statement fills it. Afterwards the practice database
    /// is stamped and the practice environment row in the live database updated. Errors are echoed
    /// as an HTML table and the method returns false.
    /// </summary>
    [EvalMethod]
    public bool FillPracticeDatabase(string targetcatalog)
    {
      List<TableDefinition> tableList = Instance.TableDefinitions.Where(t => t.DataBase == "data").ToList();



      string errors = string.Empty;
      StringBuilder errorList = new StringBuilder();

      int taskIdFill = 30;

      errors = PracticeDatabaseExists(targetcatalog);
      if (!string.IsNullOrWhiteSpace(errors))
      {
        errorList.AppendLine("<tr><td>Bestaat " + targetcatalog + "</td><td>" + errors + "</td>");
      }
      else
      {

        // All statements for the target are built with this prefix, for example "oefen1" gives
        // "oefen1.dbo.".
        string prefix = targetcatalog + ".dbo.";
        int viewcount = Instance.ViewDefinitions.Where(v => v.Database == "data").Count();
        CancellationToken cancel = Instance.SetProgress?.Invoke(taskIdFill, ProgressBarType.Marquee, tableList.Count, "FillPractice", true) ?? default(CancellationToken);

        foreach (TableDefinition velravexTable in tableList)
        {
          if (cancel.IsCancellationRequested)
          {
            errorList.AppendLine("error: Cancelled");
            break;
          }
          Instance.IncrementProgress?.Invoke(taskIdFill, ProgressBarType.Marquee, "");


          Dictionary<string, string> result = GetMaintenanceSqlDictionary(velravexTable.TableId, "targetdatabase=" + prefix);
          // Selecting the full field list from the target table tests whether the table exists
          // with every needed column; any error leads to dropping (when a dropsql entry exists)
          // and creating the table instead of just emptying it.
          DataTable testcolumn = sqlBase.RetrieveDataTable($"SELECT TOP 1 {result["veldlijst"]} FROM {prefix}{velravexTable.Table}", out errors, 40);
          if (!string.IsNullOrWhiteSpace(errors))
          {
            if (result.ContainsKey("dropsql"))
            {
              sqlBase.ExecuteQuery(result["dropsql"], out errors);
            };
            sqlBase.ExecuteQuery(result["createstatement"], out errors);
          }
          else
          {
            sqlBase.ExecuteQuery(result["deletestatement"], out errors);
          }

          if (string.IsNullOrWhiteSpace(errors))
          {
            int cnt = sqlBase.ExecuteQuery(result["insertstatement"], out errors);
            if (!string.IsNullOrWhiteSpace(errors))
            {
              errorList.AppendLine("<tr><td>Insert " + velravexTable.Table + "</td><td>" + errors + "</td>");

            }
          }


        }
        if (!cancel.IsCancellationRequested)
        {
          // Progress id 30 is not MaintainViews' own default, so the views advance this bar
          // without opening or closing one.
          errors = MaintainViews("create", "data", $"targetdatabase={prefix}&progressid={taskIdFill}");
          if (!string.IsNullOrWhiteSpace(errors))
          {
            errorList.AppendLine("<tr><td>CreateViews</td><td>" + errors + "</td>");
          }
          string reason = string.Empty;

          sqlBase.ExecuteQuery($"update {prefix}a1database set aangemaakt=getdate(), versie={Instance.Version}, werkdatum={Instance.WorkDate.Quote()} " +
                          $"where oefendatabase = {targetcatalog.Quote()}", out errors);
          sqlBase.ExecuteQuery($"delete {prefix}ilaangemeld", out errors);
          sqlBase.ExecuteQuery($"update {Instance.DataDb}a1oefenomgeving set datum={Instance.WorkDate.Quote()}, backupbestand={reason.Quote()} " +
                         $"where oefendatabase = {targetcatalog.Quote()}", out errors);
        }

        Instance.ClearProgress?.Invoke(taskIdFill, ProgressBarType.End);
      }

      velravexLayout.EchoResponse(parent.hWnd, "ashtml", errorList.Length > 0 ? "<table width=100%>" + errorList.ToString() + "</Table>" : "", "FillPracticeDatabase", tableList.Count, true);

      return false;
    }

    [EvalMethod("whipeAllandMakeDbEmpty", null, null, false, 0, 0)]
    public void WhipeAllandMakeDbEmpty()
    {
      string sourceDb = Instance.SystemDictionary.GetAs<string>("xpdatabase", "");
      if (string.IsNullOrEmpty(sourceDb))
      {
        utility.AlertShow("Brondatabase is niet gedefinieerd", "whipeAllandMakeDbEmpty", "", "error");
        return;
      }
    }
    /// <summary>
    /// Runs database analyses across the customer databases marked for analysis, on a background
    /// task, so the call returns at once. Each analysis SELECT is turned into an INSERT into a3data
    /// with three fixed leading columns, and signaalid records the outcome per analysis: 0 at the
    /// start, 2 without a mapping, 3 for a mapping key that is not an a3data column, 4 for a
    /// database that failed, and 5 without SQL.
    /// </summary>
    [EvalMethod]
    public void PerformDatabaseAnalysis(string settings)
    {
      Dictionary<string, object> vars = settings.ToValueDictionary(false, true);
      DataTable analyses = sqlBase.RetrieveDataTable("select * from " + Instance.InternDb + "a7analyse where analyseid in (" + vars.GetAs<string>("ids") + ")", 40);
      DataTable dtbases = sqlBase.RetrieveDataTable("select databaseid,sqlserver,databasenaam from " + Instance.InternDb + "a7klantdatabase where analyse=1", 40);
      // TOP 0 returns no rows but gives every a3data column name, which is used to check the
      // mapping keys.
      List<string> dataFields = sqlBase.RetrieveDataTable("select top 0 * from a3data", 40).Columns.Cast<DataColumn>().Select(c => c.ColumnName.ToLower()).ToList();
      int done = 0;
      Task.Run(() =>
      {
        int taskIdAnalysis = 442;
        CancellationToken? cancellationToken = Instance.SetProgress?.Invoke(taskIdAnalysis, ProgressBarType.Marquee, analyses.Rows.Count * dtbases.Rows.Count, "Database analyse", true);
        foreach (DataRow velravexAnalysis in analyses.Rows)
        {
          int analyseId = velravexAnalysis.GetAs<int>("analyseid", 0);
          sqlBase.ExecuteQuery($"update {Instance.InternDb}a7analyse set signaalid = 0, foutreden = ''  where analyseid = {analyseId} ", "", false);
          Instance.IncrementProgress?.Invoke(taskIdAnalysis, ProgressBarType.Marquee, velravexAnalysis.GetAs<string>("onderzoekt"));
          Dictionary<string, object> mappings = velravexAnalysis.GetAs<string>("mapping").ToValueDictionary(false, true);
          string sqlStart = "Insert into a3data(bronid,parentid,id";
          if (mappings.Count == 0)
          {
            sqlBase.ExecuteQuery($"update {Instance.InternDb}a7analyse set signaalid = 2 where analyseid = {analyseId} ", "", false);
          }
          else
          {
            // Every mapping key that names an a3data column is appended to the insert column list
            // in mapping order, so the analysis SELECT must return its columns in that same order.
            // For example keys naam and aantal give Insert into
            // a3data(bronid,parentid,id,naam,aantal).
            foreach (KeyValuePair<string, object> oneMapping in mappings)
            {
              if (dataFields.Contains(oneMapping.Key.ToLower()))
              {
                sqlStart += "," + oneMapping.Key;
              }
              else
              {
                sqlBase.ExecuteQuery($"update {Instance.InternDb}a7analyse set signaalid = 3 where analyseid = {analyseId} ", "", false);
              }
            }
            sqlStart += ")" + Environment.NewLine;
            string sql = velravexAnalysis.GetAs<string>("sql");
            if (!string.IsNullOrEmpty(sql))
            {
              // The leading "select distinct" (15 characters) or "select" (7 characters with the
              // space) is cut off so three fixed values can be put in front. For example "select
              // x, y from t" for analysis 5 becomes "select [&databaseid] as bronid, 5 as
              // parentid, 11049 as id, x, y from t".
              if (sql.StartsWith("select distinct", StringComparison.OrdinalIgnoreCase))
              {
                sqlStart += "select distinct";
                sql = sql.Substring(15);
              }
              else
              {
                sqlStart += "select";
                sql = sql.Substring(7);
              }
              sqlStart += $" [&databaseid] as bronid, {analyseId} as parentid, 11049 as id, {sql}";
              DateTime starttime = DateTime.Now;
              int dd = 0;
              int teller = 0;
              // Earlier results of this analysis are removed first, so a rerun replaces them
              // instead of adding to them.
              sqlBase.ExecuteQuery($"delete from a3data where parentid={analyseId} and id=11049", "", true);
              foreach (DataRow drd in dtbases.Rows)
              {
                dd++;
                if (cancellationToken.HasValue && cancellationToken.Value.IsCancellationRequested)
                {
                  break;
                }
                // The database must be listed on its own server before the analysis runs there; a
                // database that is not listed is skipped silently but still counts in dd.
                List<string> systemdatabases = sqlBase.RetrieveDataTable($"SELECT name FROM {drd.GetAs<string>("sqlserver")}.master.sys.databases", 40).Rows.Cast<DataRow>().Select(r => r.GetAs<string>("name").ToLower()).ToList();
                if (!systemdatabases.Contains(drd.GetAs<string>("databasenaam").ToLower()))
                {
                  continue;
                }
                // "[&database]" becomes the server, database and ".dbo." prefix, and the other
                // tokens, such as "[&databaseid]", are filled from the columns of this database's
                // row.
                string procesSql = sqlStart.Replace("[&database]", drd.GetAs<string>("sqlserver") + "." + drd.GetAs<string>("databasenaam") + ".dbo.").ReplaceVariables(drd.ToDictionary(""));
                string errors = string.Empty;

                int aantal = sqlBase.ExecuteQuery(procesSql, out errors, "", false);
                if (!string.IsNullOrEmpty(errors))
                {
                  sqlBase.ExecuteQuery($"update {Instance.InternDb}a7analyse set signaalid = 4, foutreden= foutreden + {("database " + drd.GetAs<string>("databasenaam") + ", fout: " + errors + "<br>").Quote()} where analyseid = {analyseId} ", "", false);
                }
                else
                {
                  teller += aantal;
                }
                // The position is analyses done times databases plus databases done in this
                // analysis; for example the second analysis over five databases at its third
                // database reports 8.
                Instance.InformProgress?.Invoke(taskIdAnalysis, ProgressBarType.Marquee, done * dtbases.Rows.Count + dd, "");
              }
              // Start and end times, the number of databases visited and the number of rows
              // inserted are stored on the analysis row.
              sqlBase.ExecuteQuery("update " + Instance.InternDb + "a7analyse set start=" + starttime.Quote(null, 1) +
                               ",klaar=" + DateTime.Now.Quote(null, 1) + "," +
                               $" databases={dd},resultaten={teller} where analyseid={analyseId}");
              done++;
              if (cancellationToken.HasValue && cancellationToken.Value.IsCancellationRequested)
              {
                break;
              }
            }
            else
            {
              sqlBase.ExecuteQuery($"update {Instance.InternDb}a7analyse set signaalid = 5 where analyseid = {analyseId} ", "", false);
            }

          }
        }
        Instance.ClearProgress?.Invoke(taskIdAnalysis, ProgressBarType.End);
      });
    }

    /// <summary>
    /// Layout entry point: it takes the invoice id from "cursorid" in the parent window's
    /// registered variables (0 when absent) and renders that invoice.
    /// </summary>
    [EvalMethod]
    public string InvoiceAsHtml(IsLayout isLayout, int hWnd, string panel, string tekst = "")
    {
      return InvoiceAsHtml(Instance.GetRegisteredDictionary($"var{parent.hWnd}").GetAs<int>("cursorid", 0));
    }
    /// <summary>
    /// Renders an obligation as an HTML invoice or credit note. It fills a dictionary of
    /// "[&amp;...]" placeholders from the obligation, its lines and its company, substitutes them
    /// into a fixed template, and below a separator lists every placeholder with its value. It
    /// returns an empty string when the id does not exist.
    /// </summary>
    [EvalMethod]
    public string InvoiceAsHtml(int id)
    {
      DataRow fact;
      StringBuilder sbf = new StringBuilder();
      StringBuilder sbr = new StringBuilder();
      Dictionary<string, string> zemail = new Dictionary<string, string>();
      string errors;
      DataTable dt = sqlBase.RetrieveDataTable("SELECT adverplichting.*, dogrid.t1, dogrid.t2,dogrid.t3, dossier.bedrijfid FROM adverplichting " +
                  " inner join dossier on adverplichting.dossierid = dossier.dossierid " +
                  $" LEFT JOIN dogrid ON adverplichting.tegenrekeningid = dogrid.dogid where verplichtingid={id}", out errors, 40);
      if (dt.Rows.Count == 0)
      {
        return "";
      }
      fact = dt.Rows[0];
      sbf.Append(fact.GetAs<string>("relatie") + "<br>");
      if (!string.IsNullOrEmpty(fact.GetAs<string>("terattentievan")))
      {
        sbf.Append("T.a.v." + fact.GetAs<string>("terattentievan") + "<br>");
      }

      sbf.Append(fact.GetAs<string>("adres"));
      zemail.Add("[&label]", sbf.ToString());

      // A zero or positive amount gives an invoice with a payment request that names the due date;
      // a negative amount gives a credit note with a refund text and no due date.
      if (fact.GetAs<decimal>("bedrag", 0) >= 0)
      {
        zemail.Add("[&factuur]", "FACTUUR");
        zemail.Add("[&vervallen]", fact.GetAs<DateTime>("datum").ToString("d MMMM yyyy"));


        // The disclaimer itself contains placeholders, such as "[&vervallen]" and "[&admin-bank]",
        // that are also keys in the same dictionary.
        zemail.Add("[&disclaimer]", "Gelieve het verschuldigde bedrag voor [&vervallen] te voldoen " +
          "op rekeningnummer [&admin-bank] van [&admin-tnv] onder vermelding van het factuurnummer [&factuurnummer].");
      }
      else
      {
        zemail.Add("[&factuur]", "CREDITNOTA");

        zemail.Add("[&disclaimer]", "Het bedrag wordt verrekend dan wel per omgaande gerestitueerd onder " +
         "vermelding van het factuurnummer [&factuurnummer].");
      }

      zemail.Add("[&factuurnummer]", fact.GetAs<string>("kenmerk"));

      zemail.Add("[&factuurdatum]", fact.GetAs<DateTime>("eerstekeer").ToString("d MMMM yyyy"));

      sbr.Append("<table width=100% cellpadding=3 cellspacing=0 border=0><tr><td>&nbsp;</td></tr>");
      sbr.Append("<tr><td class=ktb>Betreft</td><td class=ktb style='text-align:right'>Aantal</td><td class=ktb>Eenheid</td><td class=ktb style='text-align:right'>Tarief</td><td class=ktb>&nbsp;&nbsp;&nbsp;</td><td class=ktb style='text-align:right' width=120>Bedrag</td><td>&nbsp;</td></tr>");
      DataTable posten = sqlBase.RetrieveDataTable($"select * from addeclaratieregel where verplichtingid={id} and sommeren = '' order by volgnummer", out errors, 40);
      foreach (DataRow d in posten.Rows)
      {
        string baseMemo = d.GetAs<string>("tekst");
        string hold = "[&datum]";
        // "[&datum]" in a line's text becomes that line's own date in long form.
        string thisMemo = baseMemo.Replace(hold, d.GetAs<DateTime>("datum").ToString("d MMMM yyyy"));
        sbr.Append($"<tr><td class=kt1>{thisMemo}</td><td style='text-align:right' class=kt>{d.GetAs<int>("tal",0)}</td>" +
        "<td class=kt1>" + d.GetAs<string>("eenheid") + "</td><td class=kt1 style='text-align:right'>" + d.GetAs<int>("tarief",0).ToString("n2") + "</td><td>&nbsp;&nbsp;&nbsp;</td><td class=nt1 style='text-align:right'>" + d.GetAs<decimal>("bedrag", 0).ToString("n2") + "</td><td>&nbsp;</td></tr>");
      }
      sbr.Append("</table>");

      zemail.Add("[&blok]", sbr.ToString());
      // First throws when the invoice's company is not in CompanyList.
      Company comp = Instance.CompanyList.First(c => c.CompanyId == fact.GetAs<int>("bedrijfid", 0));
      zemail.Add("[&admin-ref]", comp.Relation);
      zemail.Add("[&admin-naam]", comp.OfficialName);
      zemail.Add("[&admin-plaats]", comp.Place);
      zemail.Add("[&admin-bank]", comp.BankAccount);
      zemail.Add("[&admin-tnv]", comp.BankAccountName);

      sbr.Clear();
      sbr.Append("<table>");
      sbr.Append("<tr><td colspan=3>[&label]<td></tr>");
      sbr.Append("<tr><td>&nbsp;<td></tr>");
      sbr.Append("<tr><td colspan=3>[&admin-plaats] [&factuurdatum]<td></tr>");
      sbr.Append("<tr><td>&nbsp;<td></tr>");
      sbr.Append("<tr><td colspan=3>[&factuur] [&factuurnummer]<td></tr>");
      sbr.Append("<tr><td>&nbsp;<td></tr>");
      sbr.Append("<tr><td>&nbsp;<td></tr>");
      sbr.Append("<tr><td colspan=3>[&blok]<td></tr>");
      sbr.Append("<tr><td>&nbsp;<td></tr>");
      sbr.Append("<tr><td colspan=3>[&disclaimer]<td></tr>");
      string mess = sbr.ToString();
      mess = mess.ReplaceWords(zemail);
      sbr.Clear();
      sbr.Append(mess);
      sbr.Append("<tr><td>&nbsp;<td></tr>");
      sbr.Append("<tr><td>&nbsp;<td></tr>");
      sbr.Append("<tr><td>------------------------------------------------------------<td></tr>");
      foreach (KeyValuePair<string, string> xz in zemail)
      {
        sbr.Append("<TR><TD>" + xz.Key + "</TD><TD>=</TD><TD>" + (xz.Value ?? "").ToString() + "</TD></TR>");
      }
      sbr.Append(@"</table>");
      return sbr.ToString();

    }
    /// <summary>
    /// Registers invoice files as archive documents. Every obligation of kind 2700 for company 1
    /// from 2019 onwards without a document is matched to a file whose name contains its reference
    /// followed by "__". For each match a dmbestand row and a dmdocument row are inserted, and the
    /// new document id is written back to the obligation.
    /// </summary>
    [EvalMethod]
    public void Import2workXInvoiceHTMLS()
    {
      string errors;


      DataTable invoices = sqlBase.RetrieveDataTable("select verplichtingid, referentie, relatie, rubriekid, datum from adverplichting " +
                                     " where vsoortid=2700 and year(datum) >= 2019 and bedrijfid=1 and isnull(docid,0) = 0", out errors, 40);

      List<string> files = Directory.GetFiles(@"I:\2 - Boekhouding\Boekhouding2Work\facturenHTML").ToList();
      string dv = @"I:\2 - Boekhouding\Boekhouding2Work\facturen\";

      CancellationToken? cancel = Instance.SetProgress?.Invoke(618, ProgressBarType.Marquee, invoices.Rows.Count, "makeInvoices", true);

      foreach (DataRow invoice in invoices.Rows)
      {
        string knmrk = invoice.GetAs<string>("referentie");

        string onefile = files.FirstOrDefault(stringToCheck => stringToCheck.Contains(knmrk + "__"));

        if (!string.IsNullOrEmpty(onefile))
        {
          int verplichtingId = invoice.GetAs<int>("verplichtingid");

          string bestandsnaam = knmrk + ".pdf";

          DateTime createdate = invoice.GetAs<DateTime>("datum");
          string factuurOfAan = invoice.GetAs<string>("relatie");

          int regelid = sqlBase.GetPrimaryKey("dmbestand", 0);

          MemoryStream ms = new MemoryStream();
          string thisSql;

          try
          {

            // FileMode.CreateNew throws when the file already exists; that is logged and the
            // database rows are still written for this invoice.
            using (FileStream fileStream = new FileStream(Path.Combine(dv, bestandsnaam), FileMode.CreateNew))
            {

              ms.WriteTo(fileStream);
            }
          }
          catch (Exception ex)
          {
            Logger.Error(ex,"dubbele tijdens genereren van facturen");

          }
          Instance.IncrementProgress?.Invoke(618, ProgressBarType.Marquee, "");
          thisSql = $@"INSERT INTO {Instance.DataDb}dmbestand
                            (bestandid, referentie, bron, identificatie, op, door, datum, jaar, maand, week, actueel, tijdstempel,  archief, relatie) VALUES
                            ({regelid}, {knmrk.Quote()}, 1, {(dv + bestandsnaam).Quote()}, {ExtensionMethodsLegacy.Werkmoment(Instance.WorkDate,0).Quote(null, 1)},
                            {Instance.UserId}, {createdate.Quote()},{createdate.Year},{createdate.Month}, {createdate.Date2Week()}, 1, getdate(), '', {factuurOfAan.Quote()})";
          sqlBase.ExecuteQuery(thisSql, out errors);


          thisSql = $@"INSERT INTO {Instance.DataDb}dmdocument
                                (bestandid,dossierid, klantid, koppelid, dmsoortid) output Inserted.docid
                            VALUES
                                ({regelid}, {494}, 0, {verplichtingId},{44})";
          // The insert outputs the new docid, which RetrieveScalar returns so it can be written to
          // the obligation.
          int docid = sqlBase.RetrieveScalar<int>(thisSql, out errors);
          sqlBase.ExecuteQuery($"update adverplichting set docid={docid} where verplichtingid={verplichtingId}", out errors);

        }
      }
      Instance.ClearProgress?.Invoke(618, ProgressBarType.End);
    }

    private MemoryStream MergeDocument(string documentFilePath, DataTable mergeData)
    {
      MemoryStream result = new MemoryStream();
      return result;
    }

    /// <summary>
    /// Links files in configured folders to records. Each a7bestandlocatie row supplies a query for
    /// records (with id, referentie, datum and relatie) and a folder. Every record whose reference
    /// matches a file name gets dmbestand and dmdocument rows for that row's dossier and document
    /// kind. Afterwards services are rerun, user temporary tables rebuilt, the screen reloaded and
    /// the number of linked documents shown.
    /// </summary>
    [EvalMethod]
    public void Import2workDocs()
    {
      string errors = string.Empty;
      string documents = string.Empty;
      int done = 0;
      DataTable locations = sqlBase.RetrieveDataTable("select * from " + Instance.InternDb + "a7bestandlocatie", 40);
      CancellationToken? cancel = Instance.SetProgress?.Invoke(458, ProgressBarType.Marquee, locations.Rows.Count, "koppelen", true);

      foreach (DataRow r in locations.Rows)
      {

        DataTable dvel = sqlBase.RetrieveDataTable(r.GetAs<string>("selectsql"), out errors, 40);
        // A location whose query fails or finds no records is skipped without scanning its folder.
        if (!String.IsNullOrEmpty(errors) || dvel.Rows.Count == 0)
        {
          continue;
        }

        string zworkdossierid = r.GetAs<string>("dossierid");
        string zworkdmsoortid = r.GetAs<string>("dmsoortid");
        string bestandlocatie = r.GetAs<string>("locatie");
        // the files with "\" before their name, as Windows gives them and the references are found below
        List<string> listOfDirectoryContents = Directory.GetFiles(bestandlocatie).Select(f => f.Replace(Path.DirectorySeparatorChar, '\\')).ToList();
        string sqlupd = r.GetAs<string>("updatesql");

        // The bar of task 458 is set again for each location, sized to that location's record
        // count.
        Instance.SetProgress?.Invoke(458, ProgressBarType.Increment, dvel.Rows.Count, "", true);

        foreach (DataRow a in dvel.Rows)
        {
          int id = a.GetAs<int>("id");
          string kenmerk = a.GetAs<string>("referentie");
          string veldnaam = string.Empty;

          string stringFound = listOfDirectoryContents.FirstOrDefault(stringToCheck => stringToCheck.Contains("\\" + kenmerk + ".") ||
                                                                               stringToCheck.Contains("\\" + kenmerk + "_"));
          if (stringFound != null)
          {
            // A file named exactly after the reference keeps the reference plus its last four
            // characters, so "\R12.pdf" gives "R12.pdf". A file with a suffix keeps that suffix as
            // well: "\R12_2.pdf" gives "R12_", the text BetweenChars finds between '_' and '.',
            // and ".pdf".
            if (stringFound.Contains("\\" + kenmerk + "."))
            {
              veldnaam = kenmerk + stringFound.Substring(stringFound.Length - 4);
            }
            else
            {
              veldnaam = kenmerk + "_" + stringFound.BetweenChars('_', '.') + stringFound.Substring(stringFound.Length - 4);
            }
          }
          if (!string.IsNullOrEmpty(veldnaam))
          {
            DateTime datum = a.GetAs<DateTime>("datum");

            string factuurOfAan = a.GetAs<string>("relatie");
            // Each linked file gets its own new bestandid from GetPrimaryKey, which the document
            // row then refers to.
            int regelid = sqlBase.GetPrimaryKey("dmbestand", 0);
            string sql = $@"INSERT INTO {Instance.DataDb}dmbestand
                            (bestandid, referentie, bron, identificatie, op, door, datum, jaar, maand, week, actueel, tijdstempel,  archief, relatie) VALUES
                            ({regelid}, {kenmerk.Quote()}, 1, {(bestandlocatie + veldnaam).Quote()}, {ExtensionMethodsLegacy.Werkmoment(Instance.WorkDate,0).Quote(null, 1)},
                            {Instance.UserId}, {datum.Quote()},{datum.Year},{datum.Month}, {datum.Date2Week()}, 1, getdate(), '', {factuurOfAan.Quote()})";
            sqlBase.ExecuteQuery(sql, out errors);


            sql = $@"INSERT INTO {Instance.DataDb}dmdocument
                                (bestandid,dossierid, klantid, koppelid, dmsoortid) output Inserted.docid
                            VALUES
                                ({regelid}, {zworkdossierid}, 0, {id},{zworkdmsoortid})";
            int docid = sqlBase.RetrieveScalar<int>(sql, out errors);
            done++;
          }
          Instance.IncrementProgress?.Invoke(458, ProgressBarType.Increment, "");
        }
        Instance.IncrementProgress?.Invoke(458, ProgressBarType.Marquee, "");
      }
      Instance.ClearProgress?.Invoke(458, ProgressBarType.End);

      // After all files are linked the service chains run with reset, so values derived from
      // documents are rebuilt.
      ExecServices("84,95,53,85", true);

      ExecServices("82", true);
      CreateMyTables();
      velravexLayout.ProcessCommand(parent.hWnd, "", "reloadbossscreen()", null);
      velravexLayout.ProcessCommand(parent.hWnd, "", $"alert({done} documenten gekoppeld)", null);

    }


    /// <summary>
    /// Imports the dossiers of one legacy subject from the "xpdatabase" source. The old model id is
    /// mapped to a new model and subject, earlier imports of the same dossiers are removed, and
    /// then dossiers, data lines, participants, grids, assignments and handlers are copied. For
    /// model 600 phase log entries are also built. It returns the number of dossiers imported, or
    /// an "error:" text when the dossier insert fails.
    /// </summary>
    [EvalMethod]
    public string XpImportDossiers(int oldModelId)
    {
      // mapping old > new
      string sourceDb=Instance.SystemDictionary.GetAs<string>("xpdatabase","");
      int modelId = 0;
      int onderwerpId = 0;
      string errors = string.Empty;
      // 600, 601, 603, 604, 608 and 609 all become model 600, each with its own subject; 611 keeps
      // its model with subject 45; 613 returns a message without importing; any other id keeps its
      // model and takes the subject of its first phase entry.
      switch (oldModelId)
      {
        case 600:
          modelId = 600;
          onderwerpId = 6;
          break;
        case 601:
          modelId = 600;
          onderwerpId = 16;
          break;
        case 603:
          modelId = 600;
          onderwerpId = 34;
          break;
        case 604:
          modelId = 600;
          onderwerpId = 10;
          break;
        case 608:
          modelId = 600;
          onderwerpId = 14;
          break;
        case 609:
          modelId = 600;
          onderwerpId = 31;
          break;

        case 611:
          modelId = 611;
          onderwerpId = 45;
          break;
        case 613:
          return "aanmelddossiers doen het nog niet";
        default:
          modelId = oldModelId;
          onderwerpId = Instance.Faseringen.FirstOrDefault(f => f.ModelId == modelId).SubjectId;
          break;
      }
      // worksIds is a subquery over the legacy dossiers of the old subject, embedded in every
      // statement below, so every step works on the same dossier set.
      string worksIds = $"SELECT dossierid FROM {sourceDb}dossier WHERE onderwerpid = {oldModelId}";
      string mainSubject = sqlBase.RetrieveScalar<string>($"select onderwerp from {Instance.DesignDb}a9onderwerp where onderwerpid={onderwerpId}", "onbekend");
      // Child rows are deleted before the dossiers themselves, so a repeated import replaces the
      // earlier one instead of doubling it.
      sqlBase.ExecuteQuery($"delete from dofaselog where dossierid in ({worksIds})");
      sqlBase.ExecuteQuery($"delete from dodata where dossierid in ({worksIds})");
      sqlBase.ExecuteQuery($"delete from dogrid where dossierid in ({worksIds})");
      sqlBase.ExecuteQuery($"delete from dobetrokken where dossierid in ({worksIds})");
      sqlBase.ExecuteQuery($"delete from dotoewijzing where dossierid in ({worksIds})");
      sqlBase.ExecuteQuery($"delete from dobehandelaar where dossierid in ({worksIds})");
      sqlBase.ExecuteQuery($"delete from dossier where dossierid in ({worksIds})");

      // voeg eerst de dossiers zelf toe

      int i = sqlBase.ExecuteQuery($@"insert into dossier(dossierid, dossier, klantid, beheerder, beheerderid, beheerder2id, ondersteuningid, bedrijfid, certificaat,  faseringid, rubriekid , computermap)
                                            select d.dossierid, d.referentie, d.klantid ,beheerder__kh1, d.beheerderid, d.beheerder2id, d.ondersteuningid, d.administratieid, 'Iedereen' as certi, 
                                            coalesce(fas.faseringid, fasfrst.faseringid) as faseringid, 0 as rubriekid, '' as computermap
                                            from {sourceDb}dossier d 
                                            inner join {sourceDb}infase f on d.faseid = f.faseid
                                            left join {sourceDb}dodata map on map.dossierid = d.dossierid and map.regel = 1
                                            outer apply(select top 1 fs.faseringid, fs.fase from a9faseringen fs where fs.onderwerpid = {onderwerpId} and f.grafisch=fs.wasgrafisch) fas
                                            outer apply(select top 1 fs.faseringid, fs.fase from a9faseringen fs where fs.onderwerpid = {onderwerpId} order by fs.fase) fasfrst
                                            where d.onderwerpid = {oldModelId}", out errors);
      // i is the number of dossiers the insert above added. Each dossier got the first phase entry
      // of the new subject whose wasgrafisch equals its old phase's grafisch value, or else the
      // entry with the lowest phase of that subject.
      if (!string.IsNullOrWhiteSpace(errors))
      {
        return $"error: {mainSubject} #{oldModelId}=>{onderwerpId}: {errors}";
      }


      // datavelden
      DataTable vgv = sqlBase.RetrieveDataTable($@"with  oud as (select onderwerpid, regel, m.veldid, naam, rtrim(v.veld) as oldveld, m.rubriekid, coalesce(v.rubriekid,m.rubriekid,0) as oldtiepe 
                                                            from {sourceDb}inmodel m inner join {sourceDb}inmodelonderwerp i on i.modelgroepid=m.modelgroepid 
                                                            LEFT JOIN {sourceDb}a8veld v ON m.veldid = V.veldid where i.onderwerpid={oldModelId} and parentmodelid=0) 
                                                            select mdl.modelid, mdl.label, mdl.regieid, t.tiepe, v.tiepeid,v.veld, oldveld, mdl.regel, mdl.veldid, case when charindex(',5,',',' + mdl.proef + ',') > 0 or charindex(',7,',',' + mdl.proef + ',') > 0 
                                                            then 1 else 0 end as nodig, mdl.proef, mdl.standaardwaarde, v.veldid, v.tabelid, isnull(oud.rubriekid,0) as rubriekid, isnull(oud.oldtiepe,0) as oldtiepe 
                                                            from {Instance.DesignDb}a9modelveld mdl inner join {Instance.DesignDb}a4tiepe t on mdl.tiepeid=t.tiepeid inner join {Instance.DesignDb}a8veld v on mdl.veldid=v.veldid 
                                                            left join oud on mdl.modelid=oud.onderwerpid and mdl.regel=oud.regel and mdl.veldid=oud.veldid where gridid=0 and onderwerpid ={oldModelId}
                                                            order by regel, mdl.volgnummer", out errors, 40);

      // The query pairs each new model field with its legacy field for the same line and field id.
      // Only fields of table 102 are copied, one line number at a time, from 1 up to the highest
      // line found.
      if (vgv != null && vgv.Rows.Count > 0)
      {
        int aantalRegels = (int)vgv.AsEnumerable().Max(r => r["regel"]);
        StringBuilder sqlinsert = new StringBuilder();
        StringBuilder sqlselect = new StringBuilder();
        for (int ix = 1; ix <= aantalRegels; ix++)
        {

          DataTable iy = vgv.WhereClause($"tabelid=102 and regel={ix}");
          if (iy.Rows.Count > 0)
          {
            sqlinsert.Clear();
            sqlselect.Clear();
            sqlinsert.Append("insert into dodata(dosid, regel, dossierid");
            sqlselect.Append($") select dosid, regel, dossierid");

            foreach (DataRow r in iy.Rows)
            {
              // A field is copied only when the first character of its new type equals that of its
              // old one. The value then comes from the old field when it had a category, otherwise
              // from the stored default, otherwise from a type-based empty value: 0 for "6" and
              // "3", an empty string for "8", and NULL for all others.
              string uitkomst = r["tiepeid"].ToString().Substring(0, 1);
              if (uitkomst == r["oldtiepe"].ToString().Substring(0, 1))
              {
                sqlinsert.Append("," + r["veld"]);
                if ((int)r["rubriekid"] > 0)
                {
                  sqlselect.Append("," + r["oldveld"]);
                }
                else if (!string.IsNullOrWhiteSpace((string)r["standaardwaarde"]))
                {
                  sqlselect.Append("," + r["standaardwaarde"].Quote());
                }
                else switch (uitkomst)
                  {
                    case "6":
                    case "3":
                      sqlselect.Append(", 0 as " + r["veld"]);
                      break;
                    case "8":
                      sqlselect.Append(", '' as " + r["veld"]);
                      break;
                    default:
                      sqlselect.Append(", null as " + r["veld"]);
                      break;
                  }
                }
            }
            // sqlselect opens with ") select", which closes the insert column list, giving for
            // example insert into dodata(dosid, regel, dossierid, f1) select dosid, regel,
            // dossierid, old1 from the source dodata for this line.
            sqlBase.ExecuteQuery($"{sqlinsert} {sqlselect} from {sourceDb}dodata where regel={ix} and dossierid in ({worksIds})", out errors);
          }
        }
      }

      // betrokken en rollen
      List<int> mids = sqlBase.RetrieveDataTable(
        "select distinct modelid from " + sourceDb + "inmodel m " +
        " inner join " + sourceDb + $@"inmodelonderwerp i on i.modelgroepid = m.modelgroepid 
                                       where rubriekid = 100 and i.onderwerpid = {oldModelId} 
                                       and modelid in (select modelveldid from {Instance.DesignDb}a9modelveld where modelid = {modelId} and tiepeid = 100)", 40)
        .ToList<int>("modelid");
      // Participants whose legacy model (category 100) is also a field of the new model are copied
      // with their model id.
      if (mids.Count > 0)
      {
        sqlBase.ExecuteQuery("INSERT INTO dobetrokken(rolid, dossierid, dosid, modelid, rolmodel, volgnummer, naam, relatieid, werkzaamid, toelichting, geldigvan, geldigtot, adresid, emailid, faxid, gebruikerid, datum, vandaag) " +
                              $" SELECT isnull(rolid,0) as rolid, isnull(dossierid,0) as dossierid, dosid, isnull(modelid,0) as modelid, isnull(rolmodel,'') as rolmodel, volgnummer, isnull(naam,'') as naam, isnull(relatieid,0) as relatieid, werkzaamid, toelichting, geldigvan, geldigtot, adresid, emailid, faxid, gebruikerid, datum, vandaag " +
                              " FROM " + sourceDb + "dobetrokken where modelid in (" + mids.ToCsvString(",") + $") and dossierid in ({worksIds})", out errors);
      }


      // Participants whose model no longer exists in the legacy inmodel table are copied with
      // model 0 and keep their own rolmodel text.
      sqlBase.ExecuteQuery("INSERT INTO dobetrokken(rolid, dossierid, dosid, modelid, rolmodel, volgnummer, naam, relatieid, werkzaamid, toelichting, geldigvan, geldigtot, adresid, emailid, faxid, gebruikerid, datum, vandaag) " +
                         "SELECT isnull(rolid,0) as rolid, isnull(dossierid,0) as dossierid, dosid, 0 as modelid, isnull(inmodel.naam, rolmodel) as rolmodel, dobetrokken.volgnummer, isnull(dobetrokken.naam,'') as naam, isnull(relatieid,0) as relatieid, werkzaamid, dobetrokken.toelichting, geldigvan, geldigtot, adresid, emailid, faxid, gebruikerid, datum, vandaag " +
                         " FROM " + sourceDb + "dobetrokken left join " + sourceDb + $"inmodel on dobetrokken.modelid=inmodel.modelid " +
                         $" where inmodel.modelid is null and dossierid in ({worksIds})", out errors);

      // toevoegen rollen
      mids = sqlBase.RetrieveDataTable(
        "select distinct modelid from " + sourceDb + "inmodel m " +
        " inner join " + sourceDb + $@"inmodelonderwerp i on i.modelgroepid = m.modelgroepid 
                                        where rubriekid = 102  and i.onderwerpid = {oldModelId} 
                                      and modelid in (select modelveldid from {Instance.DesignDb}a9modelveld where modelid = {modelId} and tiepeid = 102)", 40)
        .ToList<int>("modelid");

      // Grid rows are copied for the legacy category 102 models that the new model also has,
      // matched on gridid.
      if (mids.Count > 0)
      {
        sqlBase.ExecuteQuery("INSERT INTO dogrid(dogid, regel, dossierid, gridid, t1, t2, t3, t4, t5, t6, t7, t8, t9, m1, m2, m3, m4, m5, l1, l2, l3, l4, l5, l6, l7, l8, l9, d1, d2, d7, d3, d4, d5, d6) " +
                              "SELECT isnull(dogid,0) as dogid, isnull(regel,0) as regel, dossierid, gridid, t1, t2, t3, t4, t5, t6, t7, t8, t9, m1, m2, m3, m4, m5, l1, l2, l3, l4, l5, l6, l7, l8, l9, d1, d2, d7, d3, d4, d5, d6 " +
                              "FROM " + sourceDb + $"dogrid where dossierid in ({worksIds}) and gridid in (" + mids.ToCsvString(",") + ")", out errors);
      }

      sqlBase.ExecuteQuery("insert into dotoewijzing(toewijsid, relatieid, dossierid, geldigvanaf, geldigtot, vandaag) " +
                           " select b.rolid, b.relatieid, b.dossierid, isnull(b.geldigvan, dat.aangemaakt__kl1) as vanaf, b.geldigtot, " +
                            " case when isnull(b.geldigtot, '30000101') > dbo.werkdatum() " +
                            " and isnull(b.geldigvan, dat.aangemaakt__kl1) <= dbo.werkdatum() then 1 else 0 end vandaag " +
                            " from " + sourceDb + "dobetrokken b inner join " + sourceDb + $@"inmodel m on m.modelid=b.modelid 
                            outer apply (select top 1 aangemaakt__kl1 from {sourceDb}dodatums d where d.dossierid=b.dossierid order by aangemaakt__kl1) dat 
                            where m.regel = 2 and b.dossierid in ({worksIds})", out errors);

      sqlBase.ExecuteQuery("insert into dobehandelaar(behandelaarid, dossierid, gebruikerid, geldigvanaf, geldigtot, alles, financien, zorg, pgb, schulden, overige, vandaag, dossierrolid) select b.rolid, " +
                            " b.dossierid,b.gebruikerid, isnull(b.geldigvan, dat.aangemaakt__kl1) as vanaf, b.geldigtot, 1 as alles, 0 as financien, 0 as zorg, 0 as pgb, 0 as schulden, 0 as overige, " +
                              " case when isnull(b.geldigtot, '30000101') > dbo.werkdatum() " +
                              " and isnull(b.geldigvan, dat.aangemaakt__kl1) <= dbo.werkdatum() then 1 else 0 end vandaag, m.regel " +
                              " from " + sourceDb + $@"dobetrokken b inner join {sourceDb}inmodel m on m.modelid=b.modelid 
                              outer apply (select top 1 aangemaakt__kl1 from {sourceDb}dodatums d where d.dossierid=b.dossierid order by aangemaakt__kl1) dat 
                              where m.regel in (1,3,5) and b.dossierid in ({worksIds})", out errors);
      // For model 600 three phase log entries are built from date fields using one template: phase
      // 2 from the creation date, 3 from the start of execution, 9 from closing. Only dossiers
      // present in the new dossier table with a non-null date get an entry.
      if (modelId == 600)
      {
        string newQuery = $@"insert into dofaselog(faseringid, dossierid, datum) select 
                            (select faseringid from {Instance.DesignDb}a9fasering f inner join {Instance.DesignDb}a9onderwerp i on f.onderwerpid=i.onderwerpid 
                             where i.onderwerpid={onderwerpId} and faseid=[faseid] and i.modelid={modelId}) as faseringid, 
                            d.dossierid, d.[veld] from {sourceDb}dodatums d inner join {Instance.DataDb}dossier nd on d.dossierid=nd.dossierid 
                            where d.[veld] Is Not Null and d.dossierid in ({worksIds})";

        sqlBase.ExecuteQuery(newQuery.Replace("[faseid]", "2").Replace("[veld]", "aangemaakt__kl1"), out errors);
        sqlBase.ExecuteQuery(newQuery.Replace("[faseid]", "3").Replace("[veld]", "startnbspuitvoering__kt1"), out errors);
        sqlBase.ExecuteQuery(newQuery.Replace("[faseid]", "9").Replace("[veld]", "afgesloten__kl1"), out errors);
      }

      return i.ToString() + $" dossiers {mainSubject} #{oldModelId}=>{onderwerpId}";

    }
    /// <summary>
    /// Moves court-district ids in rlzaak from legacy codes to the current a5kanton codes. For each
    /// code in use, the legacy name is looked up in rlxkanton, a current district whose former or
    /// present name contains that name is sought, and all cases with the old code are updated. It
    /// returns the number of updated cases.
    /// </summary>
    [EvalMethod]
    public string ConvertKantons()
    {
      // zaken overschrijven
      int effectedrows = 0;
      string sourceDb = Instance.SystemDictionary.GetAs<string>("xpdatabase", "");
      DataTable dt = sqlBase.RetrieveDataTable($"select * from(select distinct z.kantonid, (select kanton from {sourceDb}rlxkanton where kantonid = z.kantonid) as was from rlzaak z " +
                       $"left join {Instance.DesignDb}a5kanton kn on z.kantonid = kn.kantonid where z.kantonid > 0) k", 40);
      foreach (DataRow r in dt.Rows)
      {
        if (!(r["was"] is System.DBNull))
        {
          string likeWas = ("%" + (string)r["was"] + "%").Quote();
          int newcode = sqlBase.RetrieveScalar<int>("select kantonid from " + Instance.DesignDb + "a5kanton" +
                                                    " where eerder like " + likeWas + " or kanton like " + likeWas, 0);
          // A code with no match (newcode 0) is left unchanged.
          if (newcode > 0)
          {
            effectedrows += sqlBase.ExecuteQuery(string.Format("update rlzaak set kantonid={0} where kantonid={1}", newcode, r["kantonid"]), "", true);
          }
        }
      }
      return (effectedrows).ToString() + " kantons";
    }


    /// <summary>
    /// Creates the bank accounts that appear on legacy obligations but are not yet in
    /// rlbankrekening, limited to account numbers longer than 14 characters with a name line. An
    /// obligation without a relation first gets a new organisation relation named after naam, or
    /// after naamstelling when naam is blank. Then the account and its usage row are inserted and
    /// linked to each other.
    /// </summary>
    [EvalMethod]
    public void XpAddMissingBankAccounts()
    {
      string sourceDb = Instance.SystemDictionary.GetAs<string>("xpdatabase", "");
      string notice = string.Empty;
      if (string.IsNullOrWhiteSpace(sourceDb))
      {
        return;
      }

      DataTable ideal = sqlBase.RetrieveDataTable($"select distinct v.bankrekening,  nm.* from {sourceDb}" +
                                                   "adverplichting v " +
                    $" outer apply(select top 1 naam, naamstelling, relatieid from {sourceDb}adverplichting  where adverplichting.bankrekening = v.bankrekening) nm " +
                    $" left join rlbankrekening r on r.rekeningnummer = v.bankrekening " +
                    $" where r.bankrekeningid is null and isnull(nm.naamstelling,'') > '' and  len(v.bankrekening) > 14", 40);
      if (ideal.Rows.Count > 0)
      {
        foreach (DataRow d in ideal.Rows)
        {
          int relatieid = (int)d["relatieid"];
          if (relatieid <= 0)
          {
            relatieid = sqlBase.GetPrimaryKey("rlatie", 0);
            string memo = d["naam"].NullDefaultString("");
            if (string.IsNullOrWhiteSpace(memo))
            {
              memo = (string)d["naamstelling"];
            }
            sqlBase.ExecuteQuery("insert into rlatie(relatieid, relatie, officielenaam, officielenaamkort, relatiekort ,aardid) " +

                         $" values ({relatieid},{memo.Quote()},{memo.Quote()},{memo.Quote()},{memo.Quote()},2)", out notice);

            sqlBase.ExecuteQuery("insert into rlorganisatie(relatieid, rechtsvormid, grootteid, keten) " +
                       $" values ({relatieid},0,0,'')", out notice);
          }
          // missende bankrekeningen aanmaken
          int bankrekeningid = sqlBase.RetrieveScalar<int>("insert into rlbankrekening(rekeningnummer, subcode, bankcontractid, statusid, bankgebruikid) output Inserted.bankrekeningid" +
                       $" values ({((string)d["bankrekening"]).Quote()},'',0,0, null)", out notice);

          if (bankrekeningid > 0 && string.IsNullOrEmpty(notice))
          {
            // The usage row's rekening text is "betaal" plus the first three characters of the
            // account number, for example "betaalABC" for a number starting with "ABC"; its id is
            // then stored on the account as bankgebruikid.
            int gebruik2 = sqlBase.RetrieveScalar<int>("insert into rlbankrekeninggebruik(bankrekeningid, relatieid, naamstelling, rekening, vandaag, soortid) " +
                                                       $" output Inserted.bankgebruikid  values ({bankrekeningid},{relatieid},{((string)d["naamstelling"]).Quote()},'betaal{((string)d["bankrekening"]).Substring(0, 3)}', 1, 0);", out notice);
            sqlBase.ExecuteQuery($"UPDATE rlbankrekening SET bankgebruikid={gebruik2} WHERE bankrekeningid={bankrekeningid}", "", true);
          }
        }
      }
      notice = ideal.Rows.Count + " missende bankrekeningen toegevoegd " + Environment.NewLine;
    }
    /// <summary>
    /// Layout entry point that returns the differing rows of one comparison. The comparison id
    /// comes from "rootid" in the registered variables of window hwnd, and its "voor" and "na"
    /// statements are labelled VOOR and NA; Rows[0] throws when the id is not found.
    /// </summary>
    [EvalMethod]
    public DataTable ComDifferences(IsLayout layout, int hwnd, string panel)
    {
      int vergelijkId = Instance.GetRegisteredDictionary($"var{hwnd}").GetAs<int>("rootid", 0);

      DataRow compaSql = sqlBase.RetrieveDataTable($"select * from {Instance.DesignDb}a2comvergelijk where vergelijkid={vergelijkId}", 40).Rows[0];

      string statementOne = compaSql.GetAs<string>("voor");
      string statementTwo = compaSql.GetAs<string>("na");
      string compareQuery = BuildCompareQuery(parent.hWnd, statementOne, statementTwo, "VOOR", "NA");
      return sqlBase.RetrieveDataTable(compareQuery, 40);
    }

    /// <summary>
    /// Runs the stored comparisons, all of them or those listed in ids. Each starts at result 0 and
    /// is then classed as equal (3) when the compare query returns no rows, different (2) when it
    /// returns rows, or not testable (6) when no query could be built or it failed. A comparison
    /// without both statements keeps result 0.
    /// </summary>
    [EvalMethod]
    public void comCompare(string ids)
    {
      sqlBase.ExecuteQuery("UPDATE " + Instance.DesignDb + "a2comvergelijk set resultaat = 0 " + (string.IsNullOrEmpty(ids) ? "" : "where vergelijkid in (" + ids + ")"), "", true);
      DataTable recs = sqlBase.RetrieveDataTable("select * from " + Instance.DesignDb + "a2comvergelijk " +
                                                     (string.IsNullOrEmpty(ids) ? "" : "where vergelijkid in (" + ids + ")"), 40);
      List<int> equals = new List<int>();
      List<int> notequals = new List<int>();
      List<int> notTestable = new List<int>();
      Instance.GetRegisteredDictionary($"var{parent.hWnd}");
      foreach (DataRow drc in recs.Rows)
      {
        string statementOne = drc.GetAs<string>("voor");
        string statementTwo = drc.GetAs<string>("na");
        if (!string.IsNullOrEmpty(statementOne) && !string.IsNullOrEmpty(statementTwo))
        {
          string errors;
          string compareQuery = BuildCompareQuery(parent.hWnd, statementOne, statementTwo, "VOOR", "NA");
          if (string.IsNullOrEmpty(compareQuery))
          {
            notTestable.Add(drc.GetAs<int>("vergelijkid"));
          }
          else
          {
            DataTable backround;
            backround = sqlBase.RetrieveDataTable(compareQuery, out errors, 40);
            if (backround == null || !string.IsNullOrEmpty(errors))
            {
              notTestable.Add(drc.GetAs<int>("vergelijkid"));
            }
            else if (backround.Rows.Count == 0)
            {
              equals.Add(drc.GetAs<int>("vergelijkid"));
            }
            else
            {
              notequals.Add(drc.GetAs<int>("vergelijkid"));
            }
          }
        }
        // The three updates run after every row with the lists gathered so far, so by the end
        // every classified id carries its code.
        if (equals.Count > 0)
        {
          sqlBase.ExecuteQuery("UPDATE " + Instance.DesignDb + "a2comvergelijk SET resultaat = 3 WHERE vergelijkid in (" + equals.ToCsvString(",") + ")", "", true);
        }
        if (notequals.Count > 0)
        {
          sqlBase.ExecuteQuery("UPDATE " + Instance.DesignDb + "a2comvergelijk SET resultaat = 2 WHERE vergelijkid in (" + notequals.ToCsvString(",") + ")", "", true);
        }
        if (notTestable.Count > 0)
        {
          sqlBase.ExecuteQuery("UPDATE " + Instance.DesignDb + "a2comvergelijk SET resultaat = 6 WHERE vergelijkid in (" + notTestable.ToCsvString(",") + ")", "", true);
        }
      }
    }

    /// <summary>
    /// Expands verbs in both statements for the given window (with ReplaceVerbs' third argument
    /// false) and lets sqlBase build the query that compares their results under the two labels;
    /// comCompare treats an empty query as not testable.
    /// </summary>
    [EvalMethod]
    public string BuildCompareQuery(int hWnd, string statementOne, string statementTwo, string one = "1", string two = "2")
    {
      statementOne = Instance.ReplaceVerbs(statementOne, hWnd, false);
      statementTwo = Instance.ReplaceVerbs(statementTwo, hWnd, false);
      return sqlBase.BuildCompareQuery(statementOne, statementTwo, one, two);
    }

    [EvalMethod]
    public void JournaliseerUitgave(int verplichtingid)
    {
    }
    [EvalMethod]
    public void JournaliseerSalarisBoeking(string markedDogIds)
    {

    }
  }
}
