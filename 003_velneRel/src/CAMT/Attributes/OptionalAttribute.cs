/*
 * Marker attribute with no members, tagging properties whose XML element may be absent.
 */
using System;

namespace _velneRel.CAMT.Attributes
{
    public class OptionalAttribute : Attribute { }
}
