/*
 * Holds an XML document that subclasses load from a fixed template and then edit in place. The
 * constructor calls GetXmlTemplate, so each override runs before the subclass constructor body and
 * must assign _xml itself.
 */
using System.Xml;

namespace Relay.Uploader
{
    public abstract class BaseXmlFactory
    {
        protected XmlDocument _xml;

        protected BaseXmlFactory()
        {
            GetXmlTemplate();
        }

        public abstract byte[] GetXmlAsByteArray();

        protected abstract void GetXmlTemplate();

        protected void UpdateNode(string nodeName, string value)
        {
            XmlNodeList xmlNodeList = _xml.GetElementsByTagName(nodeName);
			
            // Changes only the first element with that name, and only its first child (its text).
            // A missing tag or an empty element is silently left unchanged.
            if (xmlNodeList.Count > 0 && xmlNodeList[0].ChildNodes.Count > 0)
            {
                xmlNodeList[0].ChildNodes[0].Value = value;
            }
        }

        protected void UpdateNode(string nodeName, string attribute, string value)
        {
            XmlNodeList xmlNodeList = _xml.GetElementsByTagName(nodeName);
			
            if (xmlNodeList.Count > 0 && xmlNodeList[0].Attributes[attribute] != null)
            {
                xmlNodeList[0].Attributes[attribute].Value = value;
            }
        }

        public void SaveJobXml(string path)
        {
            _xml.Save(path);
        }

        protected XmlAttribute CreateAttribute(string attributeName, string attributeValue)
        {
            XmlAttribute attribute = _xml.CreateAttribute(attributeName);
            attribute.Value = attributeValue;

            return attribute;
        }
    }
}
