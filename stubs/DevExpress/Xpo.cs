// Stand-in for DevExpress.Xpo (DevExpress is not served): the persistent-object base and its session; the object-relational store itself
// (which the code does not call) is not part of it.
using System;

namespace DevExpress.Xpo
{
	/// <summary>A unit of work with the data store that persistent objects belong to.</summary>
	public class Session : IDisposable
	{
		public void Dispose() { }
	}

	/// <summary>A persistent object with an integer key (Oid), belonging to a session.</summary>
	public class XPObject
	{
		public XPObject(Session session) { Session = session; }

		public int Oid { get; set; } = -1;

		public Session Session { get; }
	}

	/// <summary>Marks a persistent member whose column gets an index.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class IndexedAttribute : Attribute { }
}
