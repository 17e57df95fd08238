/*
 * Converts lists of objects to XML strings of root, item and property elements and back, pairing
 * element names with public property names. The writer builds text directly with escaped values,
 * and the reader parses it with XmlDocument. Both use the same default tag names, so the writer's
 * output can feed the reader. The save methods reparse the generated text before writing a file.
 * The tag readers take the first element with a given name anywhere in a document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Reflection;

namespace Elsalin.Utils
{
    /// <summary>
    /// 泛型类集合对象和xml格式字符串相互转换
    /// </summary>
    public class XmlHelper
    {
        /// <summary>
        ///  将类集合对象转换成xml格式字符串
        /// </summary>
        /// <param name="enitities">类集合对象</param>
        /// <param name="roottag">xml跟节点名称</param>
        /// <returns>返回一xml格式字符串</returns>
        public static string ObjListToXml<T>(List<T> enitities, string roottag)
        {
            return ObjListToXml<T>(enitities, roottag, string.Empty);
        }

        /// <summary>
        ///  将类集合对象转换成xml格式字符串
        /// </summary>
        /// <param name="enitities">类集合对象</param>
        /// <param name="roottag">xml跟节点名称</param>
        /// <param name="subtag">子节点名称</param>
        /// <returns>返回一xml格式字符串</returns>
        public static string ObjListToXml<T>(List<T> enitities, string roottag, string subtag)
        {
            // Empty or null tag names become root and item. Example: two objects with Id and Name
            // give <root><item><Id>1</Id><Name>a</Name></item>...</root>, one tag per line after
            // the declaration.
            roottag = string.IsNullOrEmpty(roottag) ? "root" : roottag;
            subtag = string.IsNullOrEmpty(subtag) ? "item" : subtag;
            StringBuilder xml = new StringBuilder();

            PropertyInfo[] pArray = null;
            xml.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            xml.AppendLine("<" + roottag + ">");
            foreach (T entity in enitities)
            {
                // The property list is taken once from the first element's runtime type and reused
                // for every item, so all elements must share that type. An empty list yields only
                // the declaration and an empty root.
                if (pArray == null)
                {
                    Type t = entity.GetType();
                    pArray = t.GetProperties();
                }

                xml.AppendLine("<" + subtag + ">");
                foreach (PropertyInfo p in pArray)
                {
                    xml.Append("<" + p.Name + ">");
                    // Convert.ToString writes a null property as an empty element, and
                    // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities.
                    xml.Append(System.Security.SecurityElement.Escape(Convert.ToString(p.GetValue(entity, null))));
                    xml.AppendLine("</" + p.Name + ">");
                }
                xml.AppendLine("</" + subtag + ">");
            }
            xml.AppendLine("</" + roottag + ">");
            return xml.ToString();
        }

        /// <summary>
        /// 将xml格式的字符串集合转换成类集合对象
        /// </summary>
        /// <param name="xml">xml数据格式字符串</param>
        /// <param name="roottag">xml跟节点名称</param>
        /// <returns>返回一类集合对象</returns>
        public static List<T> XmlToObjList<T>(string xml, string roottag) where T : new()
        {
            return XmlToObjList<T>(xml, roottag, string.Empty);
        }

        /// <summary>
        /// 将xml格式的字符串集合转换成类集合对象
        /// </summary>
        /// <param name="xml">xml数据格式字符串</param>
        /// <param name="roottag">xml跟节点名称</param>
        /// <param name="subtag">子节点名称</param>
        /// <returns>返回一类集合对象</returns>
        public static List<T> XmlToObjList<T>(string xml, string roottag, string subtag) where T : new()
        {
            roottag = string.IsNullOrEmpty(roottag) ? "root" : roottag;
            subtag = string.IsNullOrEmpty(subtag) ? "item" : subtag;

            List<T> enitities = new List<T>();

            XmlDocument xDoc = new XmlDocument();
            // With no resolver set, external references in the input are not fetched while
            // loading.
            xDoc.XmlResolver = null;

            PropertyInfo[] pArray = null;
            xDoc.LoadXml(xml);

            // The absolute path only finds item elements directly under a document element named
            // roottag.
            XmlNodeList xNodeList = xDoc.SelectNodes("/" + roottag + "/" + subtag);
            foreach (XmlNode aNode in xNodeList)
            {
                T entity = new T();
                if (pArray == null)
                {
                    Type t = entity.GetType();
                    pArray = t.GetProperties();
                }

                foreach (PropertyInfo p in pArray)
                {
                    // A property with no child element, or without a setter, keeps its constructor
                    // default. Text goes through Convert.ChangeType to the property's type, or to
                    // the type under a Nullable, so an empty element bound to an int throws, while
                    // 3.5 read into a double under the same culture gives 3.5; an empty element
                    // bound to a Nullable gives null, and an enum is parsed from its name.
                    XmlNode childNode = aNode.SelectSingleNode(p.Name);
                    string value = childNode == null ? null : childNode.InnerText;
                    Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    if (value != null && p.CanWrite)
                        p.SetValue(entity, value.Length == 0 && type != p.PropertyType ? null : type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type), null);
                }
                enitities.Add(entity);
            }
            return enitities;
        }

        /// <summary>
        /// 保存集合到xml文件
        /// </summary>
        public static bool SaveListToXml<T>(List<T> enitities, string roottag, string subtag, string XmlPath)
        {
            string xmlcontent = XmlHelper.ObjListToXml<T>(enitities, roottag, subtag);
            return SaveListToXml(xmlcontent, XmlPath);
        }

        /// <summary>
        /// 保存集合到xml文件
        /// </summary>
        public static bool SaveListToXml(string XmlContent, string XmlPath)
        {
            // An empty path falls back to a fixed file path on drive C.
            XmlPath = String.IsNullOrEmpty(XmlPath) ? @"c:\test.xml" : XmlPath;
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            // Parsing first means malformed content throws before any file is written; the method
            // either returns true or throws, never false.
            xDoc.LoadXml(XmlContent);
            xDoc.Save(XmlPath);
            return true;
        }

        /// <summary>
        /// 转换string到XmlDocument
        /// </summary>
        /// <param name="xml"></param>
        public static XmlDocument GetxDoc(string xml)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.LoadXml(xml);
            return xDoc;
        }

        /// <summary>
        /// 获取xml的指定标签的CDATA值
        /// </summary>
        public static String GetXmlTagCData(XmlDocument xdoc, String TagName)
        {
            String tmpStr = String.Empty;
            // The first element whose first child is a CDATA section gives that section's text,
            // e.g. <a><![CDATA[x<y]]></a> gives x<y. An empty string comes back when no element
            // qualifies.
            XmlNodeList node = xdoc.GetElementsByTagName(TagName);
            for (int i = 0; i < node.Count; i++)
            {
                if (node[i].ChildNodes.Count > 0 && node[i].ChildNodes[0].NodeType == XmlNodeType.CDATA)
                {
                    tmpStr = node[i].ChildNodes[0].Value;
                    break;
                }
            }
            return tmpStr;
        }

        /// <summary>
        /// 获取xml的指定标签的非CDATA值
        /// </summary>
        public static String GetXmlTagValue(XmlDocument xdoc, String TagName)
        {
            String tmpStr = String.Empty;
            XmlNodeList node = xdoc.GetElementsByTagName(TagName);
            // The loop stops after the first match, so only the first element's InnerText, which
            // joins all descendant text including CDATA, is returned; no match gives an empty
            // string.
            for (int i = 0; i < node.Count; i++)
            {
                tmpStr = node[i].InnerText;
                break;
            }
            return tmpStr;
        }
    }
}
