using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// One save file under Application.persistentDataPath holding every registered Writable, in the
/// order they were registered, inside a root element that carries Props.SAVEGAME_VERSION.
/// </summary>
public class SaveGame
{
	private const string FILE_NAME = "savegame.xml";
	private const string ROOT_ELEMENT = "SaveGame";
	private const string KEY_VERSION = "version";

	private List<Writable> writables = new List<Writable>();

	public void AddToSaves(Writable writable)
	{
		writables.Add(writable);
	}

	private string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
	}

	public void Save()
	{
		// Review mode's progress is not saved.
		if (Main.PlayerStats.cheatModeActive)
			return;
		Directory.CreateDirectory(Application.persistentDataPath);
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		using (XmlWriter xmlWriter = XmlWriter.Create(FilePath, settings))
		{
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement(ROOT_ELEMENT);
			xmlWriter.WriteAttributeString(KEY_VERSION, Props.SAVEGAME_VERSION.ToString(CultureInfo.InvariantCulture));
			foreach (Writable writable in writables)
			{
				writable.WriteToXml(xmlWriter);
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndDocument();
		}
		Debug.Log("Game saved.");
	}

	/// <summary>
	/// Hands each registered Writable its element in turn. A Writable that reads only the attributes
	/// leaves the reader on its element, which is then skipped; one that consumes its element leaves
	/// the reader on the next. With no save file yet, every Writable keeps its defaults.
	/// </summary>
	public void Load()
	{
		// Each service that keeps progress registers itself here as it is built.
		List<string> parts = new List<string>();
		foreach (Writable writable in writables)
		{
			if (!parts.Contains(writable.GetWritableType()))
				parts.Add(writable.GetWritableType());
		}
		Debug.Log("Save game holds " + string.Join(", ", parts.ToArray()) + ".");

		if (!File.Exists(FilePath))
		{
			Debug.Log("No save game yet.");
			return;
		}

		XmlReaderSettings settings = new XmlReaderSettings();
		settings.IgnoreWhitespace = true;
		using (XmlReader xmlReader = XmlReader.Create(FilePath, settings))
		{
			IXmlLineInfo lineInfo = (IXmlLineInfo)xmlReader;
			xmlReader.MoveToContent();
			Debug.Log("Loading save game version " + xmlReader.GetAttribute(KEY_VERSION));
			xmlReader.ReadStartElement(ROOT_ELEMENT);

			foreach (Writable writable in writables)
			{
				if (xmlReader.MoveToContent() != XmlNodeType.Element)
				{
					break;
				}
				int line = lineInfo.LineNumber;
				int position = lineInfo.LinePosition;
				writable.ReadFromXml(xmlReader);
				if (xmlReader.NodeType == XmlNodeType.Element && lineInfo.LineNumber == line && lineInfo.LinePosition == position)
				{
					xmlReader.Skip();
				}
			}
		}
		Debug.Log("Save game loaded.");
	}
}
