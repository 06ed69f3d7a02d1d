/*
 * Reads XML from Resources with XPath, mainly to fetch localized text. Each instance keeps one
 * navigator cursor, placed on the document's first element after loading. GoToNext, GetSingleValue
 * and Reset move that cursor, and the lookups read relative to where it stands, so call order
 * matters. Localized lookups take the text child whose lang attribute matches, then fill the
 * numbered placeholders.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using UnityEngine;

public class XpathHelper
{
	public const string valueCode = "{!value}";
	/// <summary>
	/// Static, so it is shared by every instance, and changing it affects every later GetLang call.
	/// </summary>
	public static string language = "en";

	private XPathNavigator navigator;
	
	public XpathHelper(string path)
	{
		loadXml(path);
	}	
	
	public XpathHelper(XPathNavigator nav)
	{
		navigator = nav;
	}

	private void loadXml(string path)
	{
		try
		{
			TextAsset xmlAsset= (TextAsset)Resources.Load( path );
			XmlTextReader reader = new XmlTextReader(new StringReader(xmlAsset.text));
			// With no resolver, no external resources are fetched while parsing.
			reader.XmlResolver = null;
			XPathDocument doc = new XPathDocument(reader);
			navigator = doc.CreateNavigator();
			
			// Moves from the root to the top element, the same spot Reset returns to.
			navigator.MoveToFirstChild();
		}
		catch (Exception ex)
		{
			Debug.LogError(path +" doesnt exist");		
			Debug.LogError("Error: "+ex.ToString());
		}
	}
	
	public void Reset()
	{
		navigator.MoveToRoot();
		navigator.MoveToFirstChild();
	}
	
	public void GoToNext(params string[] locations)
	{
		// Each name is searched forward from the previous match, so the names must be given in
		// document order; a name that is not found is logged and the cursor stays put.
		for(int i=0;i<locations.Length;i++)
		{
			if(navigator.MoveToFollowing(locations[i], string.Empty) == false)
				Debug.LogError(locations[i] + " doesn't exist");
		}
	}
	
	public bool Has(string nodeName)
	{
		XPathNodeIterator it = navigator.Select(nodeName + "/text[@lang = '" + language + "']");
		return (it.Count > 0);		
	}
	
	public string GetLangRoot(string nodeName, params object[] list) 
	{
		Reset();
		return GetLang(nodeName, list);
	}
	
	public string GetLang(string nodeName, params object[] list) 
	{
		return GetLang(nodeName, language, list);
	}
	
	public string GetLang(string nodeName, string lang, params object[] list) 
	{
		string text = string.Empty;
		
		// E.g. nodeName "title" with lang "en" selects title/text[@lang='en'], and the first
		// match's value is used.
		XPathNodeIterator it = navigator.Select(nodeName + "/text[@lang = '" + lang + "']");
		
		if (it.Count == 0)
			Debug.LogError("the node '" + nodeName + "' doesn't exist");
		
		it.MoveNext();
		text = it.Current.Value;	
		
		return ReplaceText(text, list);
			
	}
	
	public string ReplaceText(string str, params object[] list)
	{
		// Each {i} is replaced by list[i]; at the first index with no placeholder the text is
		// returned as it stands, e.g. "Hit {0} for {1}" with (3, 5, 7) gives "Hit 3 for 5".
		for (int i = 0; i < list.Length; i++)
		{
			string id = "{" + i + "}";
			int index = str.IndexOf(id);
			if (index == -1)
			{
				Debug.LogError("Found more params than template vars!");
				return str;
			}
			str = str.Replace(id, list[i].ToString());
		}
		
		return str;
	}
	
	
	
	public string GetSingleValue(string nodeName)
	{	
		// Moves to the next element with that name, reads its value, then moves up, so the cursor
		// ends on that element's parent.
		navigator.MoveToFollowing(nodeName, string.Empty);
		string text = navigator.Value;
		
		navigator.MoveToParent();
		
		return text;
	}
	
	public string GetAttribute(string attributeName)
	{
		return navigator.GetAttribute(attributeName, string.Empty);
	}
	
	public int[] GetIntArray(string attributeName)
	{
		 return GetIntArray(attributeName,',');
	}
	
	public int[] GetIntArray(string attributeName,char seperator)
	{
		string text = GetAttribute(attributeName);
		
		// E.g. "1,2,3" gives [1, 2, 3]; a missing or empty attribute is logged and gives an empty
		// array.
		if (!string.IsNullOrEmpty(text))
		{
			string[] seperated = text.Split(seperator);
			 
			int[] intArray = new int[seperated.Length];
			
			for(int i=0;i<intArray.Length;i++)
			{
				intArray[i] = int.Parse(seperated[i]);	
			}
			
			return intArray;
			
		}
		else
		{
			Debug.LogError("There is no Attribute '" + attributeName + "' in " + navigator.BaseURI);
		}
		
		return new int[0];	
	}
	
	public float[] GetFloatArray(string attributeName)
	{
		return GetFloatArray(attributeName,',');
	}

	public float[] GetFloatArray(string attributeName,char seperator)
	{
		string text = GetAttribute(attributeName);
		
		// Unlike the int version, only null is rejected here.
		if (text != null)
		{
			string[] seperated = text.Split(seperator);
			
			float[] floatArray = new float[seperated.Length];
			
			for(int i=0;i<floatArray.Length;i++)
			{
				floatArray[i] = GeneralHelper.floatParse(seperated[i]);	
			}
			
			return floatArray;
			
		}
		else
		{
			Debug.LogError("There is no Attribute '" + attributeName + "' in " + navigator.BaseURI);
		}
		
		return new float[0];	
	}
	
	public XPathNavigator Nav { get { return navigator; } }
}
