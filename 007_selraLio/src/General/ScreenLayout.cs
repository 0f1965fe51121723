/*
 * Carries one layout row; each property is tagged with a Column attribute naming its column, and
 * most property names differ from those strings, so the attribute text ties them together.
 */
using System;
using _selraLio.Attributes;

namespace _selraLio.General;

public class ScreenLayout
{
    [Column("Schermlayoutid")] public int ScreenLayoutId { get; set; }
    [Column("Formlayoutid")] public int LayoutId { get; set; }
    [Column("Titel")] public string Title { get; set; }
    [Column("Layout")] public string Layout { get; set; }
    [Column("Subtitel")] public string SubTitle { get; set; }
    [Column("Op")] public DateTime Changed { get; set; }
    [Column("Gebruikerid")] public int UserId { get; set; }
    [Column("Referentie")] public string Reference { get; set; }
    [Column("Actief")] public int Active { get; set; }
}
