/*
 * Row shapes for user-related tables: Workplace, Licence and User. Workplace and User bind each
 * property to the column named in its Column attribute; Licence has none, so PropertyColumn maps
 * its properties under their own names.
 */
using _selraLio.Attributes;
using _selraLio.Enums;
using System;

namespace _selraLio.Users
{
    public class Workplace
    {
        [Column("werkplekid")]
        public int Werkplekid { get; set; }
        [Column("computernaam")]
        public string Computernaam { get; set; }
        [Column("terminalnaam")]
        public string Terminalnaam { get; set; }
        [Column("versie")]
        public string Versie { get; set; }
        /// <summary>
        /// Nullable types let these properties hold null, where a plain int would need a value.
        /// </summary>
        [Column("blanco")]
        public int? Blanco { get; set; }
        [Column("briefpapier")]
        public int? Briefpapier { get; set; }
        [Column("vervolgpapier")]
        public int? Vervolgpapier { get; set; }
        [Column("omgekeerd")]
        public int? Omgekeerd { get; set; }
        [Column("monitorinfo")]
        public string Monitorinfo { get; set; }
        /// <summary>
        /// Nullable, so a workplace without this value keeps null instead of DateTime.MinValue.
        /// </summary>
        [Column("laatsteinlog")]
        public DateTime? Laatsteinlog { get; set; }
        [Column("inlogdoor")]
        public string Inlogdoor { get; set; }
        [Column("werkplek")]
        public string Werkplek { get; set; }
    }

    /// <summary>
    /// Property names are the column names as they stand; renaming one changes the column it is
    /// read from.
    /// </summary>
    public class Licence
    {
        public int licentieid { get; set; }
        public string groep { get; set; }
        /// <summary>
        /// The DateTime properties here are not nullable, so each needs a value when filled.
        /// </summary>
        public DateTime factuurdatum { get; set; }
        public string factuurnummer { get; set; }
        public string licentiecode { get; set; }
        public string door { get; set; }
        public DateTime op { get; set; }
        public DateTime startmaand { get; set; }
        public int maanden { get; set; }
        public DateTime eindmaand { get; set; }
        public int aantal { get; set; }
        public int vandaag { get; set; }
        public string toelichting { get; set; }
    }

    /// <summary>
    /// Mixes English property names over differently named columns, such as UserId over
    /// gebruikerid, with properties named exactly as their columns.
    /// </summary>
    public class User
    {
        [Column("gebruikerid")]
        public int UserId { get; set; }
        [Column("groep")]
        public string UserGroup { get; set; }
        [Column("groepid")]
        public int GroupId { get; set; }
        [Column("afkorting")]
        public string afkorting { get; set; }
        [Column("briefafkorting")]
        public string briefafkorting { get; set; }
        [Column("relatieid")]
        public int relatieid { get; set; }
        [Column("relatie")]
        public string relatie { get; set; }
        [Column("officielenaam")]
        public string officielenaam { get; set; }
        [Column("handtekening")]
        public string handtekening { get; set; }
        [Column("signatuur")]
        public string signatuur { get; set; }
        [Column("spreekuur")]
        public string spreekuur { get; set; }
        [Column("bereikbaar")]
        public string bereikbaar { get; set; }
        /// <summary>
        /// tekenendoor and the other int? properties can be null, unlike UserId, GroupId and
        /// profielid.
        /// </summary>
        [Column("tekenendoor")]
        public int? tekenendoor { get; set; }
        [Column("gebruiker")]
        public string gebruiker { get; set; }
        [Column("nietstoren")]
        public int? nietstoren { get; set; }
        [Column("toestel")]
        public string toestel { get; set; }
        [Column("aanmeldnaam")]
        public string AccountName { get; set; }
        /// <summary>
        /// IsBlocked and HasToLogin are ints, not bools, so callers compare against numbers.
        /// </summary>
        [Column("geblokkeerd")]
        public int IsBlocked { get; set; }
        [Column("aanmelden")]
        public int HasToLogin { get; set; }
        [Column("bedrijfid")]
        public int? bedrijfid { get; set; }
        [Column("kastid")]
        public int? kastid { get; set; }
        [Column("voorkeuremail")]
        public int? voorkeuremail { get; set; }
        [Column("voorkeurbericht")]
        public int? voorkeurbericht { get; set; }
        [Column("profielid")]
        public int profielid { get; set; }
        [Column("isklantlogin")]
        public int isklantlogin { get; set; }
    }
}
