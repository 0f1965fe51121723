/*
 * Represents one queued task row. It records who owns the task, when it runs, and what to execute
 * and how. It holds progress texts with a percentage, repeat settings as duration, units and
 * count, and which service server handles the task. Parameters, Owner and Disabled have no Column
 * attribute, so they are not bound to a column by one.
 */
using _selraLio.Attributes;
using _selraLio.Enums;
using System;
using System.Collections.Generic;

namespace _selraLio.Objects;

public class QueueRecord
{
    [Column("queueid")]
    public int Id { get; set; }

    [Column("moment")]
    public DateTime Moment { get; set; }

    [Column("gebruikerid")]
    public int GebruikerId { get; set; }

    [Column("uittevoeren")]
    public string UitTeVoeren { get; set; }

    [Column("aanroep")]
    public string Aanroep { get; set; }

    [Column("voortgang")]
    public string Voortgang { get; set; }

    [Column("voortgang2")]
    public string Voortgang2 { get; set; }

    [Column("percentage")]
    public int Percentage { get; set; }

    [Column("op")]
    public DateTime Op { get; set; }

    [Column("duur")]
    public int Duur { get; set; }

    [Column("eenheden")]
    public EenheidEnum Eenheden { get; set; }

    [Column("keren")]
    public int Keren { get; set; }

    [Column("opeen")]
    public OpEenEnum OpEen { get; set; }

    [Column("serviceserver")]
    public string ServiceServer { get; set; }

    [Column("eigenaar")]
    public int Eigenaar { get; set; }

    [Column("opserver")]
    public int OpServer { get; set; }

    [Column("instructie")]
    public string instruction { get; set; }
    [Column("aansturing")]
    public string settings { get; set; }
    [Column("definitie")]
    public string definition { get; set; }

    /// <summary>
    /// IsWaiting and ExpectsResponse are ints rather than bools, mapped from wacht and respons.
    /// </summary>
    [Column("wacht")]
    public int IsWaiting { get; set; }

    [Column("respons")]
    public int ExpectsResponse { get; set; }

    [Column("functieid")]
    public int FunctionId { get; set; }

    /// <summary>
    /// Parameters has no initializer, so it is null until assigned.
    /// </summary>
    public List<KeyValuePair<string,string>> Parameters { get; set; }


    /// <summary>
    /// Owner is a separate int from Eigenaar, which is read from column eigenaar.
    /// </summary>
    public int Owner { get; set; }

    public bool Disabled { get; set; }
}
