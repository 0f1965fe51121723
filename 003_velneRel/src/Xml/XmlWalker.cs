/*
 * Wraps an XmlNode so navigation can go on without null checks. A walker built with no node is
 * Invalid, and every query on it returns another invalid walker, an empty list, false or null
 * instead of throwing. Children are wrapped on first access and cached, so repeated queries reuse
 * the same child walkers. FirstOrDefault, Where, ForEach and Contains test direct children only.
 * FindDescendant and FindDescendants search below them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace _velneRel.Xml
{
	public class XmlWalker
	{
		public bool Invalid { get; private set; }
		public XmlNode CurrentNode { get; private set; }
		public XmlWalker Parent { get; private set; }
		/// <summary>
		/// For an element, XmlNode.Value is null, so element text has to be read from its child
		/// text node.
		/// </summary>
		public string Name { get { return Invalid ? null : CurrentNode.Name; } }
		public string Value { get { return Invalid ? null : CurrentNode.Value; } }
		public List<XmlWalker> Children
		{
			get
			{
				// Built once and then reused. Nodes added to or removed from the underlying
				// XmlNode afterwards do not show up here.
				if (children == null)
				{
					children = new List<XmlWalker>();
					foreach (XmlNode item in CurrentNode.ChildNodes)
					{
						// Children are made through the public constructor, so their Parent stays
						// null.
						children.Add(new XmlWalker(item));
					}
				}
				return children;
			}
		}
		List<XmlWalker> children;
		public XmlAttribute this[string name]
		{
			get
			{
				return Invalid ? null : CurrentNode.Attributes[name];
			}
		}
		public XmlWalker()
		{
			Invalid = true;
		}
		public XmlWalker(string xml)
		{
			var xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			CurrentNode = xmlDocument;
		}
		public XmlWalker(XmlNode node)
		{
			CurrentNode = node;
		}

		private XmlWalker(XmlWalker parent, XmlNode node)
		{
			Parent = parent;
			CurrentNode = node;
		}
		public XmlWalker FindDescendant(Func<XmlWalker, bool> query)
		{
			if (Invalid)
			{
				return new XmlWalker();
			}
			// All direct children are tested before any grandchild. After that, each child's
			// subtree is searched in document order.
			var result = Children.FirstOrDefault(x => query(x));
			if (result != null)
			{
				return result;
			}

			foreach (var c in Children)
			{
				var c2 = c.FindDescendant(query);
				if (c2 != null && !c2.Invalid)
				{
					return c2;
				}
			}
			return new XmlWalker();
		}
		public List<XmlWalker> FindDescendants(Func<XmlWalker, bool> query)
		{
			if (Invalid)
			{
				return new List<XmlWalker>();
			}
			var result = new List<XmlWalker>();

			foreach (var c in Children)
			{
				if (query(c))
				{
					result.Add(c);
				}
			}

			// Each child contributes at most one deeper match, the first one FindDescendant
			// returns beneath it. A child already added above is searched below as well.
			foreach (var c in Children)
			{
				var c2 = c.FindDescendant(query);
				if (c2 != null && !c2.Invalid)
				{
					result.Add(c2);
				}
			}
			return result;
		}
		public XmlWalker FirstOrDefault(Func<XmlWalker, bool> query)
		{
			if (Invalid)
			{
				return new XmlWalker();
			}
			foreach (var c in Children)
			{
				if (query(c))
				{
					return c;
				}
			}
			return new XmlWalker();
		}
		/// <summary>
		/// Unlike the overload with a query, this returns the first node of any kind, including
		/// text or whitespace. It comes back as a new walker, not the cached child.
		/// </summary>
		public XmlWalker FirstOrDefault()
		{
			if (!Invalid && CurrentNode.FirstChild != null)
			{
				return new XmlWalker(CurrentNode.FirstChild);
			}
			else
			{
				return new XmlWalker();
			}
		}
		/// <summary>
		/// Returns the last child node of any kind, as a new walker rather than the cached one.
		/// </summary>
		public XmlWalker LastOrDefault()
		{
			if (!Invalid && CurrentNode.LastChild != null)
			{
				return new XmlWalker(CurrentNode.LastChild);
			}
			else
			{
				return new XmlWalker();
			}
		}
		public List<XmlWalker> Where(Func<XmlWalker, bool> query)
		{
			if (Invalid)
			{
				return new List<XmlWalker>();
			}
			var result = new List<XmlWalker>();

			foreach (var c in Children)
			{
				if (query(c))
				{
					result.Add(c);
				}
			}

			return result;
		}
		public void ForEach(Action<XmlWalker> query)
		{
			if (Invalid)
			{
				return;
			}
			foreach (var c in Children)
			{
				query(c);
			}
		}
		public bool Contains(Func<XmlWalker, bool> query)
		{
			if (Invalid)
			{
				return false;
			}
			foreach (var c in Children)
			{
				if (query(c))
				{
					return true;
				}
			}
			return false;
		}
	}
}
