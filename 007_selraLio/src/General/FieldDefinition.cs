using _selraLio.Attributes;
using _selraLio.Enums;

namespace _selraLio.General
{
    /// <summary>
    /// Omschrijving van een veld
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("fieldDefinition - {FieldId} - {Field}")]
    public class FieldDefinition
    {
        #region Properties

        /// <summary>
        /// Veld id
        /// </summary>
        [Column("veldid")]
        public int FieldId { get; set; }

        /// <summary>
        /// Table Id van het huidige veld.
        /// </summary>
        [Column("tabelid")]
        public int TableId { get; set; }

        /// <summary>
        /// Naam veld
        /// </summary>
        [Column("veld")]
        public string Field { get; set; }

        /// <summary>
        /// Het volgnummer in de volgorde van de velden in ManageEstates (eventueel handmatig gewijzigd in dit bestand)
        /// </summary>
        [Column("volgnummer")]
        public int? Sequence { get; set; }

        /// <summary>
        /// Het blok waarin het veld voorkomt in ManageEstates
        /// </summary>
        [Column("blok")]
        public string Block { get; set; }

        /// <summary>
        /// Naam van het veld in ManageEstates
        /// </summary>
        [Column("veldnaam")]
        public string Label { get; set; }

        /// <summary>
        /// Het veldtype met _2Weryk.Rubriek als waarde. Van dit veldtype is afhankelijk of het veld een 
        /// tekstveld, uitklaptoets, optietoets, label, checkbox, rekenveld, etc. is..
        /// </summary>
        [Column("rubriekid")]
        public RubriekEnum Type { get; set; }

        /// <summary>
        /// TypeId is the numeric value of Type, for places that need the raw rubriekid number
        /// instead of the enum.
        /// </summary>
        public int TypeId => (int)Type;

        /// <summary>
        /// Naam van het veld in ManageEstates (bij boolean worden labels gesplitst op basis van een _ in het veldnaam).
        /// Wordt gebruikt om een gridvelden te renderen (bij integer wordt er ook gegroepeerd aan de hand van labels met een _).
        /// </summary>
        [Column("lengte")]
        public int Length { get; set; }

        /// <summary>
        /// Masker van het veld. ########/##/## is bijvoorbeeld een datum, €#.###.###,00 een bedrag, etc. Een "#" wordt in dit geval gebruikt als Wildcard
        /// </summary>
        [Column("masker")]
        public string Mask { get; set; }

        /// <summary>
        /// Aangepaste controle die wordt uitgevoerd n.a.v. op het veld uitgevoerde controles vanuit ManageEstates
        /// </summary>
        [Column("proef")]
        public string Validations { get; set; }

        /// <summary>
        /// Zet de laag waarin het veld op het scherm wordt getekend. Indien !- wordt vooraan toegevoegd bij de 
        /// bijbehorende velden, wordt het veld onzichtbaar; Indien 0- wordt vooraan toegevoegd, dan wordt het veld 
        /// in de achterste laag geplaatst; Indien 1- wordt vooraan toegevoegd, dan wordt het in de middelste laag geplaatst.
        /// Indien ** vooraan, dan wordt het veld onzichtbaar gemaakt als het in een rand staat.
        /// </summary>
        [Column("layer")]
        public string Layer { get; set; }

        /// <summary>
        /// Dit is de naam van de optie die op het veld achter het eigenlijke veld wordt getoond
        /// </summary>
        [Column("tekstna")]
        public string PostLabel { get; set; }

        /// <summary>
        /// Dit is de waarde die standaard bij het tonen van een nieuw record in het veld wordt weergegeven.
        /// </summary>
        [Column("standaardwaarde")]
        public string Default { get; set; }

        /// <summary>
        /// In dit gedeelte wordt de pendingid van het desbetreffende veld opgenomen. 
        /// Dit is van belang bij framework (query) – gerelateerde velden
        /// </summary>
        [Column("pendingid")]
        public int RegieId { get; set; }

        /// <summary>
        /// Wordt gebruikt om het veld een tooltip mee te geven
        /// </summary>
        [Column("toelichting")]
        public string Explanation { get; set; }

        /// <summary>
        /// In dit veld staat het veld zoals het in de database staat  
        /// </summary>
        [Column("tabelveld")]
        public string TableField { get; set; }

        /// <summary>
        /// In dit veld staat een conditie waaraan moet worden voldaan om de selectie in de lijst te verrijken met een 
        /// extra  of 2e woordwaarde.
        /// </summary>
        [Column("fkfilterconditie")]
        public string fkfilterconditie { get; set; }

        /// <summary>
        /// In dit veld wordt opgeslagen van welk veld de waarde de lijst filtert
        /// </summary>
        [Column("fkfilterveldid")]
        public int fkFilterFieldId { get; set; }

        /// <summary>
        /// In dit veld staat de informatie die te maken heeft met de komma in het geval van een bedrag of 
        /// procentuele waarde.
        /// </summary>
        [Column("kommaproef")]
        public string kommaproef { get; set; }

        /// <summary>
        /// De tabel waarin het veld voorkomt
        /// </summary>
        [Column("tabel")]
        public string Table { get; set; }

        /// <summary>
        /// In geval van een uitklaptoets of optietoets wordt hier de id van de tabel waaruit dan de waarden komen 
        /// opgenomen. In het geval een teksttoelichting bij een automatische proefwaarde wordt hier de proefwaarde 
        /// opgenomen, welke de tekst moet gaan bekijken. 
        /// In het geval wordt hier de volgorde opgenomen van de waarden welke berekend moeten worden bij het u-
        /// veld. 
        /// In dit veld staat ook bij gelijkwaardigheidswaarden en u-velden de veldnaam welke de uitkomst bevat.
        /// </summary>
        [Column("sleutel")]
        public string KeyField { get; set; }

        /// <summary>
        /// In dit veld wordt aangegeven hoeveel regelvelden een bepaald memoveld insprongt. Dit is voor het 
        /// berekenen vanaf welke plaats het veld zou moeten worden afgekort in het geval er geen toegang is tot het veld
        /// </summary>
        [Column("initielehoogte")]
        public int? initielehoogte { get; set; }

        /// <summary>
        /// Dit is het complement bij het initielehoogte, dit geeft de hoogte van het veld aan. In het geval van een 
        /// memo veld wordt hier het aantal regels weergegven.
        /// Bij een URLveld wordt hier het linkadres opgenomen. De solution en key worden automatisch aangevuld aan 
        /// de hand van het te selecteren object (van bijvoorbeeld een overeenkomst). 
        /// </summary>
        [Column("celcomponent")]
        public string celcomponent { get; set; }

        /// <summary>
        /// Het sql-type van het veld in Manage.
        /// </summary>
        [Column("sqltiepe")]
        public string SqlType { get; set; }

        /// <summary>
        /// Dit veld wordt nauwelijks gebruikt, dit kan enkel de echte teskst zijn van het De bron in woorden (alleen 
        /// relevant vanaf rubriekid 15). 
        /// Daadwerkelijk gebruikt wordt bronVBid, welke wordt bepaald na het conversieproces van ManageEstates 
        /// naar zalviTor.
        /// </summary>
        [Column("bron")]
        public string Source { get; set; }

        /// <summary>
        /// Het type van de bron, kan weer een veld, tabel (+tabelfilter) of rekenveld met formula zijn.
        /// </summary>
        [Column("brontype")]
        public int SourceType { get; set; }

        /// <summary>
        /// Dit veld bevat voornamelijk de opmaak van de bron-van het veld. Voorbeelden: XETA=Teken, XPET=Actie, XLET= 
        /// Communicatiet, XLPRO=Proef etc.
        /// Wordt gebruikt voor logging.
        /// </summary>
        [Column("opmaak")]
        public string Formatting { get; set; }

        /// <summary>
        /// Namen van aangestuurde velden die al items bevatten bij het initieel inladen van het formulier
        /// </summary>
        [Column("aansturingvld")]
        public string Settings { get; set; }

        /// <summary>
        /// Formula       
        /// </summary>
        [Column("fk")]
        public int fk { get; set; }

        /// <summary>
        /// De opmaak van het veld
        /// </summary>
        [Column("veldopmaakvld")]
        public string FieldFormatting { get; set; }

        /// <summary>
        /// De bronVBid van de bron van het veld
        /// </summary>
        [Column("pktabelid")]
        public int pktabelid { get; set; }

        /// <summary>
        /// De bronveldid van de bron van het veld
        /// </summary>
        [Column("pkveldid")]
        public int pkveldid { get; set; }

        /// <summary>
        /// Het visual basic type van het veld
        /// </summary>
        [Column("vbtype")]
        public int vbtype { get; set; }

        /// <summary>
        /// De vormcode van het veld; de vormcode is het getal waarmee het veld in een layout/scherm wordt opgezocht; hetzelfde veld met verschillende vormcodes kan in verschillende schermen voorkomen (zie significant)
        /// </summary>
        [Column("vorm")]
        public int relationType { get; set; }

        /// <summary>
        /// De naam van de Database
        /// </summary>
        [Column("database")]
        public string DatabaseName { get; set; }

        /// <summary>
        /// De variabele (bijv. de teller) die bij dit veld hoort
        /// </summary>
        [Column("variabele")]
        public string Variable { get; set; }

        /// <summary>
        /// Informatie over de relatie van dit veld
        /// </summary>
        public FieldRelation FieldRelation { get; set; }
        #endregion
    }
}
