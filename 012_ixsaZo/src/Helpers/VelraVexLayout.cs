/*
 * Builds the ScreenDetailsData that describes a form: its components, scripts, logic rules and
 * hidden values. It works from the design metadata held by Instance and from queries run through
 * sqlBase. A table form is generated field by field from Instance.FieldDefinitions. In the same
 * pass it collects insert and update SQL fragments, which then become default scripts for new,
 * save, edit, retrieve, modify and delete, added only when the design database defines none. A
 * screen form is read as it stands from the component, script and logic rows of the design
 * database. The constructor stores the shared services and attaches the layout to the events
 * raised by the handler.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _selraLio.Enums;
using _selraLio.General;
using _selraLio.Interfaces;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using HtmlAgilityPack;
using _selraLio;
using _selraLio.FormGenerator;

namespace _ixsaZo.Helpers;

public partial class VelraVexLayout : IZWorkLayout
{
    private readonly string[] panels = new[]{ "rb", "rc", "ro", "cb", "cc", "co", "lb", "lc", "lo" };
    private readonly string oldKey = "";
    private readonly int oldLayoutId = 0;
    private readonly Stack<object> repairContextMenu = new();

    /// <summary>
    /// Set from the constructor's topLeft argument. Width and Height below come from the
    /// constructor in the same way and stay writable afterwards.
    /// </summary>
    public Point BaseOrigin { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }

    public bool WaitForPage { get; set; }

    public VelraVexLayout(Point topLeft, int width, int height, ISqlBase sqlBase, IEvalManager evalManager, IZWorkHandler handler, VelraVexSession instance, Utilities utility)
    {
        // Every dependency is stored before any event subscription below, so a handler method
        // already finds these fields set as soon as it can be called.
        this.sqlBase = sqlBase;
        this.evalManager = evalManager;
        this.velraVexHandler = handler;
        this.Instance = instance;
        this.Utility = utility;
        this.BaseOrigin = topLeft;
        this.Width = width;
        this.Height = height;
        // The timer is created here, before OnRowSelected is wired to TriggerRowSelected further
        // down.
        this.RowSelectedTimer = new();
        // The seed is the whole seconds since midnight, so two layouts made within the same second
        // get the same sequence.
        this.random = new Random(Convert.ToInt32(DateTime.Now.TimeOfDay.TotalSeconds));
        // The layout answers the screens' events that the handler passes on.
        handler.OnRowSelected += TriggerRowSelected;
        // Each subscription keeps this layout reachable from handler for as long as the handler
        // object lives.
        handler.OnRowUnSelected += HandleRowUnSelected;
        handler.OnDataLoaded += HandleDataLoaded;
        handler.OnFilterChanged += HandleOnFilterChanged;
        handler.OnSelectedFileChanged += HandleSelectedFileChanged;
        handler.OnScreenEnter += HandleBossScreenEnter;
        handler.OnRedrawOption += BossScreenOnRedrawOption;
        handler.OnRefreshBoss += HandleRefreshBoss;
        handler.OnRowClicked += HandleZoomClick;
        handler.OnRowDoubleClicked += HandleZoomDoubleClick;
    }

    /// <summary>
    /// Generates a Table-type form for tableId from its field definitions. Each field takes exactly
    /// one path: the ID and ReaderID fields shape the save script, forced and hidden fields go into
    /// ScreenData, and visible fields become FormComponents on consecutive rows. Along the way the
    /// insert column list, the value list and the update SET list are built in step. These feed the
    /// default scripts added at the end. gridId prefixes every identification and variable
    /// reference, so several grids can share one form.
    /// </summary>
    public ScreenDetailsData LoadFormTableDefinitions(int hwnd, string panel, int tableId, int gridId = 0, Dictionary<string, string> openArgs = null)
    {
        // After this line openArgs is never null. The same dictionary object becomes FormSettings,
        // so the caller's instance is the one that is read.
        if (openArgs == null)
            openArgs = new Dictionary<string, string>();
        // Keys in ScreenData are compared ignoring case under the current culture. This matters
        // for the Add calls on hidden and forced fields below.
        var screenData = new ScreenDetailsData
                             {
                                 LayoutType = FormViewType.Table,
                                 LayoutId = tableId,
                                 FormComponents = new List<FormComponent>(),
                                 FormLogics = new List<FormLogic>(),
                                 FormScripts = new List<FormScript>(),
                                 ScreenData = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase),
                                 FormSettings = openArgs,
                             };

        // An empty value means no filter. Otherwise a field stays visible only if its Layer
        // contains layerInclude and does not contain layerExclude, both ignoring case. For
        // example, "layer"="a" keeps a field with Layer "A,b".
        string layerInclude = openArgs.GetAs("layer", "");
        string layerExclude = openArgs.GetAs("notlayer", "");
        // labelWidth is the input column for ordinary components, and also the ColumnWidth when a
        // PostLabel follows.
        int labelWidth = openArgs.GetAs("labelwidth", 3); // Staat standaard op 3
        // The row counter starts at 0 and is raised before each visible field, so the first
        // visible row is 1. Block headers raise it once more.
        int count = 0;
        // Maps a ReaderString's clientcolumnname to the ReaderString field's own name. Hidden
        // fields are looked up here by name.
        Dictionary<string, string> addedForeignKeys = new Dictionary<string, string>();
        // Only the first table definition with this id is used.
        var tableDefinition = Instance.TableDefinitions.FirstOrDefault(t => t.TableId == tableId);
        if(tableDefinition == null)
        {
            // The caller gets the bare screenData, with empty lists, no FormName and no scripts.
            this.Utility.AlertShow($"tabel {tableId} bestaat niet!", "laad tabel definities");
            return screenData;
        }
        // The a4tiepe rows are read on every call. They supply each component's FieldType through
        // SQLTypes below.
        var recentTypes = sqlBase.RetrieveData(
                $"select tiepeid, sqlserver from {Instance.DesignDb}a4tiepe", "",true);
        // The type ids from a4tiepe must all map to a distinct enum value. An unknown id becomes
        // None, and two unknown ids give a duplicate key, so ToDictionary throws.
        var SQLTypes = recentTypes.ToDictionary(k =>
                                                {
                                                    if (!Enum.TryParse(k["tiepeid"].ToString(), out RubriekEnum tempTypeId))
                                                        tempTypeId = RubriekEnum.Unknown;
                                                    return tempTypeId;
                                                },
                                            v => v["sqlserver"].ToString());

        // The "database" open argument takes precedence. After it, "data" and "intern" pick their
        // databases, and anything else falls back to the design database. The name is put straight
        // in front of the table, so it must carry its own separator.
        string database = screenData.FormSettings?.ContainsKey("database") == true ? 
            screenData.FormSettings.GetAs<string>("database",(string)null) :
            tableDefinition.DataBase == "data" ? Instance.DataDb :
            tableDefinition.DataBase == "intern" ? Instance.InternDb : Instance.DesignDb;
        // Fields with RegieId at or below 0 come first, then the rest, each group by Sequence.
        // This order sets the component rows and the column order in the insert and update text.
        // It also decides whether a ReaderString is seen before the hidden field that refers to
        // it.
        var SelectedFields = Instance.FieldDefinitions.Where(f => f.TableId == tableId)
                                                      .OrderBy(f => f.RegieId <= 0 ? 1 : 2)
                                                      .ThenBy(s => s.Sequence)
                                                      .ToList();
        // FormName is the bare table name, without the database prefix used in the scripts.
        screenData.FormName = tableDefinition.Table;
        // addToInsert and varid stay empty unless an ID field is met. If more than one ID field is
        // met, the last one sets them.
        var addToInsert = string.Empty;
        var varid = string.Empty;
        // Insert columns end with ", " and insert values with ","; update parts start with ", ".
        // The Trim calls at the end rely on these separators.
        var insertfields = new StringBuilder();
        var insertvalues = new StringBuilder();
        var updateFields = new StringBuilder();
        // Collects one reader line per ReaderID field. It is placed in front of the save script.
        var tableDefReader = new StringBuilder();
        // Names of companion "<field>nr" columns already written through a comboID field. The loop
        // skips them.
        var extraSetHandled = new List<string>();
        foreach (var field in SelectedFields)
        {
            // Type None is never shown or saved.
            if (field.Type == RubriekEnum.Unknown || extraSetHandled.Contains(field.Field))
                continue;
            // Validations is a comma list of integers, e.g. "1,5" gives [1, 5]. A non-numeric
            // entry makes int.Parse throw and stops the whole load.
            var fieldValidations = field.Validations.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                        .Select(x => int.Parse(x))
                                        .ToList();
            // dataValue is the field's default. It is used for hidden fields and as the
            // component's Default.
            string dataValue;
            // An open argument "set<FieldId>" replaces the default as it stands, with no quoting.
            // The caller must pass a finished SQL literal.
            if (screenData.FormSettings.ContainsKey($"set{field.FieldId}"))
                dataValue = screenData.FormSettings.GetAs<string>($"set{field.FieldId}", null);
            else
            {
                // A null default is handled the same as an empty one.
                dataValue = field.Default ?? "";
                // Without validation 5 or 7, an empty default becomes the literal SQL null. With
                // either of them, or with a non-empty default, the value is quoted instead; an
                // empty default then gives a quoted empty string rather than null.
                if (dataValue == "" && !fieldValidations.Contains(5) && !fieldValidations.Contains(7))
                    dataValue = "null";
                else
                    dataValue = dataValue.Quote();
            }

            // The ID field is not inserted. Instead the insert returns it through OUTPUT, and the
            // script assigns the result to the id variable, or to "<gridId>.id" inside a grid.
            if (field.Type == RubriekEnum.ID)
            {
                // For a field named "Id" this gives " output inserted.Id ". It sits between the
                // column list and the values keyword in the save script.
                addToInsert = " output inserted." + field.Field + " ";
                // The gridId prefix keeps variable names apart when several grids share one form,
                // e.g. grid 3 gives "3.id".
                varid = "VAR " + (gridId != 0 ? $"{gridId}." : "") + "id=";
            }
            else if (field.Type == RubriekEnum.ReaderID)
            {
                // A ReaderID field is filled from the id variable. The reader line put in front of
                // the save script sets that variable from the table named in field.Table.
                insertfields.Append("[" + field.Field + "], ");
                // The value refers to the id variable, which the reader line built on the next
                // line sets.
                insertvalues.Append("[&" + (gridId != 0 ? $"{gridId}." : "") + "id], ");
                // For field.Table "T" and gridId 0 this gives "VAR id=#T;" followed by a newline.
                // In a grid with id 3 it gives "VAR 3.id=#T;".
                tableDefReader.Append("VAR " + (gridId != 0 ? $"{gridId}." : "") + "id=#" + field.Table + ";" + Environment.NewLine);
            }
            else if (screenData.FormSettings.ContainsKey($"field{field.FieldId}"))
            {
                // A "field<FieldId>" open argument forces the value for both insert and update,
                // and keeps the field off the form. Like "set<FieldId>", it is used without
                // quoting.
                dataValue = screenData.FormSettings.GetAs<string>($"field{field.FieldId}", null);
                insertfields.Append("[" + field.Field + "], ");
                insertvalues.Append(dataValue + ",");
                updateFields.Append(", [" + field.Field + "]=" + dataValue);
                // Dictionary.Add throws if the name is already present. The comparer ignores case,
                // so two fields whose names differ only in case collide.
                screenData.ScreenData.Add(field.Field, dataValue);
            }
            else if (!(
                (field.RegieId < 10)
                && (layerInclude == "" || field.Layer.Contains(layerInclude, StringComparison.OrdinalIgnoreCase))
                && (layerExclude == "" || !field.Layer.Contains(layerExclude, StringComparison.OrdinalIgnoreCase))))
            {
                // This is a hidden field whose name matched an earlier ReaderString's
                // clientcolumnname. It takes its value from that component's column, e.g.
                // "[&klant.klantnr]", and skips its own default. It only matches if the
                // ReaderString was listed earlier in the sorted fields.
                if (addedForeignKeys.ContainsKey(field.Field))
                {
                    // For clientcolumnname "klantnr" registered by ReaderString "klant", this
                    // gives "[&klant.klantnr]". The field is then written on both insert and
                    // update.
                    var fkValue = "[&" + addedForeignKeys.GetAs<string>(field.Field, null) + "." + field.Field + "]";
                    insertfields.Append("[" + field.Field + "], ");
                    insertvalues.Append(fkValue + ",");
                    updateFields.Append(", [" + field.Field + "]=" + fkValue);
                    continue;
                }
                // A literal null default is left out of the insert column list, so the database's
                // own default applies. The field is still put into ScreenData under its own name.
                if (dataValue != "null")
                {
                    // Non-null values go into the insert. A "set<FieldId>" argument equal to the
                    // text null is also left out here.
                    insertfields.Append("[" + field.Field + "], ");
                    insertvalues.Append(dataValue + ",");
                }

                // Only hidden fields with RegieId 12 are written back on update. Other hidden
                // fields are set on insert only.
                if (field.RegieId == 12)
                    updateFields.Append(", [" + field.Field + "]=" + dataValue);
                // The value stored in ScreenData is the SQL text, so a field without a default
                // holds the four-character string null, not a null reference.
                screenData.ScreenData.Add(field.Field, dataValue);
            }
            else
            {
                // The row counter also moves for a block header. A field with a Block takes two
                // rows: the header on row n and the input on row n+1.
                count += 1;
                // A Block value gives the field its own header row just above the input.
                if (!string.IsNullOrWhiteSpace(field.Block))
                {
                    // Header ids are the negated FieldId, e.g. FieldId 12 gives -12, so they never
                    // clash with positive field ids. Row = count++ puts the header on the current
                    // row and moves the input to the next one.
                    screenData.FormComponents.Add(new FormComponent
                                                      {
                                                          ComponentId = field.FieldId * -1,
                                                          Identification =(gridId != 0 ? $"{gridId}." : "") +"blok"+ field.Field,
                                                          TypeId = RubriekEnum.Blok,
                                                          LabelRow = count,
                                                          Row = count++,
                                                          Label = field.Block,
                                                          LabelColumn = 1,
                                                          LabelWidth = 10,
                                                          Column = 0,
                                                          GridId = gridId,
                                                          ValidationsString = "",
                                                          Visibility = 1,
                                                          Layer = field.Layer,
                                                          Source = string.Empty
                                                      });
                }

                // The source is chosen in this order: relation lookup, comboID value list, Combo
                // value list when no Source is set, then the related table's Source when none is
                // set. Otherwise field.Source stays as given.
                string source = field.Source;
                if (field.relationType == 1 && field.SourceType != 0)
                {
                    // Any Source set on the field is replaced by the generated lookup. See
                    // CreateSelect for its form.
                    source = this.CreateSelect(field.pktabelid, field.pkveldid, field.fkFilterFieldId, gridId);
                    
                }
                else if (field.Type == RubriekEnum.comboID)
                {
                    // The combo lists the distinct non-empty values already stored in this table.
                    // The "<field>nr" column acts as its key.
                    source = $"select distinct {field.Field}, {field.Field}nr from {database}{field.Table} where isnull({field.Field}, '') <> '' order by {field.Field}";
                    // The combo's key and display columns are named here, which replaces any
                    // Formatting the field had before.
                    field.Formatting = $"keycolumnname={field.Field}nr&displaycolumnname={field.Field}";
                    // The companion column is written from the selected key, e.g. field "land"
                    // writes [landnr] from "[&land.landnr]". The field itself gets no gridId
                    // prefix here.
                    insertfields.Append($"[{field.Field}nr], ");
                    insertvalues.Append($"[&{field.Field}.{field.Field}nr],");
                    updateFields.Append($", [{field.Field}nr]=[&{field.Field}.{field.Field}nr]");
                    // The companion "<field>nr" column is written here through the combo's key
                    // column. Adding it to extraSetHandled makes the loop skip its own definition
                    // later, so it is not inserted twice.
                    extraSetHandled.Add($"{field.Field}nr");
                }
                else if (string.IsNullOrEmpty(source) && field.Type == RubriekEnum.Combo)
                {
                    // Unlike comboID, this list keeps empty values and has no companion key
                    // column.
                    source = $"select distinct {field.Field} from {database}{field.Table} order by {field.Field}";
                }
                else if (string.IsNullOrWhiteSpace(source))
                {
                    // A field with no source of its own borrows the Source of the table named by
                    // pktabelid. It becomes an empty string when that table is not found.
                    source = Instance.TableDefinitions.FirstOrDefault(td => td.TableId == field.pktabelid)?.Source ?? "";
                }

                // Type x is laid out differently from all others: its label sits in column 0, its
                // input in column 1, and it gets 300 extra height. Every other type has its label
                // in column 1 and its input at labelWidth. Source and RudeSource start out equal.
                screenData.FormComponents.Add(new FormComponent
                                                  {
                                                      ComponentId = field.FieldId,
                                                      Identification = (gridId != 0 ? $"{gridId}." : "") + field.Field,
                                                      TypeId = field.Type,
                                                      FieldType = SQLTypes[field.Type],
                                                      Row = count,
                                                      LabelRow = count,
                                                      Label = field.Label,
                                                      LabelColumn = field.Type == RubriekEnum.x ? 0 : 1,
                                                      LabelWidth = 0,
                                                      Column = field.Type == RubriekEnum.x ? 1 : labelWidth,
                                                      ColumnWidth = string.IsNullOrWhiteSpace(field.PostLabel) ? 0 : labelWidth,
                                                      Default = dataValue,
                                                      Mask = field.Mask,
                                                      ExtraHeight = field.Type == RubriekEnum.x ? 300 : 0,
                                                      ValidationsString = field.Validations,
                                                      InitialHeight = field.initielehoogte.GetValueOrDefault(),
                                                      RegieId = field.RegieId,
                                                      Source = source,
                                                      Formatting = field.Formatting,
                                                      Settings = field.Settings,
                                                      FieldFormatting = field.FieldFormatting,
                                                      RudeSource = source,
                                                      CelComponent = field.celcomponent,
                                                      Length = field.Length,
                                                      GridId = gridId,
                                                      RelatedTable = field.pktabelid,
                                                      Explanation = field.Explanation,
                                                      Visibility = screenData.FormSettings.ContainsKey($"field{field.FieldId}") ? 2 : 1,
                                                      Layer = field.Layer
                                                  });
                // Registration happens only after the component is added. Only hidden fields that
                // come later in the sorted order can use the mapping.
                if (field.Type == RubriekEnum.ReaderString && (field.Formatting?.ToLower().Contains("clientcolumnname=") ?? false))
                {
                    // The key is searched in lower case, but the value is read from the parsed
                    // dictionary under "clientcolumnname".
                    var clientColumn = field.Formatting.ToValueDictionary().GetAs<string>("clientcolumnname", null);
                    // Add throws if two ReaderString fields name the same client column.
                    addedForeignKeys.Add(clientColumn, field.Field);
                }

                // The post label shares the input's row and sits at label column 8, two columns
                // wide.
                if (!string.IsNullOrWhiteSpace(field.PostLabel))
                {
                    // The id is kept apart from the block header id, e.g. FieldId 12 gives -1012
                    // here against -12 for its header.
                    screenData.FormComponents.Add(new FormComponent
                                                      {
                                                          ComponentId = (field.FieldId * -1) - 1000,
                                                          Identification =(gridId != 0 ? $"{gridId}." : "")+ "tekstna" + field.Field,
                                                          TypeId = RubriekEnum.Postlabel,
                                                          Row = count,
                                                          LabelRow = count,
                                                          Label = field.PostLabel,
                                                          LabelColumn = 8,
                                                          LabelWidth = 2,
                                                          Column = 0,
                                                          GridId = gridId,
                                                          ValidationsString = "",
                                                          Visibility = 1,
                                                          Layer = field.Layer,
                                                          Source = string.Empty
                                                      });
                }
                // Only fields with RegieId 0 that are not of type field are bound to insert and
                // update. Visible fields with a positive RegieId below 10 get a component but are
                // not written.
                if (field.Type != RubriekEnum.field && field.RegieId == 0)
                {
                    // The column is added before its value, so the two lists stay in the same
                    // order.
                    insertfields.Append("[" + field.Field + "], ");
                    // Type ids of 700 and up are referenced with a ".quote" suffix, so their value
                    // is put in as a quoted string. Lower ids go in as they are.
                    if((int)field.Type >= 700)
                    {
                        // For gridId 3, field "naam" and a type id of 700 or more, this gives
                        // "[&3.naam.quote],". The update part gives ", [naam] = [&3.naam.quote]".
                        insertvalues.Append("[&" + (gridId != 0 ? $"{gridId}." : "") + field.Field + ".quote],");
                        updateFields.Append(", [" + field.Field + "] = [&" + (gridId != 0 ? $"{gridId}." : "") + field.Field + ".quote]");
                    }
                    else
                    {
                        // Without a grid, field "naam" gives "[&naam]," and ", [naam] = [&naam]".
                        insertvalues.Append("[&" + (gridId != 0 ? $"{gridId}." : "") + field.Field + "],");
                        updateFields.Append(", [" + field.Field + "] = [&" + (gridId != 0 ? $"{gridId}." : "") + field.Field + "]");
                    }
                    
                }
            }
        }
        // Only scripts with betreftid 4 are read here, the same code used by the generated
        // defaults. Screen forms use 1.
        var scripts = sqlBase.RetrieveObjects<FormScript>($"select * from {Instance.DesignDb}isscript where betreftid=4 and bijid={tableId}",false,"",true);
        screenData.FormScripts.AddRange(scripts);

        var logics = sqlBase.RetrieveObjects<FormLogic>($"select * from {Instance.DesignDb}islogica where betreftid=4 and bijid={tableId}",false,"",true);
        // Each rule is copied with the caller's gridId. Only If, ScriptIf, ScriptElse and Onload
        // are carried over from the loaded row.
        screenData.FormLogics.AddRange(logics.Select(l => new FormLogic()
                                                              {
                                                                  GridId = gridId,
                                                                  If = l.If,
                                                                  ScriptElse = l.ScriptElse,
                                                                  ScriptIf = l.ScriptIf,
                                                                  Onload = l.Onload
                                                              }));


        // Default scripts are added only for events the design database does not already define
        // for this table. Scripts it defines take precedence.
        var isscript = screenData.FormScripts.Where(x => x.BijId == tableId && x.BetreftId == 4);

        // query is reused by every default below and only holds the script most recently built.
        var query = string.Empty;
        if (!isscript.Any(x => x.EventId == ScriptEvents.DataButtonNew))
        {
            // The script text is the caption word followed by the table's NewCaptionPrefix.
            query = "Nieuw" + tableDefinition.NewCaptionPrefix;
            screenData.FormScripts.Add(new FormScript() { EventId = ScriptEvents.DataButtonNew, GridId = gridId, BijId = tableId, BetreftId = 4, Script = query });
        }
        if (!isscript.Any(x => x.EventId == ScriptEvents.DataButtonSave))
        {
            // The reader lines and the id assignment go in front of the insert. Trim removes the
            // trailing comma from the value lists. With no fields at all the column list is empty,
            // which gives invalid SQL.
            query = $"{tableDefReader}{varid}insert into {database}{tableDefinition.Table} ({insertfields.ToString().Trim(',', ' ')}) {addToInsert} values ({insertvalues.ToString().Trim(',', ' ')})";
            // With reader line "VAR id=#T;", an ID field "Id" and fields a and b, the text is that
            // line, a newline, then "VAR id=insert into <database>T ([a], [b])  output inserted.Id
            // values ([&id],[&b])". In this example a is the ReaderID field and b an ordinary one.
            screenData.FormScripts.Add(new FormScript() { EventId = ScriptEvents.DataButtonSave, GridId = gridId, BijId = tableId, BetreftId = 4, Script = query });
        }
        if (!isscript.Any(x => x.EventId == ScriptEvents.DataButtonEdit))
        {
            // A leading "e " is dropped from the caption prefix for the edit caption, e.g. "e
            // klant" becomes "Bewerk klant #[&id]". Contains matches "e " anywhere in the prefix,
            // yet Substring(2) always cuts from the start.
            query = "Bewerk " + (tableDefinition.NewCaptionPrefix.Contains("e ") ? tableDefinition.NewCaptionPrefix.Substring(2) : tableDefinition.NewCaptionPrefix) + " #[&" + (gridId != 0 ? $"{gridId}." : "") + "id]";
            // The caption ends with a reference to the current id, prefixed with the gridId inside
            // a grid.
            screenData.FormScripts.Add(new FormScript() { EventId = ScriptEvents.DataButtonEdit, GridId = gridId, BijId = tableId, BetreftId = 4, Script = query });
        }
        if (!isscript.Any(x => x.EventId == ScriptEvents.DataButtonRetrieve))
        {
            // The row is read back by KeyField, matched against the id variable that the save
            // script filled.
            query = $"SELECT * FROM {database}{tableDefinition.Table} WHERE {tableDefinition.KeyField} = [&" + (gridId != 0 ? $"{gridId}." : "") + "id]";
            screenData.FormScripts.Add(new FormScript() { EventId = ScriptEvents.DataButtonRetrieve, GridId = gridId, BijId = tableId, BetreftId = 4, Script = query });
        }
        if (!isscript.Any(x => x.EventId == ScriptEvents.DataButtonModify))
        {
            // Every update part starts with ", ", so Trim removes only the leading one. If nothing
            // was collected, the SET clause is empty.
            query = $"UPDATE {database}{tableDefinition.Table} SET {updateFields.ToString().Trim(',', ' ')} WHERE {tableDefinition.KeyField} = [&" + (gridId != 0 ? $"{gridId}." : "") + "id]";
            // For update parts ", [a] = [&a], [b] = [&b]", the clause becomes "SET [a] = [&a], [b]
            // = [&b]".
            screenData.FormScripts.Add(new FormScript() { EventId = ScriptEvents.DataButtonModify, GridId = gridId, BijId = tableId, BetreftId = 4, Script = query });
        }
        if (!isscript.Any(x => x.EventId == ScriptEvents.DataButtonDelete))
        {
            // The delete is limited to the row whose KeyField equals the current id.
            query = $"DELETE FROM {database}{tableDefinition.Table} WHERE {tableDefinition.KeyField} = [&" + (gridId != 0 ? $"{gridId}." : "") + "id]";
            screenData.FormScripts.Add(new FormScript() { EventId = ScriptEvents.DataButtonDelete, GridId = gridId, BijId = tableId, BetreftId = 4, Script = query });
        }
        // FormScripts holds the loaded design scripts first, followed by the defaults that were
        // added.
        return screenData;
    }

    /// <summary>
    /// Builds the lookup source for a related field. Unlike the scripts above, it adds ".dbo."
    /// between DatabaseName and the table. For example, DatabaseName "D", table "T", key "Id",
    /// filter field "TId" and gridId 0 give "select * from D.dbo.T where Id = [&amp;TId]".
    /// </summary>
    private string CreateSelect(int tableId, int pkFieldId, int fkFilterFieldId, int gridId)
    {
        // Table name and database are taken from the first field definition of the table. First
        // throws if the table, the key field or the filter field has no definition.
        var tableDefinition = Instance.FieldDefinitions.First(fd => fd.TableId == tableId);
        var table = tableDefinition.Table;
        var database = tableDefinition.DatabaseName;
        var pk = Instance.FieldDefinitions.First(fd => fd.FieldId == pkFieldId).Field;
        var fk = Instance.FieldDefinitions.First(fd => fd.FieldId == fkFilterFieldId).Field;
        // This builds a lookup of the related row whose key equals this form's value of the filter
        // field.
        return $"select * from {database}.dbo.{table} where {pk} = [&" + (gridId != 0 ? $"{gridId}." : "") + fk + "]";
    }

    /// <summary>
    /// Loads a Screen-type form as the design database defines it, with no generated components or
    /// scripts. Components, scripts and logic rules are all selected by betreftid 1 and bijid
    /// screenId. Only the layer arguments of openArgs are used here, and FormSettings is not set.
    /// </summary>
    public ScreenDetailsData LoadFormScreenDefinitions(int hWnd, string panel, int screenId, int gridId = 0, Dictionary<string, string> openArgs = null)
    {
        var extraArgs = openArgs ?? new Dictionary<string, string>();
        var formData = new ScreenDetailsData
                           {
                               LayoutId = screenId,
                               LayoutType = FormViewType.Screen,
                               FormComponents = new List<FormComponent>(),
                               FormLogics = new List<FormLogic>(),
                               ScreenData = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase),
                               FormScripts = new List<FormScript>()
                           };
        // The two filters add up: "notlayer" gives NOT LIKE and "layer" appends LIKE. Single
        // quotes are doubled, e.g. "a'b" becomes " AND  c.layer LIKE '%a''b%'".
        string documentFilter = string.Empty;
        if (extraArgs.ContainsKey("notlayer"))
            documentFilter = $" AND  c.layer NOT LIKE '%{extraArgs.GetAs<string>("notlayer", null)?.Replace("'", "''")}%'";
        if (extraArgs.ContainsKey("layer"))
            documentFilter += $" AND  c.layer LIKE '%{extraArgs.GetAs<string>("layer", null)?.Replace("'", "''")}%'";

        // FormName comes from the screen's own row in isscherm.
        formData.FormName = sqlBase.RetrieveScalar<string>($"select scherm from {Instance.DesignDb}isscherm where schermId = {screenId}", null, "", true);
        // The inner join with a4tiepe drops components whose type has no type row. The left join
        // with a8velden keeps components without a linked field, with veldid returned as 0. Rows
        // come back sorted by row and then label column.
        formData.FormComponents.AddRange(sqlBase.RetrieveObjects<FormComponent>(
                                                               $@"SELECT c.pagina, c.componentid, c.identificatie, c.betreftid, c.bijid, c.tiepeid, c.regel, c.regel as labelregel, c.extraregels,
                                          c.label as labeltekst, c.labelkolom, c.labelbreedte, c.labelopmaak, c.kolom, c.kolombreedte, c.standaardwaarde, c.layer, c.masker, c.extrahoogte, c.proef, 
                                          c.zichtbaarheid, c.bron, c.opmaak, c.aansturing, c.veldopmaak, c.toelichting, c.gridid, '' as tekstna, v.bron as ruwebron,  r.celcomponent, 
                                          v.proef as veldproef, v.standaardwaarde as velddefault, v.masker as veldmasker, v.lengte, '' as control, '' as labelcontrol, 0 as haslogics, 
                                          '' as celopmaak, 0 as scanmask, 0 as elf, 0 as changed, v.aansturingvld as veldbronaansturing, v.opmaakvld as veldbronopmaak, 
                                          v.veldopmaakvld as veldopmaakveld, coalesce(v.initielehoogte, r.initielehoogte) as initielehoogte, isnull(v.veldid,0) as veldid, r.sqlserver as fieldType
                                          FROM {Instance.DesignDb}iscomponent c inner join {Instance.DesignDb}a4tiepe r on c.tiepeid=r.tiepeid  
                                          left join {Instance.DesignDb}a8velden v on v.veldid=c.veldid where c.bijid={screenId} and c.betreftid=1 {documentFilter}
                                           order by c.regel, c.labelkolom", false, "", true));
        formData.FormScripts.AddRange(sqlBase.RetrieveObjects<FormScript>($"select * from {Instance.DesignDb}isscript where betreftid=1 and bijid={screenId}",false,"",true));
        // Scripts with no grid of their own are given the caller's gridId. Scripts bound to a grid
        // keep theirs.
        foreach (var script in formData.FormScripts)
        {
            if (script.GridId == 0)
                script.GridId = gridId;
        }

        // Unlike the table form, the logic rules keep their stored GridId; the caller's gridId is
        // not applied to them.
        var logics = sqlBase.RetrieveObjects<FormLogic>($"select * from {Instance.DesignDb}islogica where betreftid=1 and bijid={screenId}",false,"",true);
        formData.FormLogics.AddRange(logics);
        return formData;

    }
}
