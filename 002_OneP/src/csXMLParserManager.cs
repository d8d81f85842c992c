using System.Xml;
using UnityEngine;

/// <summary>
/// Loads the story tables (Dialog, Monolog, Ingame, ArtCaption) from Resources/Xml/&lt;name&gt;.xml.
/// </summary>
public class csXMLParserManager
{
	static csXMLParserManager _instance = null;

	public static csXMLParserManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csXMLParserManager();
		}
		return _instance;
	}

	public XmlDocument GetXmlDocumentFileName(string _tableName)
	{
		XmlDocument tDoc = new XmlDocument();
		tDoc.LoadXml(Resources.Load<TextAsset>("Xml/" + _tableName).text);
		return tDoc;
	}
}
