/*
 * Describes one element on a form. Some properties carry Column attributes and others do not, such
 * as Path, level, Visible and the layout sizes. TypeId chooses the kind of value DefaultValue
 * returns. Clone gives the copy its own ControlFormatting dictionary and Validations list. All
 * other reference properties stay shared between the copy and the original: SettingList,
 * LabelControl, Page and SourceId.
 */
namespace _selraLio.General
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Forms;

    using _selraLio.Attributes;
    using _selraLio.Enums;
    
    class ObjectProperties
    {
    }

    /// <summary>
    /// The debugger shows the Identification and the TypeId enum name, for example "FormComponent -
    /// name - TekstVeld".
    /// </summary>
    [DebuggerDisplay("FormComponent - {Identification} - {TypeId}")]
    public class FormComponent : ICloneable
    {
        [Column("elementid")]
        public int ComponentId { get; set; }

        [Column("formid")]
        public int FormId { get; set; }

        [Column("identificatie")]
        public string Identification { get; set; }
        
        [Column("rij")]
        public int Row { get; set; }

        [Column("layer")]
        public string Layer { get; set; }

        [Column("groep")]
        public string Group { get; set; }

        [Column("labeltekst")]
        public string Label { get; set; }

        [Column("veldid")]
        public int VeldId { get; set; }

        /// <summary>
        /// This enum value is what DefaultValue switches on.
        /// </summary>
        [Column("rubriekid")]
        public RubriekEnum TypeId { get; set; }

        [Column("zichtbaarheid")]
        public int Visibility { get; set; }

        [Column("proef")]
        public string ValidationsString { get; set; }

        [Column("masker")]
        public string Mask { get; set; }

        [Column("bron")]
        public string Source { get; set; }

        [Column("aansturing")]
        public string Settings { get; set; }

        [Column("toelichting")]
        public string Explanation { get; set; }

        [Column("labelstart")]
        public int LabelStart { get; set; }

        [Column("labelend")]
        public int LabelEnd { get; set; }

        [Column("labelaansturing")]
        public string LabelFormatting { get; set; }

        [Column("kolomstart")]
        public int Column { get; set; }

        [Column("kolomend")]
        public int ColumnEnd { get; set; }

        [Column("blok")]
        public string BlockText { get; set; }

        [Column("volgtveld")]
        public int FollowField { get; set; }

        [Column("gridid")]
        public int GridId { get; set; }

        [Column("lengte")]
        public int Length { get; set; }

        public string Path { get; set; }

        public int level { get; set; }

        public string FieldType { get; set; }

        public bool Visible { get; set; }

        [Column("invoerid")]
        public DataBehaviour FieldBehaviour { get; set; }

        public int RegieId { get; set; }

        public int RelatedTable { get; set; }

        /// <summary>
        /// The returned type depends on TypeId. TekstVeld gives an empty string and Datum gives
        /// DateTime.MinValue. Every other kind gives a boxed int 0. A caller must not assume one
        /// type: a Datum field yields a DateTime, not 0.
        /// </summary>
        public object DefaultValue =>
            TypeId switch
                    {
                        RubriekEnum.TekstVeld => "",
                        RubriekEnum.Datum     => new DateTime(),
                        _                     => 0
                    };

        public Control LabelControl { get; set; }

        public string FieldValidation { get; set; }

        public string CelComponent { get; set; }

        public int ColumnWidth { get; set; }

        public string Default { get; set; }

        public int ExtraHeight { get; set; }

        public int ExtraRows { get; set; }

        public string FieldFormatting { get; set; }

        public string FieldSourceSettings { get; set; }

        public string Formatting { get; set; }

        public int LabelColumn { get; set; }

        public int LabelRow { get; set; }

        public int LabelWidth { get; set; }

        public object Page { get; set; }

        [Column("parentgegevenid")]
        public int ParentId { get; set; }

        public bool ReadOnly { get; set; }

        /// <summary>
        /// This property has no initializer, so it is null until assigned, and Clone shares the
        /// same instance.
        /// </summary>
        public Dictionary<string, object> SettingList { get; set; }

        /// <summary>
        /// Lookups ignore case by ordinal comparison, so "Color" and "color" are one key. The
        /// comparison does not depend on the current culture, unlike BookMark's dictionaries.
        /// </summary>
        public Dictionary<string, object> ControlFormatting { get; set; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public string RudeSource { get; set; }

        /// <summary>
        /// Starts empty instead of null, so callers can add validation ids directly.
        /// </summary>
        public List<int> Validations { get; set; } = new List<int>();

        public int InitialHeight { get; set; }

        public string CelSettings { get; set; }

        public object SourceId { get; set; }

        /// <summary>
        /// After the shallow copy, ControlFormatting is rebuilt with the same OrdinalIgnoreCase
        /// comparer and Validations is copied into a new list. Both must be non-null at this point,
        /// because the copy constructors throw on null.
        /// </summary>
        public object Clone()
        {
            if (this == null)
                return null;
            var o = (FormComponent)MemberwiseClone();
            o.ControlFormatting = new Dictionary<string, object>(ControlFormatting, StringComparer.OrdinalIgnoreCase);
            o.Validations = new List<int>(Validations);
            return o;
        }

    }
}
