/*
 * On Awake, parses the XML asset with no resolver. It puts the inner text of the first element
 * named nodeTitle into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

public class XMLTextBox : MonoBehaviour
{
    public string nodeTitle;
    public TextAsset xml;

    void Awake()
    {
        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.LoadXml(xml.text);
        XmlNode node = document.GetElementsByTagName(nodeTitle).Item(0);
        GetComponent<Text>().text = node.InnerText;
    }
}
