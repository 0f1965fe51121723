/*
 * Data holder for one notification sent to a user, with its text, heading, colour number and
 * timestamp.
 */
using _selraLio.Enums;
using System;

namespace _selraLio.Kei;

public class KeiNotification
{
    public int GebruikerId { get; set; }
    public int NotificatieId { get; set; }
    public string Notificatie { get; set; }
    public DateTime Op { get; set; }
    public int Kleur { get; set; }
    public string Kop { get; set; }
}
