using System.Xml;

/// <summary>
/// Base of everything the save game holds. Each subclass writes one element named by
/// GetWritableType and reads it back, either from its attributes only or by consuming the element.
/// </summary>
public abstract class Writable
{
	protected Writable()
	{
	}

	public string GetWritableType()
	{
		return GetType().Name;
	}

	public virtual void WriteToXml(XmlWriter xmlWriter)
	{
	}

	public virtual void ReadFromXml(XmlReader xmlReader)
	{
	}

	public virtual void Reset()
	{
	}
}
