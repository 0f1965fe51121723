using System;
using System.Collections.Generic;
using System.Linq;
using _selraLio;
using _selraLio.Enums;
using _selraLio.General;

namespace _priviVel
{
  public partial class SqlFunctions
  {
    /// <summary>
    /// The SQL that (re)builds table tabelId from its field definitions (a8velden): createstatement,
    /// deletestatement, insertstatement (copies the rows from the table's own database), veldlijst
    /// (the columns), targetdatabase, and dropstatement/dropsql when the table already exists there.
    /// settings: targetdatabase= the prefix the table is built under (default the table's own
    /// database), targetprefix= put before the table name that insertstatement fills.
    /// For one column (RepairDefinition): addcolumn and altercolumn of the field fieldid=,
    /// dropcolumn of the column field=.
    /// </summary>
    public Dictionary<string, string> GetMaintenanceSqlDictionary(int tabelId, string settings = "")
    {
      Dictionary<string, object> vars = settings.ToValueDictionary(false, true);
      TableDefinition tabel = Instance.TableDefinitions.First(t => t.TableId == tabelId);
      string source = tabel.DbDbo ?? "";
      string target = vars.GetAs<string>("targetdatabase", source) ?? "";
      string targetPrefix = vars.GetAs<string>("targetprefix", "") ?? "";
      List<FieldDefinition> fields = Instance.FieldDefinitions.Where(f => f.TableId == tabelId && f.RegieId == 0 && !string.IsNullOrWhiteSpace(f.SqlType)).OrderBy(f => f.Sequence).ToList();
      string veldlijst = string.Join(", ", fields.Select(f => $"[{f.Field}]"));

      // the same rules as CheckFieldDefinion: 397 is an autoincrement field, validations 3, 5 or 7
      // (without 18) and the key field are not null, a default without variables is the column's default
      // T-SQL's ALTER COLUMN takes neither an identity nor a default
      string Column(FieldDefinition f, bool alter)
      {
        string[] valArr = (f.Validations ?? "").Split(',');
        bool notNull = (valArr.Contains("5") || valArr.Contains("7") || valArr.Contains("3")) && !valArr.Contains("18") || f.Sequence == 1 && f.RegieId == 0;
        string defaultValue = f.Default.NullDefaultString();
        string column = $"[{f.Field}] {f.SqlType}" + (f.Type == RubriekEnum.AutoIncrement && !alter ? " IDENTITY(1,1)" : "") + (notNull ? " NOT NULL" : " NULL");
        if (!string.IsNullOrEmpty(defaultValue) && !defaultValue.Contains("[&") && !alter)
        {
          column += " DEFAULT " + (f.SqlType.Contains("CHAR", StringComparison.OrdinalIgnoreCase) ? defaultValue.Quote() : defaultValue);
        }
        return column;
      }
      var columns = fields.Select(f => Column(f, false));

      var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      result["targetdatabase"] = target;
      result["veldlijst"] = veldlijst;
      result["createstatement"] = $"CREATE TABLE {target}{tabel.Table} ({string.Join(", ", columns)})";
      result["deletestatement"] = $"DELETE FROM {target}{tabel.Table}";
      string insert = $"INSERT INTO {target}{targetPrefix}{tabel.Table} ({veldlijst}) SELECT {veldlijst} FROM {source}{tabel.Table}";
      if (fields.Any(f => f.Type == RubriekEnum.AutoIncrement))
      {
        insert = $"SET IDENTITY_INSERT {target}{targetPrefix}{tabel.Table} ON; {insert}; SET IDENTITY_INSERT {target}{targetPrefix}{tabel.Table} OFF";
      }
      result["insertstatement"] = insert;
      FieldDefinition field = fields.FirstOrDefault(f => f.FieldId == vars.GetAs<int>("fieldid", 0));
      if (field != null)
      {
        result["addcolumn"] = $"ALTER TABLE {target}{tabel.Table} ADD {Column(field, false)}";
        result["altercolumn"] = $"ALTER TABLE {target}{tabel.Table} ALTER COLUMN {Column(field, true)}";
      }
      if (vars.ContainsKey("field"))
      {
        result["dropcolumn"] = $"ALTER TABLE {target}{tabel.Table} DROP COLUMN [{vars.GetAs<string>("field")}]";
      }
      if (string.IsNullOrEmpty(sqlBase.PrepareCommand($"SELECT * FROM {target}{tabel.Table}")))
      {
        result["dropstatement"] = $"DROP TABLE {target}{tabel.Table}";
        result["dropsql"] = result["dropstatement"];
      }
      return result;
    }
  }
}
