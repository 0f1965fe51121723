/*
 * Builds the HTML for a form from a template stored in the wussjabloon and wusgegeven tables,
 * filling in values from the shared wusbronnen dictionary. Every call receives a settings string
 * that is parsed into settingsDict. A top-level call (parentid 0) loads the template's sections,
 * chooses the current page and, for each section, loads the section's child elements. A child that
 * has a value column, or is of type lijst, triggers a recursive CreateWusForm call with parentid
 * set to that child. The recursive call lays out the child's own elements starting at the column
 * named by startkolom. Cells are placed on a ten-column grid, with index tracking the next free
 * column. Visibility rules from wuslogica, values, totals and the messages about missing required
 * fields are all shared across the recursion through instance fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using _selraLio;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Kei;
using _ixsaZo.EvalModules;

namespace _ixsaZo.Modules {
    //Class voor het WusFormulier

    internal partial class WusForm {

        /// <summary>
        /// Runs every template, element and rule query in this class. The trailing 40 argument is
        /// passed through unchanged.
        /// </summary>
        private readonly ISqlBase sqlBase;
        /// <summary>
        /// Executes the total expressions built in FillTotalsFromDict.
        /// </summary>
        private readonly IEvalManager evalManager;
        private readonly VelraVexSession Instance;

        /// <summary>
        /// Replaced at the start of every call, nested ones included. After a nested CreateWusForm
        /// returns, this field therefore holds the nested call's settings, and any later reads in
        /// the parent see those.
        /// </summary>
        private Dictionary<string, object> settingsDict;
        /// <summary>
        /// When false and no comform setting is given, the call switches to comform mode with
        /// Portal "comform". Nested calls receive it as astekst=1 or astekst=0.
        /// </summary>
        private bool astekst;
        /// <summary>
        /// Comma-separated element ids, used only when alleensecties is set, to pick the sections
        /// that contain those elements.
        /// </summary>
        private string marked;
        private bool aspdf;
        private readonly Utilities utility;

        private readonly IZWorkLayout velraVexLayout;
        private readonly IZWorkHandler velraVexHandler;
        private readonly KeiFunctions keiFunction;
        /// <summary>
        /// Only ever assigned true in this class, so once a call turns it on it stays on for later
        /// calls on the same instance. It gates AddRij, AddLabel and AddField together with
        /// tekenComform.
        /// </summary>
        private bool comform = false;
        

        /// <summary>
        /// When true, elements hidden by wuslogica rules stay visible. A lijst or bestanden element
        /// with a count of zero is also shown with one row instead of being hidden.
        /// </summary>
        private bool _donthide;
        public bool donthide {
            get => _donthide;
            set {
                _donthide = value;
                TriggerPropertyChanged(nameof(donthide));
            }
        }

        /// <summary>
        /// Selects the alternate layout columns (labelkolom2, waardekolom2 and so on) in every
        /// element query. Those columns are aliased back to the normal names, so WusGegeven is
        /// filled the same way either way. The sort order also changes, from volgorde to volgorde2.
        /// </summary>
        private bool _inkomend;
        public bool inkomend {
            get => _inkomend;
            set {
                _inkomend = value;
                TriggerPropertyChanged(nameof(inkomend));
            }
        }

        /// <summary>
        /// Set from the debug setting. It tints section and filler borders, merges the template's
        /// testparameters into the settings, shows identificaties in list headers and appends a
        /// dump of wusbronnen to the top-level output.
        /// </summary>
        private bool _debuggen;
        public bool debuggen {
            get => _debuggen;
            set {
                _debuggen = value;
                TriggerPropertyChanged(nameof(debuggen));
            }
        }

        /// <summary>
        /// Not read from the settings in CreateWusForm; it takes effect only when set through this
        /// property before the call. When true, only top-level sections that are parent or
        /// grandparent of an id in marked are loaded.
        /// </summary>
        private bool _alleensecties;
        public bool alleensecties {
            get => _alleensecties;
            set {
                _alleensecties = value;
                TriggerPropertyChanged(nameof(alleensecties));
            }
        }

        /// <summary>
        /// The page whose sections get tekenComform set. A top-level call resets it to the first
        /// section's page when the current value is not one of the template's pages.
        /// </summary>
        private int _pagina;
        public int pagina {
            get => _pagina;
            set {
                _pagina = value;
                TriggerPropertyChanged(nameof(pagina));
            }
        }

        /// <summary>
        /// The row count for the last lijst or bestanden element evaluated. It is passed to the
        /// next nested call as lijstaantal, so an element that does not recompute it passes on
        /// whatever an earlier element left here.
        /// </summary>
        public int R { get; private set; }

        /// <summary>
        /// Only stores the injected services. The KeiFunctions helper is built from the same
        /// services, with null as its third argument.
        /// </summary>
        public WusForm(ISqlBase sqlBase, IZWorkLayout velravexLayout, IEvalManager evalManager, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utilities) {
            this.sqlBase = sqlBase;
            this.evalManager = evalManager;
            Instance = instance;
            utility = utilities;
            this.velraVexLayout = velravexLayout;
            this.velraVexHandler = velraVexHandler;
            keiFunction = new KeiFunctions(sqlBase, velravexLayout, null, evalManager, velraVexHandler, instance, utilities);
        }


        private void TriggerPropertyChanged([CallerMemberName] string propertyName = "") { }

        /// <summary>
        /// Set while rendering a list header row to the column after the last header cell. The
        /// caller reads it after a nested call returns to know where to continue. Nothing resets
        /// it, so it carries the value from the most recent header rendered in any call.
        /// </summary>
        private int nextColumnIndex;

        //De methode die het wusformulier teruggeeft
        public string CreateWusForm(string settings) {
            // elementDatum and optieB are used only by the datum case further down.
            var elementDatum = new DateTime();
            // Decides whether this element's accumulated result is copied into content. A section
            // header clears it, and laying out any child sets it again.
            var boolean = true;
            var optieB = true;
            // Collects one empty cell per list-header column. It is appended after the rows when a
            // nested call finishes.
            var tekst = new StringBuilder();
            // result gathers the markup for the current element and is flushed into content, then
            // cleared, after that element's children are processed.
            var content = new StringBuilder();
            var result = new StringBuilder();

            // Keys read from here include astekst, marked, aspdf, donthide, inkomend, debug,
            // sjabloonid, parentid, startkolom, lijstidentificatie, lijstaantal, headerkolom,
            // comform and tekencomform. Any extra key=value pairs from an element's WaardeOpmaak
            // also end up here.
            settingsDict = settings.ToValueDictionary(false, true);

            astekst = settingsDict.GetAs("astekst", false);
            marked = settingsDict.GetAs("marked", "");
            aspdf = settingsDict.GetAs("aspdf", false);
            // The current property value is the default, so donthide, inkomend and debuggen keep
            // their previous values in nested calls unless the settings string names them.
            donthide = settingsDict.GetAs("donthide", donthide);
            inkomend = settingsDict.GetAs("inkomend", inkomend);
            debuggen = settingsDict.GetAs("debug", debuggen);


            // Stays empty at the top level. In a nested call it is the leading row cell that spans
            // the columns before startkolom.
            var fillerRow = "";
            var lijstIdentificatie = "";
            string cFontParent, cFontElement, cFontPage, cFontLabel;
            var tt = "";
            // The grid column where a nested call's cells begin. The top level starts at column 1.
            var FirstPageRow = 0;
            // How many times the children are repeated: 1 at the top level, and the parent's R in
            // a nested call.
            var intLijstAantal = 0;
            // How many entries of the list are already stored in wusbronnen. Entries up to this
            // count get an _#n suffix on their keys.
            var intMaximaalAantal = 0;
            // Forwarded to nested calls as comform=portal or comform=comform, so they resolve to
            // the same mode.
            var Portal = "";


            // Section and filler cell borders use cFontParent, and value cells use cFontElement.
            // The trailing semicolon lets LabelOpmaak style text be appended directly after it.
            if (debuggen) {
                cFontParent = "#E6CCB3;";
                cFontElement = "#CECECE;";
            }
            else {
                cFontParent = "#FFFFFF;";
                cFontElement = "#CECECE;";
            }
            // CSS class names for section headers and labels. cFontLabel is overwritten later by
            // the class that wusformkolomopmaak returns for each label.
            cFontPage = "wh1";
            cFontLabel = "kt1";

            // Stored as the value of a required datum element that has no value yet.
            var cDatum = new DateTime(1900, 1, 1);

            // A parentid of 0 means a top-level call that renders whole sections. Any other value
            // renders the children of that one element.
            int sjabloonid = settingsDict.GetAs("sjabloonid", 0);
            int parentId = settingsDict.GetAs("parentid", 0);

            IEnumerable<WusGegeven> subElements;
            // The top-level branch needs the template row to exist: if the query returns a table
            // with no rows, Rows[0] throws.
            if (parentId == 0) {

                DataRow dr = sqlBase.RetrieveDataTable($"select sjabloon, versieModel, kolombreedten, testparameters from wussjabloon where sjabloonid = {sjabloonid}", 40)?.Rows[0];

                if (debuggen) {
                    // In debug mode the template's testparameters are parsed like the settings and
                    // merged in, so test ids can come from the template itself.
                    settingsDict.AddRange(dr.GetAs<string>("testparameters", null).ToValueDictionary(false, true));
                }

                int intDossier = settingsDict.GetAs("dossierid", 0);
                int intDossierActie = settingsDict.GetAs("actieid", 0);
                int intKlant = settingsDict.GetAs("klantid", 0);

                var kolomBreedten = dr.GetAs("kolombreedten", "").ToValueDictionary(false, true);

                if (alleensecties) {
                    // Keeps only the entries that parse as integers. For example, "12, x ,7"
                    // becomes "12,7". When nothing remains, "null" is used so that the in (...)
                    // lists stay valid SQL and match no rows.
                    var markedIds = string.Join(",", (marked ?? "").Split(',').Select(x => x.Trim()).Where(x => int.TryParse(x, out _)));
                    if (string.IsNullOrEmpty(markedIds)) {
                        markedIds = "null";
                    }
                    if (inkomend) {
                        // Picks top-level sections (parentgegevenid 0) of this template that are
                        // either the direct parent or the grandparent of a marked element, ordered
                        // by volgnummer.
                        subElements = sqlBase.RetrieveObjects<WusGegeven>("select gegevenid, identificatie, referentie, aansturing, "
                            + "volgnummer,als, dan, tiepe, lijstidentificatie, labelkolom2 as labelkolom, "
                            + "labelspan2 as labelspan, labelopmaak2 as labelopmaak, "
                            + "waardekolom2 as waardekolom,  waardespan2 as waardespan, "
                            + "waardeopmaak2 as waardeopmaak, invoer2 as invoer, invoerid2 as invoerid, verplicht "
                            + $"from wusgegeven where (gegevenid in (select parentgegevenid from wusgegeven where gegevenid in ({markedIds}))" +
                            $" or gegevenid in (select p.parentgegevenid from wusgegeven g inner join wusgegeven p on g.parentgegevenid=p.gegevenid where g.gegevenid in ({markedIds}))) "
                            + $" and tiepe='sectie' and parentgegevenid=0 and sjabloonid={sjabloonid} order by volgnummer");
                    }
                    else {
                        subElements = sqlBase.RetrieveObjects<WusGegeven>("select gegevenid, identificatie, referentie, aansturing, "
                            + "volgnummer,als, dan, tiepe, lijstidentificatie, labelkolom, "
                            + "labelspan, labelopmaak, "
                            + "waardekolom, waardespan, "
                            + "waardeopmaak, invoer, invoerid, verplicht "
                                + $"from wusgegeven where (gegevenid in (select parentgegevenid from wusgegeven where gegevenid in ({markedIds}))" +
                                $" or gegevenid in (select p.parentgegevenid from wusgegeven g inner join wusgegeven p on g.parentgegevenid=p.gegevenid where g.gegevenid in ({markedIds}))) "
                    + $" and tiepe='sectie' and parentgegevenid=0 and sjabloonid={sjabloonid} order by volgnummer");
                    }
                }
                else {
                    // Without alleensecties, every top-level section of the template is loaded, in
                    // volgnummer order.
                    subElements = sqlBase.RetrieveObjects<WusGegeven>("select "
                        + " gegevenid, identificatie, referentie, aansturing, "
                        + "volgnummer,als, dan, tiepe, lijstidentificatie, labelkolom, "
                        + "labelspan, labelopmaak, "
                        + "waardekolom, waardespan, "
                        + "waardeopmaak, invoer, invoerid, verplicht"
                    + $" from wusgegeven where tiepe='sectie' and parentgegevenid=0 and sjabloonid={sjabloonid} order by volgnummer");
                }

                // A section's page is its Volgorde divided by 10 with integer division, and
                // Volgorde 0 is first mapped to 1000. For example, Volgorde values 12, 15, 27 and
                // 0 give pages 1, 2 and 100.
                paginas = subElements.Select(x => (x.Volgorde == 0 ? 1000 : x.Volgorde) / 10).Distinct().ToList();

                // If the template has no sections, First throws here.
                if (!paginas.Contains(pagina)) {
                    var firstSub = subElements.First().Volgorde;
                    pagina = (firstSub == 0 ? 1000 : firstSub) / 10;
                }

                // wusbronnen and onvolledig are created only by a top-level call and only once per
                // instance. Nested calls use them without a null check, so a top-level call must
                // run first, and values persist across later calls on the same instance.
                if (wusbronnen == null) {
                    wusbronnen = new Dictionary<string, object>();
                }

                if (onvolledig == null) {
                    onvolledig = new StringBuilder();
                }

                // de tabel header line
                tt = "<table width=100% style='table-layout:fixed;' bordercolor='#FFFFFF' border=0>";
                for (int i = 1; i <= 10; i++) {
                    string s = "";
                    if (kolomBreedten != null) {
                        if (kolomBreedten.ContainsKey($"k{i}")) {
                            s = $"style='width:{kolomBreedten.GetAs($"k{i}", 0)};'";
                        }
                    }
                    if (debuggen) {
                        tt += $"<th {s}>{i}</th>";
                    }
                }

                if (debuggen) {
                    tt += "<th style='width:250px;'>id</th>";
                }

                tt += "</tr>";

                FirstPageRow = 1;                          // eerste kolom
                intLijstAantal = 1;
            }
            else {
                // Passed by the parent as its current index, so this call's cells line up after
                // the cells the parent has already written in the same row.
                FirstPageRow = settingsDict.GetAs("startkolom", 1);
                // The parent element's identificatie. It is used to look up the stored entry count
                // and to suppress labels inside lists.
                lijstIdentificatie = settingsDict.GetAs<string>("lijstidentificatie", null);
                intLijstAantal = settingsDict.GetAs("lijstaantal", 0);                    //aantal elementen in de lijst

                // Pads the row up to the start column. For example, startkolom 4 gives an empty
                // cell with colspan 3.
                fillerRow = $"<tr><td style='border: 1px solid {cFontParent}' colspan={FirstPageRow - 1}></td>\r\n";

                // The stored value under the list's identificatie is read as the number of entries
                // already present.
                if (wusbronnen.ContainsKey(lijstIdentificatie)) {
                    intMaximaalAantal = wusbronnen.GetAs(lijstIdentificatie, 0);
                }
                else {
                    intMaximaalAantal = 0;
                }

                // In a nested call, subElements holds just the parent element itself, selected by
                // its gegevenid. Its children are then loaded in the loop below, like a section's
                // children.
                if (inkomend) {
                    subElements = sqlBase.RetrieveObjects<WusGegeven>("select gegevenid, identificatie, referentie, aansturing, "
                      + "volgnummer,als, dan, tiepe, lijstidentificatie, labelkolom2 as labelkolom, "
                       + "labelspan2 as labelspan, labelopmaak2 as labelopmaak, "
                       + "waardekolom2 as waardekolom,  waardespan2 as waardespan, "
                       + "waardeopmaak2 as waardeopmaak, invoer2 as invoer, invoerid2 as invoerid, verplicht"
                       + $" from wusgegeven where gegevenid={parentId} and sjabloonid={sjabloonid} order by volgnummer");
                }
                else {
                    subElements = sqlBase.RetrieveObjects<WusGegeven>("select gegevenid, identificatie, referentie, aansturing, "
                      + "volgnummer,als, dan, tiepe, lijstidentificatie, labelkolom, "
                      + "labelspan, labelopmaak, "
                      + "waardekolom, waardespan, "
                      + "waardeopmaak, invoer, invoerid, verplicht"
                       + $" from wusgegeven where gegevenid={parentId} and sjabloonid={sjabloonid} order by volgnummer");
                }
            }

            // nwbericht leaves comform as it is, and portal turns it on with Portal "portal". Any
            // other value turns it on with Portal "comform", but only when not rendering as text.
            if (settingsDict.GetAs<string>("comform", null) == "nwbericht") {
            }
            else if (settingsDict.GetAs<string>("comform", null) == "portal") {
                comform = true;
                Portal = "portal";
            }
            else {
                if (!astekst) {
                    comform = true;
                    Portal = "comform";
                }

            }
            var index = 1;
            foreach (var subElement in subElements) {
                if (subElement.LabelKolom < index || index > 0) {
                    index = 1;
                    result.Append("</tr>\r\n");
                }

                // At the top level, each section first gets its own header row. Its header cell is
                // preceded by an empty cell covering the columns before LabelKolom.
                if (parentId == 0) {
                    // tekenComform is true only for sections on the current page. For example,
                    // with pagina 2, a section with Volgorde 23 qualifies and one with Volgorde 31
                    // does not.
                    var intPagina = subElement.Volgorde / 10;
                    tekenComform = intPagina == pagina;
                    if (subElement.LabelKolom > 0) {
                        if (subElement.LabelKolom > 1) {
                            result.AppendLine($"<td  style='border: 1px solid {cFontParent}' colspan={subElement.LabelKolom - 1}>&nbsp;</td>");
                        }
                        // Without an explicit span, the header runs to column 10. For example,
                        // LabelKolom 3 gives an empty cell with colspan 2 followed by a header
                        // with colspan 8, filling the ten-column grid.
                        var intLabelSpan = subElement.LabelSpan > 0 ? subElement.LabelSpan : 11 - subElement.LabelKolom;
                        if (comform && tekenComform) {
                            AddRij();
                            AddLabel(subElement, subElement.LabelKolom, intLabelSpan, subElement.Referentie, "");
                            AddRij();
                        }
                        // The _RG suffix on the cell id and type='sectie' mark the section header
                        // cell. LabelOpmaak is appended to the border style as raw CSS.
                        result.AppendLine($"<td id='{subElement.GegevenId}_RG' type='sectie' class='{cFontPage}' style='padding-top: 15px;padding-bottom:5px;border: 1px solid {cFontParent + subElement.LabelOpmaak}' colspan=\"{intLabelSpan}\">{subElement.Referentie}</td>");
                        result.AppendLine("</tr>");
                    }
                    boolean = false;
                }
                else {
                    // Nested calls take tekenComform from the value the parent passed, since they
                    // have no section page to compare.
                    tekenComform = settingsDict.GetAs("tekencomform", false);
                }

                // Children are ordered by volgorde, or volgorde2 in inkomend mode, with null or 0
                // sorted last as 1000, and then by volgnummer.
                IEnumerable<WusGegeven> SubSubElements;
                if (inkomend) {
                    SubSubElements = sqlBase.RetrieveObjects<WusGegeven>("select gegevenid, identificatie, referentie, aansturing, "
                            + "volgnummer,als, dan, tiepe, lijstidentificatie, labelkolom2 as labelkolom, "
                            + "labelspan2 as labelspan, labelopmaak2 as labelopmaak, "
                            + "waardekolom2 as waardekolom,  waardespan2 as waardespan, "
                            + "waardeopmaak2 as waardeopmaak, invoer2 as invoer, invoerid2 as invoerid, verplicht"
                            + $" from wuselementen({sjabloonid}) where parentgegevenid= {subElement.GegevenId} "
                            + " order by case when isnull(volgorde2,0) = 0 then 1000 else volgorde2 end, volgnummer");
                }
                else {
                    SubSubElements = sqlBase.RetrieveObjects<WusGegeven>("select gegevenid, identificatie, referentie, aansturing, "
                             + "volgnummer,als, dan, tiepe, lijstidentificatie, labelkolom, "
                             + "labelspan, labelopmaak, "
                             + "waardekolom, waardespan, "
                             + "waardeopmaak, invoer, invoerid, verplicht"
                             + $" from wuselementen({sjabloonid}) where parentgegevenid= {subElement.GegevenId}"
                             + " order by case when isnull(volgorde,0) = 0 then 1000 else volgorde end, volgnummer");
                }

                var addStyle = string.Empty;

                // Only an element with children produces cells. result is flushed to content and
                // cleared inside this block.
                if (SubSubElements.Any()) {
                    if (intLijstAantal > 0 && parentId > 0) {
                        // headerkolom is the parent element's WaardeKolom, so a list whose parent
                        // has a value column gets a heading row before its entries.
                        if (settingsDict.GetAs("headerkolom", 0) > 0) // dan komt er een header met kolomkoppen
                        {
                            // If the first child starts right of the start column, the header row
                            // is opened with the filler cell first.
                            if (SubSubElements.First().WaardeKolom > FirstPageRow) {
                                result.AppendLine(fillerRow);          // vul de tot de beginkolom door te arceren
                                tekst.AppendLine(fillerRow);
                                AddRij();
                                index = FirstPageRow;
                            }

                            foreach (var y in SubSubElements) {
                                var identificatie = y.Identificatie;
                                // A header cell spans WaardeSpan, or the rest of the grid from the
                                // start column. For example, FirstPageRow 4 with no span gives
                                // colspan 7.
                                var SpanKolom = y.WaardeSpan == 0 ? 11 - FirstPageRow : y.WaardeSpan;
                                addStyle = string.Empty;
                                if (y.Tiepe == "euro") {
                                    addStyle = "text-align:right;";
                                }
                                // This rebuilds addStyle completely. The class, border and colspan
                                // are set together with any right alignment chosen for euro
                                // columns.
                                addStyle = $" class='{cFontLabel}' style='{addStyle}border: 1px solid {cFontParent};' colspan=\"{SpanKolom}\"";
                                AddLabel(y, y.WaardeKolom, SpanKolom, y.Referentie, y.LabelOpmaak);
                                if (debuggen) {
                                    result.AppendLine($"<td {addStyle}><span class=hekje>{identificatie}</span></br>{y.Referentie}</td>");
                                }
                                else {
                                    result.AppendLine($"<td {addStyle}>{y.Referentie}</td>");
                                }
                                // Adds a placeholder cell to tekst for each header column. tekst
                                // is written out after the list rows.
                                tekst.AppendLine("<td>&nbsp;</td>");
                                index += SpanKolom;
                                // Leaves the column after the header for the parent to continue
                                // from once this nested call returns.
                                nextColumnIndex = index + 1;
                            }

                            result.AppendLine("</tr>");

                            // After the header row the next row starts at column 1. Without a
                            // header, rows start at the start column.
                            index = 1;
                            AddRij();
                        }
                        else {
                            index = FirstPageRow;
                        }
                    }

                    object inhoud = addStyle;

                    // Repeats the children once per list entry, so a lijst whose R is 3 renders
                    // its children three times.
                    for (int i = 1; i <= intLijstAantal; i++) {
                        var addFix = "";
                        // For example, with lijstaantal 3 and a stored count of 2, the keys get
                        // the suffixes _#1 and _#2, while the third pass uses no suffix and reads
                        // the unsuffixed keys.
                        if (i <= intMaximaalAantal && parentId > 0) {
                            addFix = $"_#{i}";
                        }

                        if (parentId == 0) {
                            index = 1;
                        }
                        else {
                            if (parentId > 0) {
                                // When the current column has moved past the first child's value
                                // column, the next list entry starts a new row, padded to the
                                // start column.
                                if (index > SubSubElements.First().WaardeKolom) {   //binnen de lijst een nieuwe regel
                                    result.AppendLine(fillerRow);
                                    index = FirstPageRow;
                                    AddRij();
                                }
                            }
                        }

                        foreach (var subSubElement in SubSubElements) {
                            inhoud = "";
                            // An element with InvoerId 60 or 30 starts as not relevant. InvoerId
                            // 11 starts the invoerId flag, which the rules below may clear.
                            var boIsNietRelevant = subSubElement.InvoerId == 60 || subSubElement.InvoerId == 30;
                            var invoerId = subSubElement.InvoerId == 11;
                            var tekst1 = "";

                            // Elements with Dan set to 1 depend on wuslogica rules whose
                            // danidentificatie is this element. Each rule compares the value of
                            // the rule's source element (joined as g.identificatie) with a test
                            // value.
                            if (subSubElement.Dan == 1 && !boIsNietRelevant) {
                                var logicaRows = sqlBase.RetrieveDataTable("select vergelijking, testwaarde, testidentificatie, g.identificatie, g.tiepe from wuslogica l " +
                                   $"inner join wusgegeven g on g.identificatie=l.alsidentificatie and g.sjabloonid=l.sjabloonid  where danidentificatie={subSubElement.Identificatie.Quote()} and l.sjabloonid={sjabloonid}", 40);

                                // tel counts the rules that hold. The element stays relevant only
                                // when every rule holds.
                                if (logicaRows.Rows.Count > 0) {
                                    int tel = 0;
                                    foreach (DataRow dr in logicaRows.Rows) {
                                        // Reads the __isrelevant flag stored for the rule's source
                                        // element, defaulting to true when none is stored.
                                        var boisrelevant = wusbronnen.GetAs($"{dr.GetAs<string>("identificatie", null)}__isrelevant", true);
                                        object value;
                                        // The test value is another element's stored value when
                                        // testidentificatie is set, and otherwise the literal
                                        // testwaarde from the rule.
                                        if (!string.IsNullOrWhiteSpace(dr.GetAs<string>("testidentificatie", null))) {
                                            value = wusbronnen.GetAs<object>(dr.GetAs<string>("testidentificatie", null), null);
                                        }
                                        else {
                                            value = dr.GetAs<object>("testwaarde", null);
                                        }

                                        // A rule is counted only if the flag is true and the
                                        // source element has a stored value. Otherwise it adds
                                        // nothing to tel, which leaves the element not relevant
                                        // unless donthide is set.
                                        if (boisrelevant && wusbronnen.ContainsKey(dr.GetAs<string>("identificatie", null))) {
                                            // The source element's type decides the comparison.
                                            // Unknown types match no case and leave tel unchanged.
                                            switch (dr.GetAs<string>("tiepe", null).ToLower()) {
                                                case "euro":
                                                case "optie":
                                                case "totaal":
                                                    switch (dr.GetAs<string>("vergelijking", null)) {
                                                        case "isgelijkaan":

                                                            // Numeric comparisons read the stored value as int,
                                                            // defaulting to 0, and convert the test value with
                                                            // Convert.ToInt32. A null test value becomes 0, and
                                                            // a non-numeric string throws.
                                                            if (wusbronnen.GetAs<int>(dr.GetAs<string>("Identificatie", null), 0) == Convert.ToInt32(value)) {
                                                                tel++;
                                                            }
                                                            break;

                                                        case "isnietgelijkaan":
                                                        case "isongelijkaan":

                                                            if (!(wusbronnen.GetAs<int>(dr.GetAs<string>("Identificatie", null), 0) == Convert.ToInt32(value))) {
                                                                tel++;
                                                            }
                                                            break;

                                                        case "isgroterdan":

                                                            if (wusbronnen.GetAs<int>(dr.GetAs<string>("Identificatie", null), 0) > Convert.ToInt32(value)) {
                                                                tel++;
                                                            }
                                                            break;

                                                        case "isgroterofgelijkaan":

                                                            // Greater-or-equal is written as not less-than. For
                                                            // example, a stored 5 against a test value of 5
                                                            // counts.
                                                            if (!(wusbronnen.GetAs<int>(dr.GetAs<string>("Identificatie", null), 0) < Convert.ToInt32(value))) {
                                                                tel++;
                                                            }
                                                            break;

                                                        case "iskleinerdan":
                                                            if (wusbronnen.GetAs<int>(dr.GetAs<string>("Identificatie", null), 0) < Convert.ToInt32(value)) {
                                                                tel++;
                                                            }
                                                            break;

                                                        case "iskleinerofgelijkaan":

                                                            // Less-or-equal is written as not greater-than, so
                                                            // equal values count here too.
                                                            if (!(wusbronnen.GetAs<int>(dr.GetAs<string>("Identificatie", null), 0) > Convert.ToInt32(value))) {
                                                                tel++;
                                                            }

                                                            break;
                                                    }
                                                    break;

                                                // Yes/no sources are compared as booleans, with the
                                                // test value converted through ReturnValue.
                                                case "janee":
                                                    switch (dr.GetAs<string>("vergelijking", null)) {
                                                        case "isgelijkaan":
                                                            if (wusbronnen.GetAs(dr.GetAs<string>("Identificatie", null), false) == value.ReturnValue(false)) {
                                                                tel++;
                                                            }
                                                            break;

                                                        case "isnietgelijkaan":
                                                            if (!(wusbronnen.GetAs(dr.GetAs<string>("Identificatie", null), false) == value.ReturnValue(false))) {
                                                                tel++;
                                                            }
                                                            break;

                                                        case "isongelijkaan":
                                                            if (!((wusbronnen.GetAs(dr.GetAs<string>("Identificatie", null), !value.ReturnValue(false)) == value.ReturnValue(false)))) {
                                                                tel++;
                                                            }
                                                            break;
                                                    }
                                                    break;

                                                // A lijst source rule holds whenever its stored
                                                // value is non-zero, whatever the comparison or test
                                                // value.
                                                case "lijst":

                                                    if (wusbronnen.GetAs(dr.GetAs<string>("Identificatie", null), 0) != 0) {
                                                        tel++;
                                                    }
                                                    break;
                                            }

                                            // Once an isongelijkaan rule has been counted, the
                                            // loop stops evaluating further rules. Any rules not
                                            // yet evaluated add nothing to tel.
                                            if (dr.GetAs<string>("vergelijking", null).Equals("isongelijkaan", StringComparison.OrdinalIgnoreCase) && tel > 0) {
                                                break;
                                            }
                                        }
                                    }

                                    // A required element whose rules do not all hold loses its
                                    // required flag, so it does not add a missing-field message.
                                    if (invoerId && tel != logicaRows.Rows.Count) {
                                        invoerId = false;
                                    }

                                    // For example, with 2 rules of which only 1 holds, tel is 1,
                                    // so the element is not relevant unless donthide is set.
                                    boIsNietRelevant = tel != logicaRows.Rows.Count && !donthide;
                                }
                            }

                            // A child whose label or value column lies left of the current column
                            // starts a new table row. For example, index 7 with LabelKolom 2
                            // closes the row and resets index to 1.
                            if ((subSubElement.LabelKolom < index && subSubElement.LabelKolom > 0) || (subSubElement.WaardeKolom < index && subSubElement.WaardeKolom > 0)) {
                                result.AppendLine("</tr><tr>");
                                AddRij();
                                index = 1;
                            }

                            // Value lookup and required-field checks are skipped for elements
                            // without an identificatie and for InvoerId 60.
                            if (!string.IsNullOrEmpty(subSubElement.Identificatie) && subSubElement.InvoerId != 60) {
                                // Within a list, each entry's value is stored under the
                                // identificatie plus its _#n suffix.
                                var dictContainsKey = wusbronnen.ContainsKey($"{subSubElement.Identificatie}{addFix}");
                                switch (subSubElement.Tiepe.ToLower()) {
                                    case "totaal":
                                        // Totals are evaluated from the current wusbronnen. The
                                        // result is formatted with two decimals, using the current
                                        // culture's separators, and an evaluation error shows as
                                        // fout #gegevenid.
                                        var value = FillTotalsFromDict(subSubElement.Aansturing, subSubElement.Identificatie, wusbronnen, out var foutresultaat);
                                        if (string.IsNullOrEmpty(foutresultaat)) {
                                            inhoud = value.ToString("#,##0.00");
                                        }
                                        else {
                                            inhoud = $"fout #{subSubElement.GegevenId}";
                                        }

                                        // The total is stored even when evaluation failed (then
                                        // 0), so totals that come later in the ordering can
                                        // reference it. Totals therefore see only values stored
                                        // before them in processing order.
                                        wusbronnen.Set($"{subSubElement.Identificatie}{addFix}", value);

                                        break;

                                    // For lijst and bestanden the stored value is the number of
                                    // entries. A required element without a stored value gets 0,
                                    // which then produces the missing message.
                                    case "lijst":
                                    case "bestanden":
                                        if (dictContainsKey) {
                                            inhoud = wusbronnen.GetAs<string>($"{subSubElement.Identificatie}{addFix}", null);
                                        }
                                        else {
                                            if (subSubElement.InvoerId == 11 || (subSubElement.InvoerId == 0 && subSubElement.Verplicht == 1 && !boIsNietRelevant)) {
                                                wusbronnen.Set($"{subSubElement.Identificatie}{addFix}", 0);
                                            }
                                        }

                                        // Only a stored 0 counts as missing. An absent key reads
                                        // as -1 and adds no message.
                                        if (wusbronnen.GetAs($"{subSubElement.Identificatie}{addFix}", -1) == 0) {
                                            onvolledig.Append($"<li>{subSubElement.Referentie} is verplicht");
                                        }
                                        break;

                                    // For optie and janee, -1 marks "nothing chosen". A required
                                    // element without a value gets -1 stored, and its displayed
                                    // content becomes the first ';'-separated part of Aansturing.
                                    case "optie":
                                        if (dictContainsKey) {
                                            var intInhoud = wusbronnen.GetAs<int>($"{subSubElement.Identificatie}{addFix}", -1);
                                            inhoud = intInhoud.ToString();
                                        }
                                        else {
                                            if (subSubElement.InvoerId == 11 || (subSubElement.InvoerId == 0 && subSubElement.Verplicht == 1 && !boIsNietRelevant)) {
                                                inhoud = subSubElement.Aansturing.Split(';')[0];
                                                wusbronnen.Set($"{subSubElement.Identificatie}{addFix}", -1);
                                            }
                                        }
                                        // The missing message here depends only on InvoerId 11,
                                        // not on Verplicht.
                                        if (subSubElement.InvoerId == 11 && wusbronnen.GetAs($"{subSubElement.Identificatie}{addFix}", -1) == -1) {
                                            onvolledig.Append($"<li>{subSubElement.Referentie} is verplicht");
                                        }
                                        break;

                                    case "janee":
                                        if (dictContainsKey) {
                                            var intInhoud = wusbronnen.GetAs<int>($"{subSubElement.Identificatie}{addFix}", -1);
                                            inhoud = intInhoud.ToString();
                                        }
                                        else {
                                            if (subSubElement.InvoerId == 11 || (subSubElement.InvoerId == 0 && subSubElement.Verplicht == 1 && !boIsNietRelevant)) {
                                                inhoud = subSubElement.Aansturing.Split(';')[0];
                                                wusbronnen.Set($"{subSubElement.Identificatie}{addFix}", -1);
                                            }
                                        }
                                        if (subSubElement.InvoerId == 11 && wusbronnen.GetAs($"{subSubElement.Identificatie}{addFix}", -1) == -1) {
                                            onvolledig.Append($"<li>{subSubElement.Referentie} is verplicht");
                                        }
                                        break;

                                    default:
                                        // Free-form types show the stored value as a string when
                                        // it exists, and stay empty otherwise.
                                        if (dictContainsKey) {
                                            inhoud = wusbronnen.GetAs<string>($"{subSubElement.Identificatie}{addFix}", null);
                                        }

                                        // An element hidden by rules becomes visible again if it
                                        // already has a non-empty value, or whenever donthide is
                                        // set.
                                        if ((!string.IsNullOrEmpty(inhoud.ToString()) && boIsNietRelevant) || donthide) {
                                            boIsNietRelevant = false;
                                        }

                                        if (!boIsNietRelevant) {
                                            if (string.IsNullOrEmpty(tekst1)) {
                                                result.Append(tekst1);
                                                AddRij();           // dit is vreemd, toegevoegd
                                                tekst1 = "";
                                            }

                                            switch (subSubElement.Tiepe.ToLower()) {
                                                case "euro":
                                                    // A required euro element without a value gets 0
                                                    // stored. The amount is converted with
                                                    // Convert.ToDecimal and shown with two decimals, and
                                                    // 0 on a required element adds a missing message.
                                                    if (!dictContainsKey && subSubElement.InvoerId == 11) {
                                                        wusbronnen.Set($"{subSubElement.Identificatie}{addFix}", 0);
                                                    }

                                                    decimal xbedrag = dictContainsKey ? Convert.ToDecimal(inhoud) : 0m;
                                                    inhoud = xbedrag.ToString("#,##0.00");
                                                    if (subSubElement.InvoerId == 11 && xbedrag == 0) {
                                                        onvolledig.Append($"<li>{subSubElement.Referentie} is verplicht");
                                                    }

                                                    break;

                                                case "datum":
                                                    if (string.IsNullOrEmpty(inhoud.ToString())) {
                                                        if (inhoud is DateTime) {
                                                            elementDatum = (DateTime)inhoud;
                                                            optieB = true;
                                                        }
                                                        else {
                                                            optieB = false;
                                                        }

                                                        if (optieB) {
                                                            inhoud = elementDatum.ToString("d MMMM yyyy");
                                                        }
                                                    }

                                                    // A required date without a value gets the
                                                    // 1900-01-01 placeholder stored.
                                                    if (!dictContainsKey && subSubElement.InvoerId == 11) {
                                                        wusbronnen.Set($"{subSubElement.Identificatie}{addFix}", cDatum);
                                                    }
                                                    break;

                                                case "janee":
                                                    // Unlike the top-level janee case, this nested case
                                                    // is reached only for type names whose lowercase
                                                    // form is not one handled above.
                                                    if (!dictContainsKey) {
                                                        if (subSubElement.InvoerId == 11) {
                                                            wusbronnen.Set($"{subSubElement.Identificatie}{addFix}", 0);
                                                        }
                                                    }
                                                    break;

                                                case "tekst":
                                                case "memo":
                                                    // A required text or memo element gets an empty
                                                    // string stored, and an empty value adds a missing
                                                    // message closed with </li>.
                                                    if (!dictContainsKey && subSubElement.InvoerId == 11) {
                                                        wusbronnen.Set($"{subSubElement.Identificatie}{addFix}", "");
                                                    }

                                                    if (subSubElement.InvoerId == 11 && string.IsNullOrEmpty(inhoud.ToString())) {
                                                        onvolledig.Append($"<li>{subSubElement.Referentie} is verplicht</li>");
                                                    }
                                                    break;

                                            }


                                        }
                                        break;
                                }

                                // Equivalent to: the type is lijst or bestanden and the element is
                                // relevant, or the element is not relevant and donthide is set.
                                // The second part applies to any type.
                                if (!((subSubElement.Tiepe.ToLower() != "lijst" && subSubElement.Tiepe.ToLower() != "bestanden") || boIsNietRelevant)
                                                 || (boIsNietRelevant && donthide)) {
                                    // R becomes the numeric content, which is the list's entry
                                    // count. For example, a lijst with 3 stored entries gives R 3,
                                    // and the nested call then renders 3 rows.
                                    R = inhoud.ReturnValue(0);
                                    if (subSubElement.Tiepe.ToLower() == "bestanden") {
                                        // bestanden gets one extra row, so 2 stored files give R
                                        // 3.
                                        R++;
                                    }
                                    // A zero count hides the element unless donthide is set, in
                                    // which case it is shown with one row.
                                    if (R == 0) {
                                        if (donthide) {
                                            R = 1;
                                            boIsNietRelevant = false;
                                        }
                                        else {
                                            boIsNietRelevant = true;
                                        }
                                    }
                                }
                            }

                            // Labels are written only outside lists (the top level has no
                            // lijstIdentificatie), only for relevant elements, and only when the
                            // label sits left of the value or there is no value column.
                            if (string.IsNullOrWhiteSpace(lijstIdentificatie) && subSubElement.LabelKolom > 0 && !boIsNietRelevant
                                && (subSubElement.WaardeKolom == 0 || !(subSubElement.WaardeKolom < subSubElement.LabelKolom))) {

                                // Without LabelSpan, the label fills the gap up to the value
                                // column, with at least one column. For example, LabelKolom 2 and
                                // WaardeKolom 5 give colspan 3, and LabelKolom 5 with WaardeKolom
                                // 0 gives colspan 1.
                                int intSpanKolom = subSubElement.LabelSpan == 0 ? subSubElement.WaardeKolom - subSubElement.LabelKolom : subSubElement.LabelSpan;
                                intSpanKolom = Math.Max(intSpanKolom, 1);
                                boolean = true;
                                // An empty cell with the _TP suffix fills the columns between the
                                // current position and the label.
                                if (subSubElement.LabelKolom > index) {
                                    result.AppendLine($"<td id='{subSubElement.GegevenId}_TP' style='border: 1px solid {cFontParent}' colspan={subSubElement.LabelKolom - index}></td>");
                                    index = subSubElement.LabelKolom;
                                }

                                // The class returned for the label replaces cFontLabel, so later
                                // header cells and labels in this call use it.
                                wusformkolomopmaak("", "Label", subSubElement.LabelOpmaak, subSubElement.InvoerId, true, out var stijl, out var pretag, out var posttag, out var pre, out cFontLabel);
                                result.AppendLine($"<td id='{subSubElement.GegevenId}_L' class='{cFontLabel}' style='border: 1px solid {cFontParent + stijl}' colspan=\"{intSpanKolom}\">"
                                  + pretag + pre + subSubElement.Referentie);

                                result.AppendLine(posttag);
                                AddLabel(subSubElement, subSubElement.LabelKolom, intSpanKolom, subSubElement.Referentie, subSubElement.LabelOpmaak);

                                if (subSubElement.WaardeKolom > subSubElement.LabelKolom) {
                                    result.AppendLine("</td>");
                                }

                                // The next free column is just after the label's span.
                                index = subSubElement.LabelKolom + intSpanKolom;
                            }
                            // For elements that act as rule sources (Als 1), this element's
                            // boIsNietRelevant value is stored under the __isrelevant key. Rule
                            // evaluation for dependent elements reads that key.
                            if (subSubElement.Als == 1) {
                                wusbronnen.Set($"{subSubElement.Identificatie}__isrelevant", boIsNietRelevant);
                            }

                            // Relevant elements with a value column, and relevant lijst elements,
                            // are rendered by a nested call that lays out their children inline.
                            if ((subSubElement.WaardeKolom > 0 || subSubElement.Tiepe.ToLower() == "lijst") && !boIsNietRelevant) {
                                // The nested call gets this child as parentid and
                                // lijstidentificatie, the comform mode, astekst, inkomend and
                                // tekencomform as 1 or 0, its WaardeKolom as headerkolom, R as
                                // lijstaantal and the current column as startkolom. WaardeOpmaak
                                // is appended raw, so its key=value pairs become extra settings.
                                result.AppendLine(CreateWusForm($"sjabloonid={sjabloonid}&parentid={subSubElement.GegevenId}&lijstidentificatie={subSubElement.Identificatie}" +
                                    (comform ? "&comform=" + Portal : "") +
                                    $"&astekst={(astekst ? "1" : "0")}" +
                                    $"&inkomend={(inkomend ? "1" : "0")}" + $"&tekencomform={(tekenComform ? "1" : "0")}&headerkolom={subSubElement.WaardeKolom}&lijstaantal={R}&startkolom={index}&{subSubElement.WaardeOpmaak}"
                                    ));
                                // The column after the nested call's header cells is used when
                                // available. Otherwise 11, one past the grid, which makes the next
                                // child start a new row.
                                index = nextColumnIndex > 0 ? nextColumnIndex : 11;
                                boolean = true;
                                if (subSubElement.Tiepe.ToLower() == "lijst") {
                                    AddRij();
                                }
                            }
                            else {
                                // Otherwise the value cell is written here, after an empty cell
                                // that pads up to WaardeKolom.
                                if (subSubElement.WaardeKolom > index) {
                                    result.AppendLine($"<td style='border: 1px solid {cFontParent};' colspan={subSubElement.WaardeKolom - index}></td>");
                                    index = subSubElement.WaardeKolom;
                                }

                                // Without WaardeSpan, the value runs to column 10. For example,
                                // index 4 gives colspan 7.
                                var intSpanKolom = subSubElement.WaardeSpan == 0 ? 11 - index : subSubElement.WaardeSpan;
                                boolean = true;
                                // The styling, tags and class for the value cell come from
                                // WaardeOpmaak and the element type.
                                wusformkolomopmaak(subSubElement.GegevenId.ToString(), subSubElement.Tiepe, subSubElement.WaardeOpmaak, subSubElement.InvoerId, true, out var stijl1, out var pretag, out var posttag, out var pre, out var klasse);
                                // With compact=ja in WaardeOpmaak, line breaks in the value are
                                // replaced by spaces so the cell stays on one line.
                                if (subSubElement.WaardeOpmaak.Contains("compact=ja")) {
                                    inhoud = inhoud.ToString().Replace("<br>", " ").Replace("\r\n", " ");
                                }
                                AddField(SubSubElements, addFix, subSubElement.WaardeKolom, intSpanKolom, inhoud);
                                result.AppendLine($"<td  class='{klasse}' style='border: 1px solid {cFontElement};{stijl1}' colspan=\"{intSpanKolom}\">");
                                switch (subSubElement.Tiepe.ToLower()) {
                                    case "janee":
                                        // Only the string "1" shows as Ja. 0, -1 and empty values
                                        // all show as Nee.
                                        result.AppendLine(pretag + pre + (inhoud.ToString() == "1" ? "Ja" : "Nee") + posttag);
                                        break;

                                    case "optie":
                                        // Aansturing is split on ';' into key/value pairs, and the
                                        // stored choice is looked up as a key. An unknown choice
                                        // shows nothing.
                                        var stringDict = subSubElement.Aansturing.Split(';').ToKeyValuePairs().ToDictionary(k => k.Key, v => v.Value);
                                        result.AppendLine(pretag + pre + stringDict.GetAs<string>(inhoud.ToString(), null) + posttag + "</td>");
                                        break;

                                    case "bijlagen":
                                        // Only the file name without its extension is shown. For
                                        // example, docs/plan.pdf shows as plan.
                                        result.AppendLine(pretag + pre + Path.GetFileNameWithoutExtension(inhoud.ToString()) + posttag + "</td>");
                                        break;

                                    default:
                                        // memo values, and tekst values whose Aansturing is an
                                        // integer above 75 (for example "100"), get an extra blank
                                        // line to make the cell taller.
                                        bool boZonderValue = subSubElement.Tiepe.ToLower() == "memo" ? true : (subSubElement.Tiepe.ToLower() == "tekst" ? subSubElement.Aansturing.IsInt() && Convert.ToInt32(subSubElement.Aansturing) > 75 : false);
                                        if (boZonderValue)
                                            inhoud = inhoud.ToString() + "&nbsp;</br>&nbsp;";

                                        // An empty value is replaced by &nbsp; so the cell keeps
                                        // its height.
                                        result.AppendLine(pretag + pre + (inhoud.ToString() == "" ? "&nbsp;" : inhoud) + posttag);
                                        break;
                                }

                                result.AppendLine("</td>");

                                index = subSubElement.WaardeKolom + intSpanKolom;
                            }
                            // A label placed right of its value column is written after the value
                            // cell, with the element's gegevenid shown in a hekje span.
                            if (subSubElement.LabelKolom > 0 && !boIsNietRelevant && subSubElement.WaardeKolom > 0 && subSubElement.WaardeKolom < subSubElement.LabelKolom) {
                                if (subSubElement.LabelKolom > index) {
                                    result.AppendLine($"<td id='{subSubElement.GegevenId}_N' style='border: 1px solid {cFontParent}' colspan={subSubElement.LabelKolom - index}></td>");
                                    index = subSubElement.LabelKolom - index;
                                }

                                wusformkolomopmaak("", "Label", subSubElement.LabelOpmaak, subSubElement.InvoerId, true, out var stijl, out var pretag, out var posttag, out var pre, out cFontLabel);

                                // This label spans LabelSpan + 1 columns, and index then moves
                                // past that span.
                                result.AppendLine($"<td id='{subSubElement.GegevenId}_O' class='{cFontLabel}' style='border: 1px solid {cFontParent + stijl}' colspan=\"{subSubElement.LabelSpan + 1}\">" + pretag + pre
                                    + subSubElement.Referentie
                                    + $"<span class=hekje>&nbsp;#{subSubElement.GegevenId}</span>" + posttag);

                                if (subSubElement.WaardeKolom > subSubElement.LabelKolom) {
                                    result.AppendLine("</td>");
                                }

                                index = subSubElement.LabelKolom + subSubElement.LabelSpan + 1;
                            }
                        }
                    }
                    // Copies this element's rows to content and empties result for the next
                    // element.
                    if (boolean) {
                        content.Append(result.ToString());
                    }

                    result.Clear();
                }


            }



            // Top-level debug output ends with spacing and a table of everything stored in
            // wusbronnen.
            if (parentId == 0) {
                if (debuggen) {
                    content.AppendLine("<p>&nbsp;</p><p>&nbsp;</p><p>&nbsp;</p><p>&nbsp;</p><p>&nbsp;</p><hr><p>Wusbronnen</p>" +
                        wusbronnen.ToHtmlTable());
                }
            }
            else {
                // A nested call closes its last row and then writes the placeholder cells
                // collected for its header.
                content.AppendLine("</tr>" + tekst.ToString());
            }
            return content.ToString();
        }

        /// <summary>
        /// Turns an opmaak string of key=value pairs into a CSS style fragment, wrapping tags, a
        /// prefix and a class. opmaak must not be null, since Contains is called on it directly.
        /// </summary>
        private void wusformkolomopmaak(string id, string tiepe, string opmaak, int invoer, bool vullen, out string stijl, out string pretag, out string posttag, out string pre, out string klasse) {
            stijl = "";
            pretag = "";
            posttag = "";
            pre = "";
            // The class comes from the class key and is null when absent, which renders as
            // class=''.
            var tags = opmaak.ToValueDictionary(false, true);
            klasse = tags.GetAs<string>("class", null);
            if (opmaak.Contains("tags=")) {
                var fragment = tags.GetAs<string>("tags", null);
                if (fragment.Contains("B")) {
                    pretag += "<b>";
                    posttag = "</b>" + posttag;
                }
                if (fragment.Contains("U")) {
                    pretag += "<u>";
                    posttag = "</u>" + posttag;
                }
                if (fragment.Contains("I")) {
                    pretag += "<i>";
                    posttag = "</i>" + posttag;
                }
            }
            // nobr both wraps the content in <nobr> and sets a block display with word breaking.
            if (opmaak.Contains("nobr=true")) {
                pretag += "<nobr>";
                posttag = "</nobr>" + posttag;
                stijl += "display:block;overflow-wrap: break-word;";
            }
            // line can contain top, bottom or both. top also adds padding below the text.
            if (opmaak.Contains("line=")) {
                var fragment = tags.GetAs<string>("line", null);
                if (fragment.Contains("top")) {
                    stijl += "BORDER-TOP: #000000 1px solid;padding-bottom: 12px;";
                }
                if (fragment.Contains("bottom")) {
                    stijl += "BORDER-BOTTOM: #000000 1px solid;";
                }
            }

            // Only right, left and center are recognised. Any other value adds no alignment.
            if (opmaak.Contains("align=")) {
                var fragment = tags.GetAs<string>("align", null);
                switch (fragment) {
                    case "right":
                        stijl += "text-align:right;";
                        break;

                    case "left":
                        stijl += "text-align:left;";
                        break;

                    case "center":
                        stijl += "text-align:center;";
                        break;
                }
            }

            // euro=true prefixes the value with a euro sign and a non-breaking space.
            if (opmaak.Contains("euro=true")) {
                pre = "&euro;&nbsp;";
            }

            // euro and totaal cells are right-aligned unless an align option already set an
            // alignment.
            switch (tiepe) {
                case "euro":
                case "totaal":
                    if (!stijl.Contains("text-align:"))
                        stijl += "text-align:right;";
                    break;

                // image cells need a hoogte option. Without one, no size is added. With a breedte
                // option, the width is added and processing stops.
                case "image":
                    {
                        var hoogte = tags.GetAs<string>("hoogte", null);
                        if (string.IsNullOrEmpty(hoogte)) {
                            break;
                        }
                        stijl += "height:" + hoogte + ";";

                        var breedte = tags.GetAs<string>("breedte", null);
                        if (!string.IsNullOrEmpty(breedte)) {
                            stijl += "width:" + breedte + ";";
                            break;
                        }

                        // Reached only for image cells that have hoogte and no breedte. All the
                        // shown callers pass vullen true, so InvoerId 1 or 4 replaces the tags
                        // with a textarea whose id is the element id.
                        if (tiepe != "label" && tiepe != "Sectie")
                            if (!vullen) {
                                switch (invoer) {
                                    case 8:
                                        stijl += "background-color: #f2f4f7;";
                                        break;

                                    case 1:
                                        stijl += "background-color: #f7dccd;";
                                        break;

                                    case 4:
                                        stijl += "background-color: #fcd0cc;";
                                        break;
                                }
                            }
                            else {
                                if (invoer == 1 || invoer == 4) {
                                    pretag = "<textarea style=\"font-family:ubuntu; font-size: 12pt; width:100%; height:100%;\" type=\"text\" id=\"" + id + "\">";
                                    pre = "";
                                    posttag = "</textarea>";
                                    stijl += "height: 50px;";
                                }
                            }
                    }
                    break;
            }
        }

     

        /// <summary>
        /// The distinct page numbers of the loaded sections, computed from Volgorde as in the
        /// top-level branch.
        /// </summary>
        private List<int> paginas;
        private StringBuilder DebugTables;
        /// <summary>
        /// The value store shared by all calls. Keys are identificaties, with _#n suffixes for list
        /// entries and __isrelevant for rule sources. Values may be ints, decimals, strings or
        /// dates.
        /// </summary>
        private Dictionary<string, object> wusbronnen;
        /// <summary>
        /// Set per section at the top level (true when the section is on the current page), and
        /// taken from the settings in nested calls.
        /// </summary>
        private bool tekenComform;
        /// <summary>
        /// Collects &lt;li&gt; messages for missing required fields. Nothing in this class clears
        /// it, so messages accumulate across calls on the same instance.
        /// </summary>
        private StringBuilder onvolledig;

        private void AddRij() {
            if (comform && tekenComform) {
            }
        }

        System.Windows.Forms.Control cf;

        private void AddLabel(WusGegeven subelement, int waardeKolom, int labelSpan, string referentie, string labelOpmaak) {
            if (comform && tekenComform) {
            }
        }

        private void AddField(IEnumerable<WusGegeven> elements, string addFix, int waardeKolom, int spanKolom, object inhoud) {
            if (comform && tekenComform) {
            }
        }


        /// <summary>
        /// Evaluates a total and returns it as a decimal. fout is empty on success and holds a
        /// reason otherwise, and 0 is returned on failure.
        /// </summary>
        private decimal FillTotalsFromDict(string aansturing, string identificatie, Dictionary<string, object> wusbronnen, out string fout) {
            string evaltekst;
            // Aansturing holds the expression. Without one, the element's own identificatie is
            // used. Either way the text is passed through ReplaceVariables with wusbronnen.
            if (!string.IsNullOrEmpty(aansturing)) {
                evaltekst = aansturing.ReplaceVariables(wusbronnen, false);
            }
            else {
                evaltekst = identificatie.ReplaceVariables(wusbronnen, false);
            }

            try {
                // The script result is converted to text and parsed as a decimal using the current
                // culture. For example, a result of 12.5 parses to 12.5, while a non-numeric
                // result sets fout to "geen decimaal getal".
                var evalResult = evalManager.RunScript(evaltekst);
                if (decimal.TryParse(evalResult.ToString(), out decimal parseresult)) {
                    fout = "";
                    return parseresult;
                }
                else {
                    fout = "geen decimaal getal";
                }
            }
            catch (Exception ex) {
                // Any exception from the script, including a null result, is reported through fout
                // instead of propagating.
                fout = ex.Message;
            }
            // Failures return 0, which the caller still stores in wusbronnen.
            return 0m;
        }





    }
}
