/*
 * Builds form models (ModelDescriptor) from design-database rows and writes them back.
 * CreateModelFromDatabase reads groups first, then fields, then attaches each field to its parent
 * group, list or radio, and finally checks the logic rows. FillModelFromDatabase runs the
 * statements stored in a source table and pours the identifier/value pairs they return into the
 * model's fields, list rows and sum fields. UpdateDatabaseFromModel walks a model's groups and
 * fields and inserts or updates wusgegeven rows, matching them by name or ID. CompareModels
 * reports differing values between two models, ComFormToHtml and ModelToPdf render output, and
 * private helpers map type names, cast values and search validation trees.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using _selraLio;
using _selraLio.Editor;
using Group = _selraLio.Editor.Group;
using _selraLio.Editor.Components;
using _selraLio.Editor.Components.Conditionals;
using _selraLio.Editor.Fields;
using _selraLio.Eval;
using _selraLio.General;
using _selraLio.Interfaces;
using _selraLio.Properties;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Windows.Forms;
using _elmeVik;

namespace _ixsaZo.EvalModules
{
    /// <summary>
    /// Holds no state of its own. Every query goes through the inherited sqlBase, and design tables
    /// are prefixed with Instance.DesignDb, so each method depends only on its arguments and what
    /// is in the database.
    /// </summary>
    [EvalClassAttribute]
    public class SjabloonModel : EvalBaseClass
    {
        /// <summary>
        /// Codes stored in the invoer column. Niet makes a field read-only, and VerbergenIndienLeeg
        /// hides a group name or makes a field's visibility depend on its value. They are compared
        /// by equality, not as flags, so a stored 12 matches none of them.
        /// </summary>
        private enum WusgegevenInvoer
        {
            Niet = 0,
            Kan = 1,
            Moet = 4,
            VerbergenIndienLeeg = 8
        }

        /// <summary>
        /// Passes every dependency to the base class unchanged; this class adds no fields.
        /// </summary>
        public SjabloonModel(_selraLio.Interfaces.ISqlBase sqlBase, IZWorkLayout velravexLayout, IPortal parent, IEvalManager evalManager,
            IZWorkHandler velraVexHandler, VelraVexSession instance, _selraLio.Utilities utilities)
            : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities)
        {
        }

        /// <summary>
        /// usage lists the iswus values to include and is joined into an IN clause, e.g. [0, 1]
        /// gives "iswus IN (0,1)". formulierId and usage are written into the SQL text directly.
        /// The order of the steps matters: groups must exist before fields are attached by parent
        /// reference, and all fields must exist before lists and radios receive their children.
        /// </summary>
        [Obsolete]
        public ModelDescriptor CreateModelFromDatabase(List<int> usage, int formulierId)
        {
            // Starts empty; the groups and the fields attached to them are the whole result.
            ModelDescriptor model = new ModelDescriptor();

            // Lists non-empty identifiers that occur more than once in the selected rows. NULL and
            // empty identifiers are excluded by the COALESCE test, so rows without an identifier
            // never count as duplicates.
            List<Dictionary<string, object>> doubleIds = sqlBase.RetrieveData(
                $"SELECT identificatie FROM {Instance.DesignDb}wusformuliergegeven " +
                $"WHERE wusformulierid = {formulierId} AND iswus IN ({string.Join(",", usage)}) " +
                "AND COALESCE(identificatie, '') > '' " +
                "GROUP BY identificatie HAVING COUNT(*) > 1");
            // Duplicates would make the later lookups by ID ambiguous, so any duplicate stops the
            // build before anything else is read.
            if (doubleIds.Count > 0)
            {
                // The message lists every duplicate, e.g. "Double identifier(s) found: A,B".
                throw new ArgumentException(
                    $"Double identifier(s) found: {string.Join(",", doubleIds.Select(d => Convert.ToString(d["identificatie"])))}");
            }

            // Groups are the top-level rows (parentgegevenid NULL or 0), in volgnummer order. The
            // name is hidden when invoer equals VerbergenIndienLeeg (8) or when labelkolom is
            // NULL. StartColumn falls back to 1.
            model.Groups.AddRange(
                sqlBase.RetrieveData(
                    $"SELECT referentie, invoer, labelkolom FROM {Instance.DesignDb}wusformuliergegeven " + 
                    $"WHERE wusformulierid = {formulierId} " +
                    "AND COALESCE(parentgegevenid, 0) = 0 " +
                    $"AND iswus IN ({string.Join(",", usage)}) " +
                    "ORDER BY volgnummer").Select(s => new Group
                    {
                        Name = Convert.ToString(s["referentie"]),
                        HideName = s["invoer"].NullDefaultInt(0) == (int)WusgegevenInvoer.VerbergenIndienLeeg ||
                                   s["labelkolom"] == DBNull.Value,
                        StartColumn = s["labelkolom"].NullDefaultInt(1)
                    }));

            // Fields
            List<IField> fields = sqlBase.RetrieveData(
                "SELECT * FROM ( " +
                $"SELECT veldkolom as kolom, veldspan as span, veldopmaak as opmaak, tiepe as tiepe, wusformgegevenid, identificatie, volgnummer, referentie, aansturing, alleenlezen, invoer, verplicht, relevant, bron  FROM {Instance.DesignDb}wusformuliergegeven " +
                $"WHERE wusformulierid = {formulierId} AND iswus IN ({string.Join(",", usage)}) " +
                "AND parentgegevenid > 0 AND tiepe <> 'Label' " +
                $"UNION SELECT labelkolom as kolom, labelspan as span, veldopmaak as opmaak, tiepe as tiepe, wusformgegevenid, identificatie, volgnummer, referentie, aansturing, alleenlezen, invoer, verplicht, relevant, bron  FROM {Instance.DesignDb}wusformuliergegeven " +
                $"WHERE wusformulierid = {formulierId} AND iswus IN ({string.Join(",", usage)}) " +
                "AND parentgegevenid > 0 AND tiepe = 'Label' " +
                $"UNION SELECT labelkolom as kolom, labelspan as span, labelopmaak as opmaak, 'Label' as tiepe, wusformgegevenid, identificatie, volgnummer, referentie, aansturing, alleenlezen, invoer, verplicht, relevant, bron  FROM {Instance.DesignDb}wusformuliergegeven " +
                $"WHERE wusformulierid = {formulierId} AND iswus IN ({string.Join(",", usage)}) " +
                "AND parentgegevenid > 0 AND tiepe <> 'Label' AND tiepe <> 'Image' AND NOT labelkolom IS NULL " +
                ") X ORDER BY volgnummer, kolom ").Select(f =>
            {
                // Convert.ToString turns DBNull into an empty string, so aansturing is never null.
                // It is used both raw, as a length, a list or file types, and parsed as settings.
                string aansturing = Convert.ToString(f["aansturing"]) ?? string.Empty;
                // The same text is read as named settings with case-insensitive keys, so "Min" and
                // "min" are the same setting.
                var addition = aansturing.ToValueDictionary().ToCaseInsensitive();
                var opmaak = (Convert.ToString(f["opmaak"]) ?? string.Empty).ToValueDictionary().ToCaseInsensitive();
                // The field ID is the identificatie when present. Otherwise it is the numeric row
                // id as text, the same fallback the parent query uses for parentid.
                string id = Convert.ToString(f["identificatie"]);
                if (string.IsNullOrEmpty(id))
                {
                    id = ConvertDbIntToString(f["wusformgegevenid"]);
                }

                IField field;

                // The type text is compared in lower case, so "Tekst" and "tekst" take the same
                // branch. Any type not listed below throws.
                switch (Convert.ToString(f["tiepe"]).ToLower())
                {
                    // Section and label rows, and the label rows that the third UNION adds for
                    // ordinary fields, all become FieldLabel.
                    case "sectie":
                    case "label":
                        // The "value" setting, with its backslashes doubled, takes precedence over
                        // the referentie as the label's HTML.
                        field = new FieldLabel
                        {
                            Html = addition.ContainsKey("value") ? ReplaceSingleBackslashWithDouble(addition.GetAs<string>("value", "")) : f["referentie"].NullDefault("")
                        };
                        // The prefix keeps a label's ID apart from the field that shares its
                        // identificatie; later code strips it again with Substring(6).
                        id = $"Label-{id}";
                        break;
                    case "tekst":
                        field = new FieldString();
                        // A non-empty aansturing is read as the maximum length, e.g. "50" gives
                        // ConditionalLength(id, 50) and a warning naming 50 characters. Text that
                        // is not a number makes Convert.ToInt32 throw.
                        if (!string.IsNullOrEmpty(aansturing))
                        {
                            field.Validation = new ConditionalLength(id, Convert.ToInt32(aansturing));
                            field.ValidationWarning = $"Het veld voor '{Convert.ToString(f["referentie"])}' mag maximaal {Convert.ToInt32(aansturing)} tekens bevatten.";
                        }

                        break;
                    // Same length rule as "tekst", applied to the multi-line text field.
                    case "memo":
                        field = new FieldText();
                        if (!string.IsNullOrEmpty(aansturing))
                        {
                            field.Validation = new ConditionalLength(id, Convert.ToInt32(aansturing));
                            field.ValidationWarning = $"Het veld voor '{Convert.ToString(f["referentie"])}' mag maximaal {Convert.ToInt32(aansturing)} tekens bevatten.";
                        }

                        break;
                    case "datum":
                        field = new FieldDateTime();
                        break;
                    // aansturing is split on ';' into pairs whose key and value are then swapped
                    // before being stored in Data. UpdateAansturing writes each entry back as
                    // Value;Key, which restores the original order.
                    case "optie":
                        field = new FieldCombobox
                        {
                            Data = aansturing.Split(';').ToKeyValuePairs()
                                .Select(kv => new KeyValuePair<string, object>(kv.Value, kv.Key)).ToList()
                        };
                        break;
                    case "keuze":
                        // Settings come from aansturing, each with its own default: alternatief
                        // defaults to true, while tabelweergave and initbron default to false.
                        // IsMulti depends only on whether "kolommen" is present. When it is
                        // absent, Columns is a one-element array holding an empty string, because
                        // "".Split returns one empty item.
                        field = new FieldAutoComplete
                        {
                            Alternative = StringToBoolean(addition.GetAs<string>("alternatief", "true")),
                            UseSource = true,
                            Source = Convert.ToString(f["bron"]),
                            DisplayMember = addition.GetAs<string>("tekstkolom", ""),
                            ValueMember = addition.GetAs<string>("waardekolom", ""),
                            TableView = StringToBoolean(addition.GetAs<string>("tabelweergave", "false")),
                            IsMulti = addition.ContainsKey("kolommen"),
                            Columns = addition.GetAs<string>("kolommen", "").Split(new[] {',', ';'}),
                            InitSource = StringToBoolean(addition.GetAs<string>("initbron", "false"))
                        };
                        break;
                    // Bounds are inclusive: each one is an Or of a strict comparison and an
                    // equality. Either the short or the long key ("min"/"minimum",
                    // "max"/"maximum") enables a bound.
                    case "euro":
                        field = new FieldDecimal();
                        List<Conditional> conditionals = new List<Conditional>();
                        if (addition.ContainsKey("min") || addition.ContainsKey("minimum"))
                        {
                            conditionals.Add(new ConditionalOr(
                                new ConditionalGreaterThanValue(id, Convert.ToDecimal(addition.GetOrDefault("min", "minimum", "0"))),
                                new ConditionalEqualsValue(id, Convert.ToDecimal(addition.GetOrDefault("min", "minimum", "0")))));
                        }
                        if (addition.ContainsKey("max") || addition.ContainsKey("maximum"))
                        {
                            conditionals.Add(new ConditionalOr(
                                 new ConditionalSmallerThanValue(id, Convert.ToDecimal(addition.GetOrDefault("max", "maximum", "100000000"))),
                                new ConditionalEqualsValue(id, Convert.ToDecimal(addition.GetOrDefault("max", "maximum", "100000000")))));

                        }

                        //opmaak
                        if (opmaak.ContainsKey("opmaak"))
                        {
                            switch (opmaak.GetAs<string>("opmaak", null).ToLower())
                            {
                                case "getal":
                                    ((FieldDecimal) field).Type = FieldDecimalFormatType.Decimal;
                                    break;
                                case "euro":
                                    ((FieldDecimal) field).Type = FieldDecimalFormatType.Money;
                                    field.Formatting |= FieldFormatting.AlignRight;
                                    break;
                                case "bedrag":
                                    ((FieldDecimal) field).Type = FieldDecimalFormatType.TwoDecimal;
                                    field.Formatting |= FieldFormatting.AlignRight;
                                    break;
                                default:
                                    throw new ArgumentException($"Unknown formuliergegeven.opmaak: {opmaak["opmaak"]}.");
                            }
                        }
                        else
                        {
                            ((FieldDecimal) field).Type = FieldDecimalFormatType.TwoDecimal;
                            field.Formatting |= FieldFormatting.AlignRight;
                        }

                        // The warning always shows both bounds, using the default for a missing
                        // one. For example, only max=500 gives "minimaal 0 en maximaal 500".
                        if (conditionals.Count > 0)
                        {
                            field.Validation = new ConditionalAnd(conditionals.ToArray());
                            field.ValidationWarning = $"De waarde voor '{Convert.ToString(f["referentie"])}' mag minimaal {(Convert.ToDecimal(addition.GetOrDefault("min", "minimum", "0")))} en maximaal {(Convert.ToDecimal(addition.GetOrDefault("max", "maximum", "100000000")))} zijn.";
                        }

                        ((FieldDecimal) field).MaxDecimals = 2;

                        break;
                    // The optional "tekst" setting becomes the checkbox caption.
                    case "janee":
                        field = new FieldCheckbox();
                        if (addition.ContainsKey("tekst"))
                        {
                            ((FieldCheckbox) field).Text = addition.GetAs<string>("tekst", null);
                        }

                        break;
                    // Both types become a list of row dictionaries over a FieldObject template.
                    // The template's child fields are added later by the parent pass, and the rows
                    // are filled by FillModelFromDatabase.
                    case "bijlagen":
                    case "lijst":
                        FieldList<Dictionary<string, object>> fieldList =
                            new FieldList<Dictionary<string, object>>(new FieldObject(null))
                            {
                                Value = new List<Dictionary<string, object>>(),
                                Icon = ReplaceSingleBackslashWithDouble(opmaak.GetAs<string>("icon", "")),
                                IconSelected = ReplaceSingleBackslashWithDouble(opmaak.GetAs<string>("selectedicon", ""))
                            };

                        field = fieldList;
                        break;
                    // A non-empty aansturing lists the accepted file types separated by ';'.
                    case "mime":
                        field = new FieldFile();
                        if (!string.IsNullOrEmpty(aansturing))
                        {
                            ((FieldFile) field).FileTypes.AddRange(aansturing.Split(';'));
                        }

                        break;
                    // Same opmaak mapping as "euro", except that with no opmaak setting the type
                    // and alignment are left as FieldSum sets them.
                    case "reken":
                    case "totaal":
                        field = new FieldSum();
                        if (opmaak.ContainsKey("opmaak"))
                        {
                            switch (opmaak.GetAs<string>("opmaak", null).ToLower())
                            {
                                case "getal":
                                    ((FieldSum) field).Type = FieldDecimalFormatType.Decimal;
                                    break;
                                case "euro":
                                    ((FieldSum) field).Type = FieldDecimalFormatType.Money;
                                    field.Formatting |= FieldFormatting.AlignRight;
                                    break;
                                case "bedrag":
                                    ((FieldSum) field).Type = FieldDecimalFormatType.TwoDecimal;
                                    field.Formatting |= FieldFormatting.AlignRight;
                                    break;
                                default:
                                    throw new ArgumentException($"Unknown formuliergegeven.opmaak: {opmaak["opmaak"]}.");
                            }
                        }

                        // The "som" expression becomes the sum's items. Nothing here computes a
                        // value; FillModelFromDatabase does that.
                        if (addition.ContainsKey("som"))
                        {
                            // Each match is an optional operator followed by a word. For example,
                            // "a + b - 10" yields (Add a), (Add b) and (Subtract 10). A missing
                            // operator, as for the first term, counts as Add.
                            var items = new Regex(@"\s*([\+\-\/\*]?)\s*([\w\d]+)").Matches(addition.GetAs<string>("som", null));
                            foreach (Match item in items)
                            {
                                FieldSum.Item sumItem = new FieldSum.Item();
                                ((FieldSum) field).Items.Add(sumItem);
                                switch (item.Groups[1].Value)
                                {
                                    case "-":
                                        sumItem.Type = SumType.Subtract;
                                        break;
                                    case "/":
                                        sumItem.Type = SumType.Devide;
                                        break;
                                    case "*":
                                        sumItem.Type = SumType.Multiply;
                                        break;
                                    default:
                                        sumItem.Type = SumType.Add;
                                        break;
                                }

                                // An operand that IsDecimal accepts becomes a constant, parsed
                                // with the current culture; any other operand is taken as the ID
                                // of another field.
                                if (item.Groups[2].Value.IsDecimal())
                                {
                                    sumItem.IsConstant = true;
                                    sumItem.Constant = decimal.Parse(item.Groups[2].Value);
                                }
                                else
                                {
                                    sumItem.ID = item.Groups[2].Value;
                                }
                            }
                        }
                        // Only "reken" sums are hidden outright; "totaal" sums stay visible.
                        if (Convert.ToString(f["tiepe"]).ToLower() == "reken")
                        {
                            field.Visibility = new ConditionalConstant(false);  //derived fields invisible except for totals
                        }

                        break;
                    case "radio":
                        field = new FieldRadio();
                        break;
                    case "image":
                        // The image path is the field ID itself, either the identificatie or the
                        // row id.
                        field = new FieldImage { ImagePath = id };
                        break;
                    default:
                        throw new ArgumentException($"Unknown formuliergegeven.tiepe: {Convert.ToString(f["tiepe"])}.");
                }

                // Alignment flags are ORed in, so a decimal already set to AlignRight that is also
                // given "links" carries both flags. An unknown value throws.
                if (opmaak.ContainsKey("uitlijning"))
                {
                    switch (opmaak.GetAs<string>("uitlijning", null).ToLower())
                    {
                        case "links":
                            field.Formatting |= FieldFormatting.AlignLeft;
                            break;
                        case "rechts":
                            field.Formatting |= FieldFormatting.AlignRight;
                            break;
                        case "midden":
                            field.Formatting |= FieldFormatting.AlignCenter;
                            break;
                        default:
                            throw new ArgumentException(
                                $"Unknown formuliergegeven.opmaak[uitlijning]: {opmaak["uitlijning"]}.");
                    }
                }

                // Each letter is tested anywhere in the text, e.g. "bi" gives Bold and Italic, and
                // "u" adds Underline.
                if (opmaak.ContainsKey("tags"))
                {
                    if (opmaak.GetAs<string>("tags", null).ToLower().Contains('b'))
                    {
                        field.Formatting |= FieldFormatting.Bold;
                    }

                    if (opmaak.GetAs<string>("tags", null).ToLower().Contains('i'))
                    {
                        field.Formatting |= FieldFormatting.Italic;
                    }

                    if (opmaak.GetAs<string>("tags", null).ToLower().Contains('u'))
                    {
                        field.Formatting |= FieldFormatting.Underline;
                    }
                }

                // Only exact "boven" or "onder" (case-insensitive) add a line; other values are
                // ignored without error.
                if (opmaak.ContainsKey("streep"))
                {
                    if (opmaak.GetAs<string>("streep", null).Equals("boven", StringComparison.CurrentCultureIgnoreCase))
                    {
                        field.Formatting |= FieldFormatting.LineAbove;
                    }

                    if (opmaak.GetAs<string>("streep", null).Equals("onder", StringComparison.CurrentCultureIgnoreCase))
                    {
                        field.Formatting |= FieldFormatting.LineUnder;
                    }
                }

                // Any value other than "ja" leaves the field free to wrap.
                if (opmaak.ContainsKey("eenregel"))
                {
                    if (opmaak.GetAs<string>("eenregel", null).Equals("ja", StringComparison.CurrentCultureIgnoreCase))
                    {
                        field.Formatting |= FieldFormatting.KeepOnOneLine;
                    }
                }


                // These properties are set for every type after the switch, so the label branch's
                // "Label-" prefix ends up in the ID.
                field.ID = id;
                field.Name = Convert.ToString(f["referentie"]);
                field.Relevant = f["relevant"].NullDefaultInt(0) != 0;
                // A field is read-only when alleenlezen is non-zero or when invoer equals Niet
                // (0). A missing invoer falls back to 0 and therefore also counts as Niet.
                field.ReadOnly = f["alleenlezen"].NullDefaultInt(0) != 0 ||
                                 f["invoer"].NullDefaultInt(0) == (int) WusgegevenInvoer.Niet;
                // Required is only set on editable fields, so a read-only field keeps its default.
                if (!field.ReadOnly)
                {
                    field.Required = f["verplicht"].NullDefaultInt(0) != 0;
                }

                // Hide when empty
                if (f["invoer"].NullDefaultInt(0) == (int) WusgegevenInvoer.VerbergenIndienLeeg &&
                    Convert.ToString(f["tiepe"]).ToLower() !=
                    "reken")
                {
                    if (field.TypeName == "FieldDecimal")
                    {
                        field.Visibility = new ConditionalNot(new ConditionalEqualsValue(field.ID, 0M));
                    }
                    else
                    {
                        field.Visibility = new ConditionalNull(field.ID);
                    }
                }

                // Layout defaults: column 1, width 0, and line number 1 when volgnummer is
                // missing.
                field.StartColumn = f["kolom"].NullDefaultInt(1);
                field.ColumnWidth = f["span"].NullDefaultInt(0);
                field.LineNumber = f["volgnummer"].NullDefault<int>(1);

                return field;
            }).ToList();

            
            // A label twin created from a field row inherits that row's invoer, so it gets
            // ConditionalNull when the field hides when empty. The loop replaces it with the
            // field's own rule. For example, "Label-X" takes the ConditionalNot(equals 0) of
            // decimal field "X", so label and value hide together.
            foreach (var label in fields.OfType<FieldLabel>())
            {
                if (label.Visibility is ConditionalNull && fields.Any(f => f.ID == label.ID.Substring(6)))
                {
                    label.Visibility = fields.First(f => f.ID == label.ID.Substring(6)).Visibility;
                }
            }


            // Add fields to groups (by parents).
            sqlBase.RetrieveData(
                "SELECT element.*, parent.referentie parentref, ISNULL(NULLIF(parent.identificatie, ''), parent.wusformgegevenid) parentid, " +
                $"parent.tiepe parenttiepe FROM {Instance.DesignDb}wusformuliergegeven element INNER JOIN {Instance.DesignDb}wusformuliergegeven parent ON " +
                "element.parentgegevenid = parent.wusformgegevenid " +
                $"WHERE element.wusformulierid = {formulierId} AND element.iswus IN({string.Join(",", usage)}) " +
                "ORDER BY parent.volgnummer, element.volgnummer").
                    ForEach(e =>
                    {
                        // Each row is a child joined to its parent. parentid uses the same
                        // identificatie-or-row-id fallback as field IDs, so list and radio parents
                        // can be found by ID. Ordering by parent and then element volgnummer makes
                        // AddField receive children in display order.
                        string identificatie = Convert.ToString(e["identificatie"]);
                        if (string.IsNullOrEmpty(identificatie))
                        {
                            identificatie = ConvertDbIntToString(e["wusformgegevenid"]);
                        }

                        // Matches both the field and its "Label-" twin, so both are placed under
                        // the same parent.
                        var items = fields.Where(f => f.ID == identificatie || f.ID == "Label-" + identificatie);

                        if (fields == null || fields.Count() == 0)
                        {
                            throw new ArgumentException($"Unfound field '{identificatie}' for element '{Convert.ToString(e["referentie"])}'.");
                        }

                        foreach (var item in items) 
                        {
                            // The name is taken again from the element row, which keeps the field
                            // and its label twin consistent.
                            item.Name = Convert.ToString(e["referentie"]);
                            // Children of a section or label go into the group whose Name equals
                            // the parent's referentie, the same text used as group Name above.
                            if (Convert.ToString(e["parenttiepe"]).ToLower() == "sectie" ||
                           Convert.ToString(e["parenttiepe"]).ToLower() == "label")
                            {
                                var parent = model.GetGroupByName(Convert.ToString(e["parentref"]));
                                if (parent == null)
                                {
                                    // A missing group stops the build, naming both the parent and
                                    // the element.
                                    throw new ArgumentException(
                                        $"Unfound parent '{Convert.ToString(e["parentref"])}' for element '{Convert.ToString(e["referentie"])}'.");
                                }

                                parent.AddField(item);
                            }
                            else if (Convert.ToString(e["parenttiepe"]).ToLower() == "lijst" || Convert.ToString(e["parenttiepe"]).ToLower() == "bijlagen")
                            {
                                // The list is found by parentid, and the child becomes a column of
                                // the list's row template.
                                FieldList<Dictionary<string, object>> parent =
                                    (FieldList<Dictionary<string, object>>) fields.FirstOrDefault(
                                        f => f.ID == Convert.ToString(e["parentid"]));

                                ((FieldObject) parent.Field).Fields.Add(item);
                            }
                            else if (Convert.ToString(e["parenttiepe"]).ToLower() == "radio")
                            {
                                // A radio child becomes an option whose key is the child's ID and
                                // whose text is its name. The child also stays in fields as a
                                // field of its own.
                                IField parent = fields.FirstOrDefault(
                                    f => f.ID == Convert.ToString(e["parentid"]));

                                ((FieldRadio) parent).Options.Add(new KeyValuePair<string, string>(item.ID, item.Name));
                            }
                            else
                            {
                                // Any other parent type stops the build.
                                throw new ArgumentException(
                                    $"Unsupported parent type '{Convert.ToString(e["parenttiepe"])}' for element '{Convert.ToString(e["referentie"])}'.");
                            }
                        }                     
                    });            

            // Logic
            sqlBase.RetrieveData(
                    $"SELECT * FROM wusformulierlogica WHERE wusformulierid = {formulierId}").ForEach(l =>
            {
                // Logic rows are only validated: every row must be of type "interactief",
                // otherwise the build throws. Accepted rows add nothing to the model.
                if (Convert.ToString(l["tiepe"]).ToLower() != "interactief")
                {
                    throw new ArgumentException($"Unsupported type for logic {Convert.ToString(l["tiepe"])}.");
                }
            });

            return model;
        }

        /// <summary>
        /// Returns an empty string when the matrix has no rows or keys is empty. Otherwise it
        /// builds one table with one row per matrix row whose identificatie appears in keys.
        /// </summary>
        [Obsolete]
        public string ComFormToHtml(ComDictionary keys, VelraVexTable matrix, List<string> hiddenFields)
        {
            if (matrix.GetRowCount() == 0 || keys.Count == 0)
            {
                return "";
            }

            StringBuilder html = new StringBuilder();

            html.Append("<table ");

            // Hidden fields present in keys are written as attributes of the table tag, e.g.
            // name='value'; those absent from keys are skipped.
            foreach (var hidden in hiddenFields)
            {
                if (keys.ContainsKey(hidden))
                {
                    html.Append($"{hidden}='{keys[hidden]}'");
                }
            }

            html.Append(">");

            // The rows follow the order of the matrix, not the order of keys.
            foreach (DataRow r in matrix.Table.Rows)
            {
                if (keys.ContainsKey(r.Field<string>("identificatie")))
                {
                    html.AppendLine("<tr>");
                    html.AppendLine("<td>" + r["label"].NullDefaultString("") + "</td>");
                    html.AppendLine("<td ");
                    // Every column of the matrix row, read by caption, is written as an attribute
                    // of the value cell.
                    foreach (DataColumn c in matrix.Table.Columns)
                    {
                        html.Append($"{c.Caption}='{r[c.Caption]}'");
                    }

                    // The cell content is the value from keys for this row's identificatie.
                    html.AppendLine(">" + keys[r.Field<string>("identificatie")] + "</td>");
                    html.AppendLine("</tr>");
                }
            }

            html.AppendLine("</table>");
            return html.ToString();
        }

        /// <summary>
        /// formulierbron names a table whose bronstatement rows, with volgnummer &gt; 0, are run in
        /// order. Each statement's variables are replaced with the values gathered so far, so later
        /// statements can use earlier results. The collected pairs are then applied to the model's
        /// fields, groups and lists, and finally the sums are computed.
        /// </summary>
        [Obsolete]
        public ModelDescriptor FillModelFromDatabase(ModelDescriptor model, ComDictionary verbs, string formulierbron)
        {
            // Seeds the variables with the given verbs. Keys and values are cast to string, so
            // non-string entries throw.
            List<KeyValuePair<string, string>> variables =
                verbs.Select(v => new KeyValuePair<string, string>((string) v.Key, (string) v.Value)).ToList();
            // Maps a sum field's ID to its contributors and their operators, as discovered from
            // result column names.
            Dictionary<string, List<KeyValuePair<string, SumType>>> sumFields =
                new Dictionary<string, List<KeyValuePair<string, SumType>>>();
            // IDs of lists whose previous rows have already been cleared, so the clear happens
            // once per list.
            List<string> initializedLists = new List<string>();

            sqlBase.RetrieveData(
                $"SELECT bronstatement FROM {formulierbron} WHERE volgnummer > 0 ORDER BY volgnummer").ForEach(
                q =>
                {
                    // Declared outside the try so the failing query text can be reported in the
                    // catch.
                    string query = null;
                    try
                    {
                        // The first column of the bronstatement row is the SQL. Variables in it
                        // are replaced from a case-insensitive dictionary built from the pairs so
                        // far.
                        query = Convert.ToString(q.First().Value).ReplaceVariables(variables.ToDistinctDictionary()
                            .ToCaseInsensitive());
                        sqlBase
                            .RetrieveData(query).ForEach(
                                d =>
                                {
                                    // A row with an identificatie column produces a single
                                    // variable. Its name is the identificatie and its value is the
                                    // last column, with variables replaced.
                                    if (d.ContainsKey("identificatie"))
                                    {
                                        variables.Add(new KeyValuePair<string, string>(
                                            d["identificatie"].ToString(),
                                            d.Last().Value.ToString().ReplaceVariables(variables.ToDistinctDictionary()
                                                .ToCaseInsensitive())));

                                        // The last column's name may carry operators that register
                                        // this identificatie as a contributor to other sums.
                                        SplitColumnNameAddSumIdentifier(sumFields, d.Last().Key,
                                            d["identificatie"].ToString());
                                        // Ends handling of this row, so its other columns are not
                                        // added.
                                        return;
                                    }


                                    // Otherwise every column becomes a variable named by the first
                                    // word of the column name. For example, column "a+t" yields
                                    // variable "a" and records a as an Add contributor of sum t.
                                    variables.AddRange(d.Select(v =>
                                        new KeyValuePair<string, string>(
                                            SplitColumnNameAddSumIdentifier(sumFields, v.Key),
                                            v.Value.ToString()
                                                .ReplaceVariables(
                                                    variables.ToDistinctDictionary().ToCaseInsensitive()))));
                                }
                            );
                    }

                    catch (SqlException e)
                    {
                        // Only SqlException is wrapped, with the query text added; other
                        // exceptions pass through unchanged.
                        throw new ApplicationException($"SqlException occurred '{e.Message}', executing query '{query}'.");
                    }
                });

            // Pairs are applied in the order collected. Field IDs match case-insensitively, and
            // one pair can affect a field, a group and a list column at once.
            variables.ForEach(v =>
            {
                string lowercaseKey = v.Key.ToLower();
                IField field = model.Fields.FirstOrDefault(f => f.ID.ToLower() == lowercaseKey);
                if (field != null)
                {
                    switch (field.TypeName)
                    {
                        case "FieldString":
                        case "FieldText":
                            // String fields concatenate repeated values, starting from an empty
                            // string.
                            field.ValueObject = field.ValueObject ?? "";
                            ((FieldString) field).Value += v.Value;
                            break;
                        default:
                            // Other types are cast on the first value. A repeat is appended as
                            // text and cast again: decimal 12 followed by "5" becomes "125" and
                            // then 125.
                            if (field.ValueObject == null) {
                                field.ValueObject = CastToType(v.Value, field.TypeName);
                            } else {
                                field.ValueObject = CastToType((field.ValueObject?.ToString() ?? "") + v.Value, field.TypeName);
                            }
                            break;
                    }
                }

                // A variable named exactly like a group (case-sensitive) adds a label with the
                // value as HTML to that group.
                Group group = model.Groups.FirstOrDefault(g => g.Name == v.Key);
                if (group != null)
                {
                    group.AddField(new FieldLabel
                    {
                        Html = v.Value
                    });
                }

                // A variable that names a column of some list goes into that list's rows.
                FieldObject fieldObject = FindList(model.Fields, v.Key)?.Field as FieldObject;
                if (fieldObject != null)
                {
                    if (initializedLists.Contains(fieldObject.ID) == false)
                    {
                        //First value for this list as been retrieved, empty the current values, remove optional rows.
                        ((FieldList<Dictionary<string, object>>)fieldObject.Parent).Value.Clear();
                        initializedLists.Add(fieldObject.ID);
                    }

                    // AddFieldValueToListValues starts a new row whenever the key already exists
                    // in the last row.
                    AddFieldValueToListValues((FieldList<Dictionary<string, object>>) fieldObject.Parent, v.Key,
                        v.Value);
                }
            });

            // Sum
            foreach (var sum in model.Fields.Where(f => f is FieldSum))
            {
                // Only sums that gained contributors from column names are recomputed. Those
                // contributors are merged into the items, and DistinctBy keeps the first item per
                // ID.
                if (sumFields.ContainsKey(sum.ID))
                {
                    ((FieldSum) sum).Items =
                        ((FieldSum) sum).Items.Union(sumFields[sum.ID].Select(f =>
                            new FieldSum.Item {ID = f.Key, Type = f.Value})).DistinctBy(i => i.ID).ToList();

                    ((FieldSum) sum).Value = 0;
                    // Contributors are applied in order starting from 0, each using the first
                    // variable with exactly that key. Empty values are skipped. For example,
                    // (a,Add)=3 then (b,Multiply)=4 gives 0+3=3, then 3*4=12, and the division by
                    // 100 makes 0.12. A Multiply or Devide listed first works on 0.
                    sumFields[sum.ID].ToList().ForEach(kv =>
                    {
                        string value = variables.FirstOrDefault(v => v.Key == kv.Key).Value;
                        if (!string.IsNullOrEmpty(value))
                        {
                            switch (kv.Value)
                            {
                                case SumType.Add:
                                    ((FieldSum) sum).Value += decimal.Parse(value);
                                    break;
                                case SumType.Subtract:
                                    ((FieldSum) sum).Value -= decimal.Parse(value);
                                    break;
                                case SumType.Multiply:
                                    ((FieldSum) sum).Value *= decimal.Parse(value);
                                    break;
                                case SumType.Devide:
                                    ((FieldSum) sum).Value /= decimal.Parse(value);
                                    break;
                            }
                        }
                    });

                    ((FieldSum) sum).Value = ((FieldSum) sum).Value / 100;
                }
            }

            return model;
        }

        /// <summary>
        /// Splits a column name into tokens, each an optional operator followed by a word. Every
        /// token with an operator registers a contributor under that token's word. The contributor
        /// is identifier when given, otherwise the first word. The first word is returned as the
        /// variable name: "x+t1-t2" records (x, Add) under t1 and (x, Subtract) under t2, and
        /// returns "x".
        /// </summary>
        private string SplitColumnNameAddSumIdentifier(Dictionary<string, List<KeyValuePair<string, SumType>>> sumFields,
            string columnName, string identifier = null)
        {
            MatchCollection matches = new Regex(@"(([\+\-\/\*]?)(\w+))").Matches(columnName);

            foreach (Match match in matches)
            {
                // Tokens without an operator, normally just the first, are not sum targets.
                if (!string.IsNullOrEmpty(match.Groups[2].Value))
                {
                    string key = match.Groups[3].Value;
                    if (!sumFields.ContainsKey(key))
                    {
                        sumFields.Add(key, new List<KeyValuePair<string, SumType>>());
                    }

                    sumFields[key].Add(
                        new KeyValuePair<string, SumType>(
                            !string.IsNullOrEmpty(identifier) ? identifier : matches[0].Groups[3].Value,
                            (match.Groups[2].Value[0] == '+')
                                ? SumType.Add
                                : (match.Groups[2].Value[0] == '-')
                                    ? SumType.Subtract
                                    : (match.Groups[2].Value[0] == '*')
                                        ? SumType.Multiply
                                        : SumType.Devide));
                }
            }

            return matches[0].Groups[3].Value;
        }

        /// <summary>
        /// Renders the model as HTML, converts it with PDF.HtmlToPDF and writes the bytes to
        /// output. File.WriteAllBytes replaces any existing file.
        /// </summary>
        [Obsolete]
        public void ModelToPdf(ModelDescriptor model, string output)
        {
            byte[] pdfContent = PDF.HtmlToPDF(model.ToHtml(), null, null);
            File.WriteAllBytes(output, pdfContent);
        }

        /// <summary>
        /// id is the sjabloonid. Only rows with eigen 0 are loaded and matched: sections by
        /// referentie, other fields by non-empty identificatie. Groups, their fields and list
        /// children are processed in order, and new rows are added to the dictionaries so later
        /// children can use their ids as parents. ":" and "." are written to the console as
        /// progress.
        /// </summary>
        public void UpdateDatabaseFromModel(int id, ModelDescriptor model)
        {
            Console.Write(":");
            // ToDictionary throws when two rows share a key, so the existing data must have unique
            // section names.
            var existingGroups =
                sqlBase.RetrieveData(
                    $"SELECT referentie, gegevenid FROM {Instance.DesignDb}wusgegeven WHERE sjabloonid = {id} AND isnull(eigen, 0) = 0 and tiepe = 'Sectie'",
                    out string query).ToDictionary(g => Convert.ToString(g.ElementAt(0).Value),
                    g => Convert.ToInt32(g.ElementAt(1).Value));
            var existingFields = sqlBase.RetrieveData(
                    $"SELECT identificatie, gegevenid FROM {Instance.DesignDb}wusgegeven WHERE sjabloonid = {id} AND tiepe <> 'Sectie' AND isnull(eigen, 0) = 0 and COALESCE(identificatie, '') <> ''",
                    out query)
                .ToDictionary(g => Convert.ToString(g.ElementAt(0).Value), g => Convert.ToInt32(g.ElementAt(1).Value));
            // The key concatenates danidentificatie, vergelijking, testwaarde and
            // alsidentificatie, in the same order UpdateOrInsertLogica builds its key.
            var existingRules =
                sqlBase.RetrieveData(
                    $"SELECT CONCAT(danidentificatie, vergelijking, testwaarde, alsidentificatie) [key], logicaid FROM {Instance.DesignDb}wuslogica WHERE sjabloonid = {id} and isnull(eigen, 0) = 0",
                    out query)
                .ToDictionary(g => Convert.ToString(g.ElementAt(0).Value), g => Convert.ToInt32(g.ElementAt(1).Value));

            // Groups
            foreach (var (value, index) in model.Groups.Select((value, index) => (value, index)))
            {
                // A missing group is inserted as a 'Sectie' with volgnummer index+1, label column
                // 2 and span 8, and its new gegevenid is recorded. Existing groups are left as
                // they are.
                if (existingGroups.ContainsKey(value.Name) == false)
                {
                    existingGroups.Add(value.Name, sqlBase.RetrieveScalar<int>(
                        $"INSERT INTO {Instance.DesignDb}wusgegeven (sjabloonid, referentie, tiepe, eigen, volgnummer, labelkolom, labelspan, parentgegevenid, aansturing, relevant)\r\n                                                        output inserted.gegevenid\r\n                                                                      VALUES ({id},'{sqlBase.SqlEncode(value.Name)}', 'Sectie', 0, {index + 1}, 2, 8, 0, '', 0)"));
                    // Groups cannot be modified (readonly).
                }

                // Fields in groups
                foreach (var (iValue, iIndex) in value.Fields.Select((value, index) => (value, index)))
                {
                    // Fields already present are updated in place, including their parent and
                    // order; new ones are inserted and their ids recorded.
                    if (existingFields.ContainsKey(iValue.ID))
                    {
                        UpdateGegeven(model, iValue, existingFields[iValue.ID], existingGroups[value.Name], iIndex);
                    }
                    else
                    {
                        existingFields.Add(iValue.ID, InsertGegeven(model, iValue, existingGroups[value.Name], id, iIndex));
                    }

                    // Fields on FieldObject
                    if (iValue is FieldList<Dictionary<string, object>> list)
                    {
                        // List children use the list's own gegevenid as parent. That id is present
                        // because the list was handled just above.
                        foreach (var (loValue, loIndex) in ((FieldObject) list.Field).Fields.Select((value, index) =>
                            (value, index)))
                        {
                            if (existingFields.ContainsKey(loValue.ID))
                            {
                                UpdateGegeven(model, loValue, existingFields[loValue.ID], existingFields[iValue.ID],
                                    loIndex);
                            }
                            else
                            {
                                existingFields.Add(loValue.ID,
                                    InsertGegeven(model, loValue, existingFields[iValue.ID], id, loIndex));
                            }

                            // aansturing is written after the row exists, since it is addressed by
                            // gegevenid.
                            UpdateAansturing(loValue, existingFields[loValue.ID]);
                        }
                    }
                    
                    UpdateAansturing(iValue, existingFields[iValue.ID]);
                    
                    // One dot per top-level field, as progress.
                    Console.Write(".");
                }
            }
        }

        /// <summary>
        /// Returns field ID mapped to value for every difference between the models, using model1's
        /// value where both exist. Non-list fields differ when only one side is null, when the type
        /// names differ, or when their string forms differ. Fields present in only one model are
        /// always reported.
        /// </summary>
        [Obsolete]
        public ComDictionary CompareModels(ModelDescriptor model1, ModelDescriptor model2)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            model1.Fields.Where(f => !(f is FieldList<Dictionary<string, object>>)).ToList().ForEach(f =>
            {
                var field2 = model2.GetFieldByID(f.ID);
                if (field2 != null)
                {
                    if (f.ValueObject != null && field2.ValueObject == null ||
                        f.ValueObject == null && field2.ValueObject != null ||
                        f.TypeName != field2.TypeName ||
                        f.ValueObject != null && f.ValueObject.ToString() != field2.ValueObject.ToString())
                    {
                        result.Add(f.ID, f.ValueObject?.ToString());
                    }
                }
                else
                {
                    result.Add(f.ID, f.ValueObject?.ToString());
                }
            });


            // Fields that exist only in model2 are reported with model2's value.
            model2.Fields.ForEach(f =>
            {
                var field1 = model1.GetFieldByID(f.ID);
                if (field1 == null)
                {
                    result.Add(f.ID, f.ValueObject?.ToString());
                }
            });

            // List columns are compared by row count first; when counts differ, every column
            // records model1's count. With equal counts, the column's hash codes are summed over
            // all rows, so the comparison ignores row order, and a difference records the column
            // name.
            model1.Fields.Where(f => f is FieldList<Dictionary<string, object>>).Cast<FieldList<Dictionary<string,
                    object>>>().ToList().ForEach(
                fl =>
                {
                    IField fieldList2 = model2.GetFieldByID(fl.ID);

                    if (fieldList2 != null && fieldList2 is FieldList<Dictionary<string, object>>)
                    {
                        ((FieldObject)fl.Field).Fields.ForEach(f =>
                        {
                            if (fl.Value.Count() != ((FieldList<Dictionary<string, object>>) fieldList2).Value.Count())
                            {
                                result.Add(f.ID, fl.Value.Count().ToString());
                            }
                            else if (fl.Value.Sum(d => (long) (d[f.Name]).GetHashCode()) !=
                                     ((FieldList<Dictionary<string, object>>) fieldList2).Value.Sum(d =>
                                         (long) (d[f.Name]).GetHashCode()))
                            {
                                result.Add(f.ID, f.Name);
                            }
                        });
                    }
                });

            // Wraps the plain dictionary as the ComDictionary the callers expect.
            return new ComDictionary(result);
        }

        /// <summary>
        /// Only a backslash with a non-backslash character on both sides is doubled, e.g. "a\b"
        /// becomes "a\\b", while "a\\b" stays unchanged.
        /// </summary>
        private string ReplaceSingleBackslashWithDouble(string input)
        {
            // Overeenkomend met een enkel backslash dat niet al gevolgd wordt door een backslash
            string pattern = @"([^\\])\\([^\\])";

            // Gebruik Regex.Replace om de vervanging uit te voeren
            string replacedString = Regex.Replace(input, pattern, @"$1\\$2");

            return replacedString;
        }

        /// <summary>
        /// Returns null for DBNull, otherwise the integer as text. Callers use it as the fallback
        /// ID when identificatie is empty.
        /// </summary>
        private string ConvertDbIntToString(object column)
        {
            if (column is DBNull)
            {
                return null;
            }

            return Convert.ToInt32(column).ToString();
        }

        /// <summary>
        /// Returns the first list whose row template has a child with this ID, compared
        /// case-insensitively, or null when none has.
        /// </summary>
        private FieldList<Dictionary<string, object>> FindList(List<IField> fields, string fieldInListIdentifier)
        {
            string lowercaseIdentifier = fieldInListIdentifier.ToLower();
            return fields.Where(f => f is FieldList<Dictionary<string, object>>).Cast<FieldList<Dictionary<string, object>>>().FirstOrDefault(
                fl => ((FieldObject) fl.Field).Fields.Any(fo => fo.ID.ToLower() == lowercaseIdentifier));
        }

        /// <summary>
        /// Values fill the last row until a key repeats, then a new row starts. For example, keys
        /// a, b, a give rows {a,b} and {a}. Rows compare keys case-insensitively.
        /// </summary>
        private void AddFieldValueToListValues(FieldList<Dictionary<string, object>> listField, string key, object value)
        {
            if ((listField.Value.Count == 0) || listField.Value.LastOrDefault().ContainsKey(key))
            {
                listField.Value.Add(new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase));
            }

            listField.Value.Last().Add(key, value);
        }

        /// <summary>
        /// Casts by type name. Dates and decimals are parsed with nl-NL, so "1.234,5" becomes
        /// 1234.5; an empty date gives DateTime.MinValue and an empty decimal gives 0. Checkboxes
        /// are true for "true", "1" or "ja". Numbers and comboboxes use int.Parse with the current
        /// culture, and unknown types throw.
        /// </summary>
        private object CastToType(string value, string typeName)
        {
            switch (typeName)
            {
                case "FieldString":
                case "FieldText":
                    return value;
                case "FieldDateTime":
                    if (string.IsNullOrEmpty(value))
                    {
                        return DateTime.MinValue;
                    }

                    return DateTime.Parse(value, CultureInfo.GetCultureInfo("nl-NL"));
                case "FieldDecimal":
                    if (string.IsNullOrEmpty(value) == true)
                    {
                        return 0M;
                    }

                    return decimal.Parse(value, CultureInfo.GetCultureInfo("nl-NL"));
                case "FieldCheckbox":
                    return !string.IsNullOrEmpty(value) && (new[] {"true", "1", "ja"}).Contains(value.ToLower());
                case "FieldNumber":
                    return int.Parse(value);
                case "FieldCombobox":
                    return int.Parse(value);
                default:
                    throw new ArgumentException($"Unknown type {typeName}.");
            }
        }

        /// <summary>
        /// Writes the field's validation back as aansturing text, the reverse of the parsing in
        /// CreateModelFromDatabase. Only fields with validation and comboboxes are considered, and
        /// nothing is written when the text comes out empty, so the stored value stays as it was.
        /// </summary>
        private void UpdateAansturing(IField field, int gegevenId)
        {
            if (field.Validation != null || field is FieldCombobox)
            {
                string aansturing;
                StringBuilder aansturingValue = new StringBuilder();

                switch (field.GetType().Name)
                {
                    case "FieldString":
                    case "FieldText":
                        // The first length rule anywhere in the validation tree becomes plain
                        // text, e.g. "50".
                        ConditionalLength conditionalLength = FindConditionalInTree<ConditionalLength>(field.Validation);
                        if (conditionalLength != null)
                        {
                            aansturing = $"{conditionalLength.Length}";
                            aansturingValue.Append(aansturing);
                        }

                        break;
                    case "FieldCombobox":
                        // Each entry is written as Value;Key, e.g. value 1 with key "Ja" becomes
                        // "1;Ja", matching the swap made when the combobox was built.
                        aansturingValue.Append(
                            string.Join(";", ((FieldCombobox) field).Data.Select(kv => $"{kv.Value};{kv.Key}")));

                        break;
                    case "FieldNumber":
                    case "FieldDecimal":
                        // The maximum is written first and the minimum is joined with "&", both in
                        // nl-NL format, e.g. "Maximum=500&Minimum=0,5".
                        ConditionalSmallerThanValue maximum = FindConditionalInTree<ConditionalSmallerThanValue>(field.Validation);
                        if (maximum != null)
                        {
                            aansturing = "Maximum=" + maximum.Value.ToString(CultureInfo.GetCultureInfo("nl-NL"));
                            aansturingValue.Append(aansturing);
                        }

                        ConditionalGreaterThanValue minimum = FindConditionalInTree<ConditionalGreaterThanValue>(field.Validation);
                        if (minimum != null)
                        {
                            if (aansturingValue.Length > 0)
                            {
                                aansturingValue.Append("&");
                            }

                            aansturing = "Minimum=" + minimum.Value.ToString(CultureInfo.GetCultureInfo("nl-NL"));
                            aansturingValue.Append(aansturing);
                        }

                        break;
                    case "FieldDateTime":
                    case "FieldCheckbox":
                    case "FieldObject":
                    case "FieldList<Dictionary<string, object>>":
                    // "FieldList`1" is the runtime Name of the generic list type.
                    case "FieldList`1":
                        // Dates, object and list don't need a addition
                        break;
                    default:
                        // Any other runtime type that reaches here with validation stops the
                        // update.
                        throw new ArgumentException("Unhandled field Type: " + field.GetType().Name + ".");
                }

                if (aansturingValue.Length > 0)
                {
                    sqlBase.ExecuteQuery(
                        $"UPDATE {Instance.DesignDb}wusgegeven SET aansturing = '{sqlBase.SqlEncode(aansturingValue.ToString())}' WHERE gegevenid = {gegevenId};");
                }
            }
        }

        /// <summary>
        /// Maps a type name to the stored tiepe text. FieldObject and FieldFile both map to
        /// "Bijlagen", "Bestanden" maps to "BESTANDEN", and unknown names throw.
        /// </summary>
        private string ToTiepe(string typeName)
        {
            switch (typeName)
            {
                case "FieldString":
                    return "Tekst";
                case "FieldText":
                    return "Memo";
                case "FieldNumber":
                    return "Getal";
                case "FieldDateTime":
                    return "Datum";
                case "FieldCombobox":
                    return "Optie";
                case "FieldDecimal":
                    return "Euro";
                case "FieldCheckbox":
                    return "JaNee";
                case "FieldObject":
                    return "Bijlagen";
                case "FieldList":
                    return "Lijst";
                case "FieldFile":
                    return "Bijlagen";
                case "Bestanden":
                    return "BESTANDEN";
                default:
                    throw new ArgumentException($"Unknown TypeName: {typeName}.");
            }
        }

        private void UpdateGegeven(ModelDescriptor model, IField field, int gegevenId, int parentgegevenId, int index)
        {
            string typeName = field.TypeName;
            // A list whose row template contains a file field is stored as "Bestanden" instead of
            // the list type.
            if (field.TypeName.Equals("FieldList", StringComparison.OrdinalIgnoreCase))
            {
                var fieldObject = ((FieldList<Dictionary<string,object>>) field).Field as FieldObject;

                if (fieldObject != null && fieldObject.Fields.Any(x => x is FieldFile))
                {
                    typeName = "Bestanden";
                }
            }

            // Updates name, flags, type, parent and order (index+1), and resets eigen to 0. Layout
            // columns and aansturing are not changed here.
            sqlBase.ExecuteQuery($"UPDATE {Instance.DesignDb}wusgegeven SET " +
                                 $"referentie = '{sqlBase.SqlEncode(field.Name)}', " +
                                 $"verplicht = {(field.Required ? 1 : 0)}, " +
                                 $"relevant = {(field.Relevant ? 1 : 0)}, " +
                                 $"tiepe = '{ToTiepe(typeName)}', " +
                                 $"alleenlezen = {(field.ReadOnly ? 1 : 0)}, " +
                                 $"parentgegevenid = {parentgegevenId}, " +
                                 $"volgnummer = {index + 1}" +
                                 $", eigen = 0 " +
                                 $"WHERE gegevenid = {gegevenId}");
        }

        /// <summary>
        /// Inserts a new row with default layout and returns its gegevenid through OUTPUT inserted.
        /// labelSpan is 6, or 2 for Getal, Euro and Datum, and it is stored in waardespan.
        /// labelspan itself is always 2 and labelopmaak is 'uitlijning=rechts'.
        /// </summary>
        private int InsertGegeven(ModelDescriptor model, IField field, int parentGegevenId, int formulierId, int index)
        {
            int labelSpan = 6;
            switch (ToTiepe(field.TypeName))
            {
                case "Getal":
                case "Euro":
                case "Datum":
                    labelSpan = 2;
                    break;
            }
            

            return sqlBase.RetrieveScalar<int>(
                $"INSERT INTO {Instance.DesignDb}wusgegeven (sjabloonid, identificatie, referentie, verplicht, relevant,\r\n                        tiepe, alleenlezen,  eigen, parentgegevenid, volgnummer, labelkolom, labelspan, labelopmaak, \r\n                        waardeopmaak, waardekolom, waardespan, aansturing) output inserted.gegevenid VALUES (\r\n                        {formulierId},'{sqlBase.SqlEncode(field.ID)}','{sqlBase.SqlEncode(field.Name)}',{(field.Required ? 1 : 0)}, {(field.Relevant ? 1 : 0)},\r\n                        '{ToTiepe(field.TypeName)}', {(field.ReadOnly ? 1 : 0)}, 0, {parentGegevenId}, {index + 1},\r\n                         1,2,'uitlijning=rechts', '',3,{labelSpan}, '')");
        }

        /// <summary>
        /// Overwrites the stored comparison of an existing rule. An empty referencedFieldId stores
        /// an empty testidentificatie.
        /// </summary>
        private void UpdateLogica(IField field, string referencedFieldId, string vergelijking, string value,
            int logicaId)
        {
            sqlBase.ExecuteQuery("UPDATE " + Instance.DesignDb + "wuslogica SET identificatie = '" + sqlBase.SqlEncode(field.ID) +
                                 "', vergelijking = '" +
                                 sqlBase.SqlEncode(vergelijking ?? "") + "', testidentificatie = '" +
                                 (string.IsNullOrEmpty(referencedFieldId) ? "" : sqlBase.SqlEncode(referencedFieldId)) +
                                 "', testwaarde = '" + sqlBase.SqlEncode(value ?? "") + "' " +
                                 $" WHERE logicaid = {logicaId}");
        }

        /// <summary>
        /// Inserts a rule and returns its logicaid. Without referencedFieldId the rule tests the
        /// field itself.
        /// </summary>
        private int InsertLogica(IField field, string referencedFieldId, string vergelijking, string value,
            int formulierId)
        {
            return sqlBase.RetrieveScalar<int>("INSERT INTO " + Instance.DesignDb + "wuslogica (sjabloonid, identificatie, testidentificatie, vergelijking, testwaarde ) output inserted.logicaid " +
                                               "VALUES (" +
                                               $"{formulierId}, " +
                                               "'" + sqlBase.SqlEncode(field.ID) + "', " +
                                               "'" + sqlBase.SqlEncode(string.IsNullOrEmpty(referencedFieldId) ? field.ID : referencedFieldId) +
                                               "', '" + sqlBase.SqlEncode(vergelijking ?? "") + "', " +
                                               "'" + sqlBase.SqlEncode(value ?? "") + "' " +
                                               ")");
        }

        private void UpdateOrInsertLogica(Dictionary<string, int> existingRules, IField field, string referencedFieldId,
            string vergelijking, string value, int formulierId)
        {
            // The key concatenates ID, comparison, value and reference, e.g. "A" + "=" + "1" + "B"
            // gives "A=1B". Any change in one of these parts produces a new rule rather than an
            // update.
            string key = field.ID + vergelijking + value + referencedFieldId;

            if (existingRules.ContainsKey(key))
            {
                UpdateLogica(field, referencedFieldId, vergelijking, value, existingRules[key]);
            }
            else
            {
                existingRules.Add(key,
                    InsertLogica(field, referencedFieldId, vergelijking, value, formulierId));
            }
        }

        /// <summary>
        /// Null or empty is false; otherwise the trimmed, lower-cased text must be ja, waar, 1 or
        /// true, so " Ja " is true.
        /// </summary>
        private bool StringToBoolean(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            return (new[] {"ja", "waar", "1", "true"}).Contains(input.Trim().ToLower());
        }

        /// <summary>
        /// The first conditional of type T in the validation, looking inside "and" and "or" groups; null when there is none.
        /// </summary>
        private T FindConditionalInTree<T>(Conditional conditional) where T : Conditional
        {
            switch (conditional)
            {
                // T is checked before the group cases, so searching for ConditionalAnd returns the
                // group itself. A null conditional matches no case and yields null.
                case T found:
                    return found;
                case ConditionalAnd and:
                    // Depth-first, in condition order; the first non-null match wins.
                    return and.Conditions.Select(FindConditionalInTree<T>).FirstOrDefault(c => c != null);
                case ConditionalOr or:
                    return or.Conditions.Select(FindConditionalInTree<T>).FirstOrDefault(c => c != null);
                default:
                    return null;
            }
        }
    }
}
