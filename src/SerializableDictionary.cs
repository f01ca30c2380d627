using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// A Dictionary the BinaryFormatter can write: the formatter rebuilds it through the
/// serialization constructor.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
	public SerializableDictionary()
	{
	}

	protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
