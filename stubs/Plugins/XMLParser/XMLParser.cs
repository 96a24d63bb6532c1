// Stand-in for the XMLParser script (XMLParser, XMLNode, XMLNodeList): parses through System.Xml into nodes that keep "@attribute" values, "_text" and child lists by tag, walked by paths such as "root>0>child".
using System.Collections;
using System.Xml;

public class XMLNode : Hashtable
{
    object GetObject(string path)
    {
        object current = this;
        foreach (string part in path.Split('>'))
        {
            XMLNode node = current as XMLNode;
            XMLNodeList list = current as XMLNodeList;
            int index;
            if (node != null) current = node[part];
            else if (list != null && int.TryParse(part, out index) && index >= 0 && index < list.Count) current = list[index];
            else return null;
        }
        return current;
    }

    public XMLNode GetNode(string path) { return GetObject(path) as XMLNode; }
    public XMLNodeList GetNodeList(string path) { return GetObject(path) as XMLNodeList; }
    public string GetValue(string path) { return GetObject(path) as string; }
}

public class XMLNodeList : ArrayList
{
}

public class XMLParser
{
    // The returned root holds the document element under its tag name, as a one-node list.
    public XMLNode Parse(string content)
    {
        XmlDocument document = new XmlDocument();
        document.LoadXml(content);
        XMLNode root = new XMLNode();
        root["_text"] = string.Empty;
        AddChild(root, document.DocumentElement);
        return root;
    }

    static void AddChild(XMLNode parent, XmlElement element)
    {
        XMLNode node = new XMLNode();
        node["_name"] = element.Name;
        foreach (XmlAttribute attribute in element.Attributes) node["@" + attribute.Name] = attribute.Value;
        string text = string.Empty;
        foreach (XmlNode child in element.ChildNodes)
        {
            if (child is XmlElement) AddChild(node, (XmlElement)child);
            else if (child is XmlText || child is XmlCDataSection) text += child.Value;
        }
        node["_text"] = text;
        XMLNodeList list = parent[element.Name] as XMLNodeList;
        if (list == null) parent[element.Name] = list = new XMLNodeList();
        list.Add(node);
    }
}
