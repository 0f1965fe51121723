/*
 * Holds one notification row, and every property is named exactly like the column in its Column
 * attribute. Ids come first, followed by received and processed timestamps and a run of
 * identification strings. Then come numbered generic slots: fifteen strings t1–t15, five dates
 * d1–d5, nine integers l1–l9 and two strings m1–m2. The record ends with the text columns formdata
 * and notificatiejson.
 */
using System;
using _selraLio.Attributes;
using _selraLio.Interfaces;

namespace _selraLio.Document
{
    public class KeiNotification
    {
        /// <summary>
        /// zaakid, relatieid, bedrijfid, beheerderid, docid, dossierid and notificatieid are plain
        /// int and cannot be null, whereas the ids declared as int? further down can.
        /// </summary>
        [Column("zaakid")] public int zaakid { get; set; }

        [Column("relatieid")] public int relatieid { get; set; }

        [Column("bedrijfid")] public int bedrijfid { get; set; }

        [Column("beheerderid")] public int beheerderid { get; set; }

        [Column("docid")] public int docid { get; set; }

        [Column("dossierid")] public int dossierid { get; set; }

        [Column("dossier")] public string dossier { get; set; }

        [Column("kanton")] public string kanton { get; set; }

        [Column("notificatieid")] public int notificatieid { get; set; }

        /// <summary>
        /// This id is nullable, so a row without a value keeps null here instead of 0.
        /// </summary>
        [Column("verslagid")] public int? verslagid { get; set; }

        [Column("volgnummer")] public int? volgnummer { get; set; }

        /// <summary>
        /// ontvangen and verwerkt are both nullable DateTime, so either one can hold no value at
        /// all.
        /// </summary>
        [Column("ontvangen")] public DateTime? ontvangen { get; set; }

        [Column("entiteit")] public string entiteit { get; set; }

        [Column("statusid")] public int? statusid { get; set; }

        [Column("aanleiding")] public string aanleiding { get; set; }

        [Column("opdracht")] public string opdracht { get; set; }

        [Column("wuserviceid")] public int? wuserviceid { get; set; }

        [Column("zaakidentificatie")] public string zaakidentificatie { get; set; }

        [Column("formulieridentificatie")] public string formulieridentificatie { get; set; }

        [Column("taakidentificatie")] public string taakidentificatie { get; set; }

        [Column("berichtidentificatie")] public string berichtidentificatie { get; set; }

        [Column("persoonidentificatie")] public string persoonidentificatie { get; set; }

        [Column("sjabloonidentificatie")] public string sjabloonidentificatie { get; set; }

        [Column("opdrachtidentificatie")] public string opdrachtidentificatie { get; set; }

        [Column("verwerkt")] public DateTime? verwerkt { get; set; }

        /// <summary>
        /// Fifteen numbered string columns follow, t1 through t15, each bound by name to its own
        /// column.
        /// </summary>
        [Column("t1")] public string t1 { get; set; }

        [Column("t2")] public string t2 { get; set; }

        [Column("t3")] public string t3 { get; set; }

        [Column("t4")] public string t4 { get; set; }

        [Column("t5")] public string t5 { get; set; }

        [Column("t6")] public string t6 { get; set; }

        [Column("t7")] public string t7 { get; set; }

        [Column("t8")] public string t8 { get; set; }

        [Column("t9")] public string t9 { get; set; }

        [Column("t10")] public string t10 { get; set; }

        [Column("t11")] public string t11 { get; set; }

        [Column("t12")] public string t12 { get; set; }

        [Column("t13")] public string t13 { get; set; }

        [Column("t14")] public string t14 { get; set; }

        [Column("t15")] public string t15 { get; set; }

        /// <summary>
        /// Five nullable date columns follow, d1 through d5.
        /// </summary>
        [Column("d1")] public DateTime? d1 { get; set; }

        [Column("d2")] public DateTime? d2 { get; set; }

        [Column("d3")] public DateTime? d3 { get; set; }

        [Column("d4")] public DateTime? d4 { get; set; }

        [Column("d5")] public DateTime? d5 { get; set; }

        /// <summary>
        /// Nine nullable integer columns follow, l1 through l9.
        /// </summary>
        [Column("l1")] public int? l1 { get; set; }

        [Column("l2")] public int? l2 { get; set; }

        [Column("l3")] public int? l3 { get; set; }

        [Column("l4")] public int? l4 { get; set; }

        [Column("l5")] public int? l5 { get; set; }

        [Column("l6")] public int? l6 { get; set; }

        [Column("l7")] public int? l7 { get; set; }

        [Column("l8")] public int? l8 { get; set; }

        [Column("l9")] public int? l9 { get; set; }

        [Column("m1")] public string m1 { get; set; }

        [Column("m2")] public string m2 { get; set; }

        /// <summary>
        /// op is a nullable DateTime and door is a nullable int, and each is bound to its own
        /// column.
        /// </summary>
        [Column("op")] public DateTime? op { get; set; }

        [Column("door")] public int? door { get; set; }

        [Column("handelingid")] public int? handelingid { get; set; }

        [Column("modelversie")] public int? modelversie { get; set; }

        /// <summary>
        /// wusomgevingid is a plain int, unlike wuserviceid and wusdocumentid, which are nullable.
        /// </summary>
        [Column("wusomgevingid")] public int wusomgevingid { get; set; }

        /// <summary>
        /// Form data is kept as a single string, and this type does no parsing of it.
        /// </summary>
        [Column("formdata")] public string formdata { get; set; }

        [Column("wusdocumentid")] public int? wusdocumentid { get; set; }
        [Column("bestandid")] public int? bestandid { get; set; }
        /// <summary>
        /// notificatiejson is a plain text column, and nothing in this type parses or checks it.
        /// </summary>
        [Column("notificatiejson")] public string notificatiejson { get; set; }
    }
}
