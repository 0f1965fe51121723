using _selraLio.Attributes;
using _selraLio.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _selraLio.General
{
    /// <summary>
    /// Store all eigenschappen, gridschermen, attributen, query schermen, dossiera schermen inclusief childs
    /// Read v_layout
    /// </summary>
    public class IsLayout : ICloneable
    {
        #region Properties
        /// <summary>
        /// v_layout.layoutid
        /// </summary>
        [Column("layoutid")]
        public int LayoutId { get; set; }


        /// <summary>
        /// v_layout.parentid
        /// </summary>
        [Column("parentid")]
        public int ParentId { get; set; }

        /// <summary>
        /// v_layout.groepid
        /// </summary>
        [Column("groepid")]
        public LayoutTypes GroupId { get; set; }

        /// <summary>
        /// Group is read from v_layout.groep next to the numeric GroupId.
        /// </summary>
        [Column("groep")]
        public string Group { get; set; }


        /// <summary>
        /// v_layout.groepvolgnummer
        /// </summary>
        [Column("groepvolgnummer")]
        public int GroupSequence { get; set; }

        /// <summary>
        /// v_layout.volgnummer
        /// </summary>
        [Column("volgnummer")]
        public int Sequence { get; set; }

        /// <summary>
        /// v_layout.text
        /// </summary>
        [Column("tekst")]
        public string Text { get; set; }

        /// <summary>
        /// v_layout.tonenals
        /// </summary>
        [Column("tonenals")]
        public string DisplayIf { get; set; }

        /// <summary>
        /// v_layout.grijsals
        /// </summary>
        [Column("grijsals")]
        public string DisabledIf { get; set; }

        /// <summary>
        /// v_layout.boldals
        /// </summary>
        [Column("boldals")]
        public string BoldIf { get; set; }

        /// <summary>
        /// v_layout.icoon
        /// </summary>
        [Column("icoon")]
        public string Icon { get; set; }

        /// <summary>
        /// v_layout.pad
        /// </summary>
        [Column("pad")]
        public string Path { get; set; }

        /// <summary>
        /// PathIds and PathList must stay in step: setting PathIds always rebuilds PathList, and
        /// PathList cannot be set from outside.
        /// </summary>
        private string padids;
        /// <summary>
        /// v_layout.padids
        /// </summary>
        [Column("padids")]
        public string PathIds
        {
            get
            {
                return padids;
            }
            set
            {
                padids = value;
                // Each comma-separated part must be a valid integer. "12,5,40" becomes [12, 5,
                // 40]. An empty part (for example "12,,40" or an empty string) makes Int32.Parse
                // throw, and a null value throws before the split.
                PathList = value.Split(',').Select(m => Int32.Parse(m)).ToList();

            }
        }
        /// <summary>
        /// PathList stays null until PathIds has been set once, and Clone depends on it being set.
        /// </summary>
        public List<int> PathList { get; private set; }
        private string content;

        /// <summary>
        /// v_layout.inhoud
        /// </summary>
        [Column("inhoud")]
        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
                // The dictionary is rebuilt on every assignment, so it always matches the current
                // Content string.
                ContentDictionary = ExtensionMethodsString.ToValueDictionary(value);
            }
        }
        public Dictionary<string, object> ContentDictionary { get; private set; }
        private string specification;

        /// <summary>
        /// v_layout.specificatie
        /// </summary>
        [Column("specificatie")]
        public string Specification
        {
            get
            {
                return specification;
            }

            set
            {
                specification = value;
                // Unlike Content and Settings, a null Specification gives a null dictionary, not a
                // call on null; Clone handles that null.
                SpecificationDictionary = specification?.ToValueDictionary();

            }
        }
        public Dictionary<string, object> SpecificationDictionary { get; private set; }


        private string settings;
        /// <summary>
        /// v_layout.aansturing_1
        /// </summary>
        [Column("aansturing")]
        public string Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;
                // Rebuilt on every assignment, so SettingsDictionary always matches Settings.
                SettingsDictionary = ExtensionMethodsString.ToValueDictionary(value);
            }
        }
        public Dictionary<string, object> SettingsDictionary { get; private set; }

        private string source;
        /// <summary>
        /// v_layout.bron
        /// </summary>
        [Column("bron")]
        public string Source {
            get
            {
                return source;
            }
            set
            {
                // A null source is stored as an empty string, so the string checks below never get
                // null.
                source = value.NullDefaultString("");

                //when the query is initial, don't create a dictionairy
                if (source.ToUpper().StartsWith("WITH") || source.ToUpper().StartsWith("SELECT") || (!source.Contains("&") && !source.Contains("=")))
                {
                    SourceDictionary = new Dictionary<string, object>();
                    return;
                }
                // The part before the first & is either a plain source name or already a key=value
                // pair.
                var pre = source.Split('&')?[0];

                // When the value starts with &, the source text is kept unchanged and
                // SourceDictionary keeps its earlier value, which may still be null.
                if (string.IsNullOrWhiteSpace(pre))
                {
                    return;
                }


                //when the first part contains a =, the complete string holds the key values.
                if (pre.Contains("="))
                {
                    SourceDictionary = ExtensionMethodsString.ToValueDictionary(value);
                    return;
                }
                //Parse all Key values
                SourceDictionary = ExtensionMethodsString.ToValueDictionary(value.Substring(pre.Length + 1));
                source = pre;
            }
        }

        /// <summary>
        /// Set only through Source; it holds the key values that follow the source name.
        /// </summary>
        public Dictionary<string, object> SourceDictionary { get; private set; }

        /// <summary>
        /// v_layout.opmaak
        /// </summary>
        [Column("opmaak")]
        public string Formatting { get; set; }

        /// <summary>
        /// v_layout.kleur
        /// </summary>
        [Column("kleur")]
        public string Color { get; set; }

        /// <summary>
        /// v_layout.handelingid
        /// </summary>
        [Column("handelingid")]
        public int ActId { get; set; }

        /// <summary>
        /// v_layout.help
        /// </summary>
        [Column("help")]
        public string Help { get; set; }


        /// <summary>
        /// v_layout.gewijzigd
        /// </summary>
        [Column("gewijzigd")]
        public DateTime Changed { get; set; }

        /// <summary>
        /// v_layout.p1layoutid
        /// </summary>
        [Column("p1layoutid")]
        public int P1LayoutId { get; set; }

        /// <summary>
        /// v_layout.p1groepid
        /// </summary>
        [Column("p1groepid")]
        public int P1GroupId { get; set; }

        /// <summary>
        /// v_layout.p1volgnummer
        /// </summary>
        [Column("p1volgnummer")]
        public int P1Sequence { get; set; }

        /// <summary>
        /// v_layout.p2layoutid
        /// </summary>
        [Column("p2layoutid")]
        public int P2LayoutId { get; set; }

        /// <summary>
        /// v_layout.p2groepid
        /// </summary>
        [Column("p2groepid")]
        public int P2groepid { get; set; }

        /// <summary>
        /// v_layout.p2volgnummer
        /// </summary>
        [Column("p2volgnummer")]
        public int P2Sequence { get; set; }

        /// <summary>
        /// v_layout.volgnummering
        /// </summary>
        [Column("volgnummering")]
        public int Sequencing { get; set; }

        /// <summary>
        /// v_layout.beheernivo
        /// </summary>
        [Column("beheernivo")]
        public int ControlLevel { get; set; }

        /// <summary>
        /// v_layout.toshow
        /// </summary>
        [Column("toshow")]
        public int ToShow { get; set; }

        /// <summary>
        /// v_layout.bij2work
        /// </summary>
        [Column("bij2work")]
        public int Within2Work { get; set; }

        /// <summary>
        /// v_layout.toegang
        /// </summary>
        [Column("toegang")]
        public int HasAccess { get; set; }

        /// <summary>
        /// v_layout.heefthandeling
        /// </summary>
        [Column("heefthandeling")]
        public int HeeftHandeling { get; set; }


        #endregion


        /// <summary>
        /// Geeft een diepe kopie van het object terug.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone gets its own copies of the derived list and dictionaries, so changing them
            // does not affect the original. The dictionary values themselves are still shared.
            var a = (IsLayout)MemberwiseClone();
            // This throws when PathIds, Content or Settings was never assigned, because
            // the matching derived member is then still null. Only SpecificationDictionary and
            // SourceDictionary are allowed to be null.
            a.PathList = new List<int>(PathList);
            a.ContentDictionary = new Dictionary<string, object>(ContentDictionary);
            a.SpecificationDictionary = SpecificationDictionary == null ? null : new Dictionary<string, object>(SpecificationDictionary);
            a.SettingsDictionary = new Dictionary<string, object>(SettingsDictionary);
            a.SourceDictionary = SourceDictionary == null ? null : new Dictionary<string, object>(SourceDictionary);
            return a;


        }


    }
}
