/*
 * Converts JSON text to XML with Json.NET and then to a DataSet. The input is wrapped under a
 * "root" property so that the XML has one document element. GetJsonToDataSetFrmTwo adds a second
 * wrapper, root0, which puts the data one level deeper. Invalid JSON throws from the two DataSet
 * methods, while a failure in GetDataSetByXml returns null. GetJsonToXml instead returns an
 * "ErrMsg:"-prefixed string.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.Xml;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public class JsonHelper
    {
        public static DataSet GetJsonToDataSet(string jsonStr)
        {
            // The wrapper gives DeserializeXmlNode a single top-level property, which becomes the
            // root element.
            jsonStr = "{\"root\":" + jsonStr + "}";
            XmlDocument xml = new XmlDocument();
            xml = JsonConvert.DeserializeXmlNode(jsonStr);
            return GetDataSetByXml(xml.InnerXml);
        }

        public static DataSet GetJsonToDataSetFrmTwo(string jsonStr)
        {
            jsonStr = "{\"root\":" + jsonStr + "}";
            jsonStr = "{\"root0\":" + jsonStr + "}";
            XmlDocument xml = new XmlDocument();
            xml = JsonConvert.DeserializeXmlNode(jsonStr);
            return GetDataSetByXml(xml.InnerXml);
        }

        public static string GetJsonToXml(string jsonStr)
        {
            try
            {
                jsonStr = "{\"root\":" + jsonStr + "}";                
                XmlDocument xml = new XmlDocument();
                xml = JsonConvert.DeserializeXmlNode(jsonStr);
                return xml.InnerXml;
            }
            catch(Exception exp)
            {
                // Errors come back as text, so callers must test for the ErrMsg: prefix.
                return "ErrMsg:" + exp.Message;
            }            
        }

        /// <summary>
        /// Returns null for empty XML or for any failure while reading. Clearing XmlResolver stops
        /// the reader from fetching external resources.
        /// </summary>
        private static DataSet GetDataSetByXml(string xmlStr)
        {
            if (!string.IsNullOrEmpty(xmlStr))
            {
                StringReader stream = null;
                XmlTextReader reader = null;
                try
                {
                    DataSet ds = new DataSet();
                    stream = new StringReader(xmlStr);
                    reader = new XmlTextReader(stream);
                    reader.XmlResolver = null;
                    ds.ReadXml(reader);
                    return ds;
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    // The stream is closed only when the reader was created, and the reader is
                    // created right after the stream.
                    if (reader != null)
                    {
                        reader.Close();
                        stream.Close();
                        stream.Dispose();
                    }
                }
            }
            return null;

        }
    }
}
