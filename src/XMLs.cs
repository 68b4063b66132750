/*
 * Two classes mapped for XmlSerializer, each with a root element named "xml". Each is read from a
 * TextAsset under the Resources folder "XMLs/" by its static Load.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("xml")]
public class TEMPLATE 
{
	[XmlElement("Product")]
	public Product product;

	public struct Product {
		[XmlElement("Name")] 
		public string name;
	}
	
	public static TEMPLATE Load( string path ) 
	{
		// Resources.Load returns null for a missing asset, and then reading _xml.text throws
		// before any parsing.
		TextAsset _xml = Resources.Load<TextAsset>( "XMLs/" + path );
		XmlSerializer serializer = new XmlSerializer( typeof( TEMPLATE ) );
		StringReader reader = new StringReader( _xml.text );
		TEMPLATE items = serializer.Deserialize( reader ) as TEMPLATE;
		return items;
	}

}


/// <summary>
/// Holds hidden-object item entries read from XML. Each item has a name and an X/Y location taken
/// from attributes.
/// </summary>
[XmlRoot("xml")]
public class XML_HOItemsData
{
	/// <summary>
	/// With XmlElement on an array, each "item" element sits directly under the root and becomes
	/// one array entry, with no wrapping element.
	/// </summary>
	[XmlElement("item")]
	public ItemData[] item;

	public struct ItemData {
		[XmlAttribute("name")]
		public string name;

		[XmlAttribute("locX")]
		public float locX;

		[XmlAttribute("locY")]
		public float locY;
	}

	public static XML_HOItemsData Load(string path)
	{
		TextAsset _xml = Resources.Load<TextAsset>("XMLs/" + path);
		XmlSerializer serializer = new XmlSerializer(typeof(XML_HOItemsData));
		StringReader reader = new StringReader(_xml.text);
		// The "as" cast gives null rather than throwing if the result is not this type.
		XML_HOItemsData items = serializer.Deserialize(reader) as XML_HOItemsData;
		return items;
	}
}
