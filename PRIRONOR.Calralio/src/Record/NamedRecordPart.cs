using System;

// ReSharper disable CheckNamespace

namespace PRIRONOR.Calralio.Record
// ReSharper restore CheckNamespace
{
	/// <summary>
	///  Used for serializing a virtual record.
	///  Provides a name to a virtual tree structure.
	/// </summary>
	public class NamedRecordPart
	{
		/// <summary>
		/// The name must be non-empty. Part is stored as given and may be null.
		/// </summary>
		public NamedRecordPart(string name, object part)
		{
			if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
			Name = name;
			Part = part;
		}

		public string Name { get; }
		internal object Part { get; }
	}
}
