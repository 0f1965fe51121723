using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _elmeVik;
using _zalviTorGeneral;
using _selraLio;
using _selraLio.Enums;
using _selraLio.FormGenerator;
using _2WorkResources;
using _ralveTia;
using HtmlAgilityPack;
using _selraLio.General;
using _selraLio.Interfaces;
using System.ServiceProcess;




namespace _ixsaZo.Helpers
{
    public partial class VelraVexLayout : IZWorkLayout
    {
        private readonly ISqlBase sqlBase;
        private readonly IEvalManager evalManager;
        private readonly IZWorkHandler velraVexHandler;
        private readonly VelraVexSession Instance;
        private readonly Utilities Utility;
        private readonly Random random;
        private readonly string currentItem;

        private Dictionary<int, Dictionary<string, Timer>> RowSelectedTimer;

        #region interface IZWorkLayout implementation

        #region LoadFormWusDefinitions

        /// <summary>
        /// Implementation of the ILayoutBaseProvider.LoadFormWusDefinitions.  See XML documentation of this interface for more information
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="panel"></param>
        /// <param name="tableId"></param>
        /// <param name="openArgs"></param>
        /// <returns></returns>
        public ScreenDetailsData LoadFormWusDefinitions(int hwnd, string panel, int tableId, Dictionary<string, object> openArgs = null)
        {
            ScreenDetailsData screenDetails = new ScreenDetailsData
            {
                LayoutType = FormViewType.FormView,
                LayoutId = tableId,
                ScreenData = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase),
                FormComponents = new List<FormComponent>(),
                FormLogics = new List<FormLogic>(),
                FormScripts = new List<FormScript>()
            };

            Utility.AlertShow("not implemented yet", "LoadFormWusDefinitions", "", "notice", null, true, "", null);
            Logger.Warn("[EvalManager.LoadFormWusDefinitions] Not implemented yet.");
            return screenDetails;
        }

        #endregion

        #region LoadFormModelDefinitions

        /// <summary>
        /// Implementation of the ILayoutBaseProvider.LoadFormModelDefinitions.  See XML documentation of this interface for more information.  
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="panel"></param>
        /// <param name="modelGridId"></param>
        /// <param name="type"></param>
        /// <param name="baseGridId"></param>
        /// <param name="openArgs"></param>
        /// <returns></returns>
        public ScreenDetailsData LoadFormModelDefinitions(int hwnd, string panel, int modelGridId, int type, int baseGridId= 0,Dictionary<string, string> openArgs = null)
        {
            var result = new ScreenDetailsData
            {
                LayoutType = type == 5 ? FormViewType.NestingView : FormViewType.Grid,
                LayoutId = modelGridId,
                FormComponents = new List<FormComponent>(),
                FormLogics = new List<FormLogic>(),
                FormScripts = new List<FormScript>(),
                FormSettings = openArgs ?? new Dictionary<string, string>(),
                ScreenData = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase)
            };
            string selectLayer = result.FormSettings.GetAs<string>("layer", "");
            string dontSelectLayer = result.FormSettings.GetAs<string>("notlayer", "") ;
            bool styleRow = result.FormSettings.GetAs<string>("style",null)== "titles";
            int valueRow = styleRow ? 1 : result.FormSettings.GetAs<int>("split", 4);
            int labelRow = 0;
            int gridId = 0;
            int modelId = 0;
            string errmess = string.Empty;
            string rest = " and m.layout like '%W%'";
            Dictionary<string, string> setFields = new Dictionary<string, string>();

            if (type == 6)
            {
                result.ScreenData.Set("modelgridid", modelGridId);
                rest += $" and gridid={modelGridId}";
                baseGridId = modelGridId;
                //modelveldid van het koppelveld
                modelId = sqlBase.RetrieveScalar<int>($"select modelid from {Instance.DesignDb}a9modelveld where tiepeid=102 and modelveldid={baseGridId}");
            }
            else
            {
                modelId = modelGridId;
                rest += $" and m.modelid={modelId} and gridid=0";
            }

            var details = sqlBase.RetrieveDataTable(
                        @"SELECT m.*,  r.initielehoogte, r.celcomponent,  v.veld, v.tabelid, t.tabel, v.lengte, 
                       m.tekstna, coalesce(tr.bron,pkt.bron) as bron,  r.celcomponent, v.proef as veldproef, v.standaardwaarde as velddefault, v.masker as veldmasker, v.lengte, '' as control, '' as labelcontrol, 
                       tr.aansturing as veldbronaansturing, tr.opmaak as veldbronopmaak, tr.veldopmaak as veldopmaakveld, isnull(m.modelid,0) as veldid, case when isnull(tr.bron,'') = '' then 0 else 1 end as sourceType,
                       0 as haslogics, '' as celopmaak, 0 as scanmask, 0 as elf, 0 as changed, pk.veldid as pkveldid, pk.tabelid as pktabelid, tr.fkfilterveldid
                       FROM " + Instance.DesignDb + @"a9modelveld m LEFT JOIN " + Instance.DesignDb + @"a8veld v ON m.veldid=v.veldid LEFT JOIN " + Instance.DesignDb + @"A8tabel t ON v.tabelid=t.tabelid 
                       left join " + Instance.DesignDb + @"a9modelrelatie tr on m.modelveldid = tr.modelveldid 
                       INNER JOIN " + Instance.DesignDb + @"a4tiepe r ON m.tiepeid=r.tiepeid 
                       LEFT JOIN " + Instance.DesignDb + @"a8velden PK on tr.pkveldid=pk.veldid LEFT JOIN " + Instance.DesignDb + @"a8tabel PKT on pk.tabelid=pkt.tabelid
                        Where  m.regieid<= 0 and m.tiepeid >= 300 " + rest + " order by volgnummer", out errmess);

            if (details == null || !string.IsNullOrWhiteSpace(errmess))
            {
                Utility.AlertShow("fout bij uitvoeren select in 'LoadFormModelDefinitions' /r/ndetails : " + errmess);
                return null;
            }

            if (details.Rows.Count == 0)
            {
                return null;
            }

            int maxline = (details?.AsEnumerable().Max(x => (int)x["regel"])) ?? 1;
            StringBuilder[] lines = new StringBuilder[maxline + 1];
            StringBuilder[] vars = new StringBuilder[maxline + 1];
            StringBuilder[] selects = new StringBuilder[maxline + 1];
            StringBuilder[] wheres = new StringBuilder[maxline + 1];
            StringBuilder[] updates = new StringBuilder[maxline + 1];
            StringBuilder[] sets = new StringBuilder[maxline + 1];
            StringBuilder[] values = new StringBuilder[maxline + 1];

            if (baseGridId != 0)
            {
                labelRow = 1;
                result.FormComponents.Add(new FormComponent
                {
                    ComponentId = 1,
                    Identification = "dossierid",
                    TypeId = RubriekEnum.ComboboxNaam,
                    LabelRow = labelRow,
                    Row = labelRow + (styleRow ? 1 : 0),
                    Label = "dossier",
                    LabelColumn = 1,
                    LabelWidth = 0,
                    Column = valueRow,
                    ColumnWidth = 0,
                    Default = "0",
                    Mask = "",
                    ValidationsString = "5",
                    InitialHeight = 0,
                    Source = $"SELECT dossierid, case when dossier=bedrijf then model + ' ' + bedrijf else dossier end as dossier FROM #dossiers where modelid={modelId}",
                    RudeSource = $"SELECT dossierid, case when dossier=bedrijf then model + ' ' + bedrijf else dossier end as dossier FROM #dossiers where modelid={modelId}",
                    CelComponent = "celvaluepicker",
                    Formatting = "",
                    Settings = "",
                    FieldFormatting = "",
                    Length = 0,
                    GridId = 0,
                    Explanation = "Kies het dossier",
                    Visibility = result.FormSettings.ContainsKey("fieldDossier")? 2:1,
                    Layer = ""
                });
                labelRow++;
            }
            for (int i = 1; i <= maxline; i++)
            {
                lines[i] = new StringBuilder();
                vars[i] = new StringBuilder();
                selects[i] = new StringBuilder();
                wheres[i] = new StringBuilder();
                updates[i] = new StringBuilder();
                sets[i] = new StringBuilder();
                values[i] = new StringBuilder();

                if (baseGridId == 0)
                {
                    lines[i].Append($@"VAR id{i}=#dodata;{Environment.NewLine}insert into dodata(dosid, regel, dossierid, ");
                    vars[i].Append($@") VALUES ([&id{i}],{i},[&id],");
                    selects[i].Append($@"SELECT dossierid, dosid as id{i} ");
                    wheres[i].Append($@" FROM dodata WHERE dossierid=[&id] and regel={i}");
                    updates[i].Append($@"UPDATE dodata set ");
                    sets[i].Append($@" WHERE dosid=[&id{i}]");
                }
                else
                {
                    lines[i].Append($@"VAR id{i}=#dogrid;{Environment.NewLine}insert into dogrid(dogid, regel, gridid, dossierid, ");
                    vars[i].Append($@") VALUES ([&id{i}],{i},{baseGridId},[&id],");
                    if (i == 1 )
                    {
                        selects[i].Append($@"SELECT g.dossierid, g.dogid as id{i} ");
                        wheres[i].Append($@" FROM dogrid g WHERE g.dogid=[&id]");
                    }
                    else
                    {
                        selects[i].Append($@"SELECT g.dossierid, g.dogid as id{i} ");
                        wheres[i].Append($@" FROM dogrid g inner join dogrid one on g.dossierid=one.dossierid and g.gridid=one.gridid and g.regel=1 WHERE g.regel={i} and one.dogid=[&id]");
                    }
                    updates[i].Append($@"UPDATE dogrid set ");
                    sets[i].Append($@" WHERE dogid=[&id{i}]");
                }
            }
            // selects declareren
            foreach (DataRow dr in details.Rows)
            {
                int fieldNumber = dr.GetAs<int>("modelveldid", 0);
                string label = dr.GetAs<string>("identificatie");
                string rowLayer = dr.GetAs<string>("layout","");
                RubriekEnum typeId = dr.GetAs<RubriekEnum>("tiepeid");
                string databaseField = dr.GetAs<string>("veld");
                var validations = dr.GetAs<string>("proef", null).NullDefaultString();
                int lineNumber = dr.GetAs<int>("regel",0);
                if (lineNumber <= 0)
                {
                    lineNumber = 1;
                    Utility.AlertShow($"Ongeldige regel in model {modelGridId}", "", "", "warning",null,true,"",null);
                }
                List<int> valids = validations.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x)).ToList();

                // selects
                selects[lineNumber].Append(@"," +
                    ((baseGridId>0) ? "g." : "") + 
                    databaseField + 
                    " as [" + label + "]");
                #region check qs
                string value;
                if (result.FormSettings.ContainsKey($"set{fieldNumber}"))
                {
                    value = result.FormSettings.GetAs<string>($"set{fieldNumber}", null);
                }
                else
                {
                    value = dr.GetAs<string>("standaardwaarde", "");
                    if (value == "" && (!valids.Contains(5)) && (!valids.Contains(7)))
                    {
                        value = "null";
                    }
                    else
                    {
                        value = value.Quote();
                    }
                }
                #endregion

                if (result.FormSettings.ContainsKey($"field{fieldNumber}"))
                {
                    value = result.FormSettings.GetAs<string>($"field{fieldNumber}", null);

                    lines[lineNumber].Append(databaseField + ", ");
                    vars[lineNumber].Append(value + ",");
                    updates[lineNumber].Append((updates[lineNumber].ToString().EndsWith(" set ", StringComparison.CurrentCultureIgnoreCase)?"":",") + $" {databaseField}={value}");

                    result.FormSettings.Add("key." + label, value);
                }
                else if (!((int)dr["regieid"] < 10 &&
                                (selectLayer == "" || rowLayer.Contains(selectLayer)) && (dontSelectLayer == "" || !rowLayer.Contains(dontSelectLayer))))
                {
                    if (setFields.ContainsKey(label))
                    {
                        var key = "[&" + setFields.GetAs<string>(label, null) + "." + label + "]";

                        lines[lineNumber].Append(databaseField + ", ");
                        vars[lineNumber].Append(key + ",");
                        updates[lineNumber].Append((updates[lineNumber].ToString().EndsWith(" set ", StringComparison.CurrentCultureIgnoreCase) ? "" : ",") + $" {databaseField}={key}");
                    }
                    else
                    {
                        if (value != "null")
                        {
                            lines[lineNumber].Append(databaseField + ", ");
                            vars[lineNumber].Append(value + ",");
                        }
                        result.FormSettings.Add("key." + label, value);
                    }
                }
                else
                {
                    labelRow++;
                    string block = dr.GetAs<string>("blok", "");
                                        
                    if (!String.IsNullOrWhiteSpace(block))
                    {
                        result.FormComponents.Add(new FormComponent
                        {
                            ComponentId = modelId * -1,
                            Identification = "blok" + label,
                            TypeId = RubriekEnum.Blok,
                            LabelRow = labelRow,
                            Row = labelRow++,
                            Label = block,
                            LabelColumn = 1,
                            LabelWidth = 10,
                            Column = 0,
                            GridId = baseGridId,
                            ValidationsString = "",
                            Visibility = 1,
                            Layer = rowLayer,
                            Source = string.Empty
                        });
                    }
                    
                    string extraText =  dr.GetAs<string>("tekstna", "");
                    string aansturing = string.Empty;
                    string celbronaansturing = string.Empty;
                    string celbrondata = string.Empty; 
                    switch (typeId)
                    {
                        case RubriekEnum.CheckBox:
                            aansturing = dr.GetAs<string>("bron","");
                            celbronaansturing = "janee";
                            break;
                        case RubriekEnum.ComboboxTabel:
                        case RubriekEnum.PictureViaUrl:
                            aansturing = dr.GetAs<string>("aansturing", "");
                            celbronaansturing = aansturing;
                            break;
                        case RubriekEnum.ChildGrid:
                        case RubriekEnum.NestedGrid:
                            if (dr.GetAs<int>("SourceType")!=0)
                            {
                                int pktabel = dr.GetAs<int>("pktabelid");
                                int pkveld = dr.GetAs<int>("pkveldid");
                                int fkveld = dr.GetAs<int>("fkfilterveldid",0);
                                celbronaansturing = CreateSelect(pktabel,pkveld,fkveld,gridId);
                            }
                            break;
                        default:
                            aansturing = dr.GetAs<string>("bron","");
                            celbronaansturing = aansturing;
                            break;
                    }

                    string celfmt = dr.GetAs<string>("veldbronopmaak","");

                    result.FormComponents.Add(new FormComponent
                    {
                        // 'technische data
                        ComponentId = fieldNumber,
                        Identification = label,
                        TypeId = typeId,
                        LabelRow = labelRow,
                        Row = labelRow+(styleRow?1:0),
                        // 'labeldata
                        Label = dr.GetAs<string>("label", null),
                        LabelColumn = 1,
                        LabelWidth = 0,
                        // 'veld data
                        Column = valueRow,
                        ColumnWidth = extraText == "" ? 0 : valueRow,
                        Default = value, // 'waarde of 'select
                        Mask = dr.GetAs<string>("masker", ""),
                        ValidationsString = dr.GetAs<string>("proef",""),
                        InitialHeight = dr.GetAs<int>("initielehoogte"),
                        Source = aansturing,
                        RudeSource = celbronaansturing,
                        CelComponent = dr.GetAs<string>("celcomponent",""),
                        Formatting = celfmt,
                        Settings = dr.GetAs<string>("veldbronaansturing",""),
                        FieldFormatting = dr.GetAs<string>("veldopmaakveld",""),
                        Length = dr.GetAs<int>("lengte"),
                        GridId = 0,
                        Explanation = dr.GetAs<string>("toelichting", ""),
                        Visibility = result.FormSettings.ContainsKey($"field{fieldNumber}") ? 2 : 1,
                        Layer = rowLayer
                    });
                    labelRow+=(styleRow?1:0);
                    if (typeId == RubriekEnum.Label && celfmt.ToLower().Contains("clientcolumnname="))
                    {
                        var fmt = celfmt.ToValueDictionary(false, true).GetAs<string>("clientcolumnname", null);
                        setFields.Add(fmt, label);
                    }
                    if (!string.IsNullOrWhiteSpace(extraText))
                    {
                        result.FormComponents.Add(new FormComponent
                        {
                            ComponentId = modelId * -1 - 1000,
                            Identification = "tekstna" + label,
                            TypeId = RubriekEnum.TekstVeld,
                            Row = labelRow,
                            LabelRow = labelRow,
                            Label = extraText,
                            LabelColumn = 8,
                            LabelWidth = 2,
                            Column = 0,
                            GridId = baseGridId,
                            ValidationsString = "",
                            Visibility = 1,
                            Layer = rowLayer,
                            Source = string.Empty
                        });
                    }
                    // add parameters
                    lines[lineNumber].Append(databaseField + ", ");
                    if ((int)typeId >= 700)
                    {
                        vars[lineNumber].Append("[&" + label + ".quote],");
                        updates[lineNumber].Append((updates[lineNumber].ToString().EndsWith(" set ", StringComparison.CurrentCultureIgnoreCase) ? "" : ",") + $" {databaseField} = [&{label}.quote]");
                    }
                    else
                    {
                        vars[lineNumber].Append("[&" + label + "],");
                        updates[lineNumber].Append((updates[lineNumber].ToString().EndsWith(" set ", StringComparison.CurrentCultureIgnoreCase) ? "" : ",") + $" {databaseField} = [&{label}]");
                    }
                }
            }
            result.FormScripts.AddRange(sqlBase.RetrieveObjects<FormScript>($"select * from {Instance.DesignDb}isscript where betreftid=5 and bijid={modelId}"));
            result.FormLogics.AddRange(sqlBase.RetrieveObjects<FormLogic>($"select * from {Instance.DesignDb}islogica where betreftid=5 and bijid={modelId}"));
            var scripts = result.FormScripts.Where(x => x.BijId == modelId && x.BetreftId == 5);

            string insertScript = string.Empty;
            string selectScript = string.Empty;
            string updateScript = string.Empty;
            for (int i = 1; i <= maxline; i++)
            {
                insertScript += lines[i].ToString().TrimEnd(new char[] { ',', ' ' }) +
                                vars[i].ToString().TrimEnd(new char[] { ',', ' ' }) + ");" + Environment.NewLine;
                selectScript += selects[i].ToString() +
                            wheres[i].ToString() + ";" + Environment.NewLine;
                updateScript += updates[i].ToString() +
                            sets[i].ToString() + ";" + Environment.NewLine;
            }        

            if (!scripts.Any(x => x.EventId == ScriptEvents.RowInsert))
            {
                result.FormScripts.Add(new FormScript
                {
                    EventId = ScriptEvents.RowInsert,
                    GridId = gridId,
                    BijId = modelId,
                    BetreftId = type,
                    Script = insertScript                 
                });
            }

            if (!scripts.Any(x => x.EventId == ScriptEvents.RowSelect))
            {
                result.FormScripts.Add(new FormScript
                {
                    EventId = ScriptEvents.RowSelect,
                    GridId = gridId,
                    BijId = modelId,
                    BetreftId = type,
                    Script = selectScript
                });
            }

            if (!scripts.Any(x => x.EventId == ScriptEvents.RowUpdate))
            {
                result.FormScripts.Add(new FormScript
                {
                    EventId = ScriptEvents.RowUpdate,
                    GridId = gridId,
                    BijId = modelId,
                    BetreftId = type,
                    Script = updateScript
                });
            }

            return result;
        }
        #endregion
        #endregion

    }
}
