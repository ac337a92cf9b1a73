/*
 * Reads a named attribute from an element; a missing attribute makes .Value throw, and int.Parse
 * throws on non-numeric text.
 */
using System;
using System.Xml.Linq;

namespace com.prilador.zentunnellite.Utils
{
	public static class XmlUtil {
		public static int GetIntFromXml(XElement element, string name) {
			return int.Parse(element.Attribute(XName.Get(name)).Value);
		}
		public static string GetStringFromXml(XElement element, string name) {
			return element.Attribute(XName.Get(name)).Value;
		}
	}
}
