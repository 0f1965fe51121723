/*
 * Describes a link from a field in one table to a field in another. FkField, FkFieldId, FkTableId,
 * FkType and FkFilterCondition describe the key side, and ToTable, ToField, ToTableField,
 * PkTableId, PkFieldId, PkType and PkFilterCondition describe the target side. Several Column
 * names differ from the property names, for example FkTypeId with RubriekId, TriggerIf with
 * Alstrigger and Faults with Fouten. FkTypeId is a string even though the name ends in Id.
 * OnUpdate, OnDelete and TriggerIf are plain ints. The class has no logic.
 */
namespace _selraLio.General
{
    using System.Diagnostics;
    using _selraLio.Attributes;

    /// <summary>
    /// The debugger shows an instance with TableName "T", FkField "F" and FkFieldId 5 as
    /// "fieldrelation - Foreingkey T.F - 5".
    /// </summary>
    [DebuggerDisplay("fieldrelation - Foreingkey {TableName}.{FkField} - {FkFieldId}")]
    public class FieldRelation
    {
        [Column("TabelRelatieId")]
        public int TableRelationId { get; set; }

        [Column("Tabel")]
        public string TableName { get; set; }

        [Column("sleutelveld")]
        public string FkField { get; set; }

        [Column("RubriekId")]
        public string FkTypeId { get; set; }

        [Column("StandaardWaarde")]
        public string Defaultvalue { get; set; }

        [Column("Tiepe_fk")]
        public string FkType { get; set; }

        [Column("Proef")]
        public string Proef { get; set; }

        [Column("NaarTabelVeld")]
        public string ToTableField { get; set; }

        [Column("NaarVeld")]
        public string ToField { get; set; }

        [Column("Tiepe_pk")]
        public string PkType { get; set; }

        [Column("FkVeldId")]
        public int FkFieldId { get; set; }

        [Column("TabelId")]
        public int FkTableId { get; set; }

        [Column("TabelBron")]
        public int TableSource { get; set; }

        [Column("OnUpdate")]
        public int OnUpdate { get; set; }

        [Column("Ondelete")]
        public int OnDelete { get; set; }

        [Column("Alstrigger")]
        public int TriggerIf { get; set; }

        [Column("Bron")]
        public string Source { get; set; }

        [Column("Qry")]
        public string Query { get; set; }

        [Column("Opmaak")]
        public string Opmaak { get; set; }

        [Column("Pkfilterconditie")]
        public string PkFilterCondition { get; set; }

        [Column("Naartabel")]
        public string ToTable { get; set; }

        [Column("naartabelid")]
        public int PkTableId { get; set; }

        [Column("Pkveldid")]
        public int PkFieldId { get; set; }

        [Column("Naardesign")]
        public int Naardesign { get; set; }

        [Column("Vandesign")]
        public int Vandesign { get; set; }

        [Column("Fkfilterconditie")]
        public string FkFilterCondition { get; set; }

        [Column("Fouten")]
        public int Faults { get; set; }

        [Column("Mist")]
        public string Missing { get; set; }

    }
}
