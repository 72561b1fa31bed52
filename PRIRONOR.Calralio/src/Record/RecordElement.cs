/*
 * Models a record as a tree: RecordNode holds child elements in the order they are added,
 * RecordLeaf holds a text value, and both carry an Identifier from the shared abstract base.
 */
using System.Collections.Generic;

// ReSharper disable CheckNamespace

namespace PRIRONOR.Calralio.Record
// ReSharper restore CheckNamespace
{
	/// <summary>
	///  Base class for <see cref="RecordNode"/> and <see cref="RecordLeaf"/>
	/// </summary>
	public abstract class RecordElement
	{
		public string Identifier { get; }

		/// <summary>
		/// The constructor is internal, so elements can be created only inside this assembly.
		/// </summary>
		internal RecordElement(string identifier)
		{
			Identifier = identifier;
		}
	}

	public class RecordLeaf : RecordElement
	{
		public string Value { get; }

		internal RecordLeaf(string identifier, string value) : base(identifier)
		{
			Value = value;
		}

		/// <summary>
		/// Stores the integer as text through ToString, which formats it with the current culture.
		/// </summary>
		internal RecordLeaf(string identifier, int value) : base(identifier)
		{
			Value = value.ToString();
		}
	}

	public class RecordNode : RecordElement
	{
		private readonly IList<RecordElement> _children = new List<RecordElement>();
		/// <summary>
		/// Children are exposed by enumeration only, in insertion order; the list grows only
		/// through AddChild, which is internal to the assembly.
		/// </summary>
		public IEnumerable<RecordElement> Children => _children;

		internal RecordNode(string identifier) : base(identifier)
		{
		}

		internal void AddChild(RecordElement element)
		{
			_children.Add(element);
		}
	}
}
