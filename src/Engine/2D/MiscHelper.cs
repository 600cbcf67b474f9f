/*
 * Reads and writes XML files in the application's isolated storage and turns element attributes
 * into strings, ints, floats and booleans. Writing runs startDoc, then startElement,
 * writeAttribute and endElement calls, then endDoc, which closes the root element and the file.
 * Reading runs openDoc, loadDoc for the first node, the parse helpers, then closeOpenDoc. Almost
 * every helper swallows exceptions and falls back to "", 0, false or null, so bad input shows up
 * as default values rather than errors. getNewColorFromAlpha builds a faded white color for
 * drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Xml;

namespace DradeVia
{
    /// <summary>
    /// Pairs the storage stream an XML document was read from with its parsed content, so that
    /// closeOpenDoc can release both.
    /// </summary>
    public class XDoc
    {
        public Stream file;
        public System.Xml.Linq.XDocument doc;
    }

    public static class MiscHelper
    {
        /// <summary>
        /// Only the alpha of maxColorAlpha is used, as a cap. Red, green and blue are set equal to
        /// alpha, giving white scaled by its alpha: alpha 0.5 under a cap of 255 gives
        /// (127,127,127,127), because the byte cast drops the fraction.
        /// </summary>
        public static void getNewColorFromAlpha(Color maxColorAlpha, out Color outColor, float alpha)
        {
            alpha = MathHelper.Clamp(alpha, 0, 1);
            outColor = Color.White;
            outColor.A = (byte)(255 * alpha);
            if (outColor.A > maxColorAlpha.A) outColor.A = maxColorAlpha.A;

            outColor.R =
            outColor.G =
            outColor.B = outColor.A;
        }

        /// <summary>
        /// Returns "" for a missing attribute and also whenever getAttribute throws, such as for a
        /// null node or one that is not an element.
        /// </summary>
        public static string parseStringOfNamedNodeMapItem(System.Xml.Linq.XNode attribs, string name)
        {
            // Name
            try
            {
                return (getAttribute(attribs, name));
            }
            catch
            {
            }
            return ("");
        }

        // producer
        public static XmlWriter startDoc(string filename, string startElement)
        {
            IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
            // FileMode.Create replaces any existing file with that name.
            IsolatedStorageFileStream file = storage.OpenFile(filename, System.IO.FileMode.Create);
            XmlWriterSettings settings = new XmlWriterSettings();
            // Closing the writer then also closes the storage stream.
            settings.CloseOutput = true;
            XmlWriter writer = XmlWriter.Create(file, settings);

            writer.WriteStartDocument();
            writer.WriteStartElement(startElement);

            // The returned writer still has the root element open, and endDoc must be called to
            // finish it and write it out.
            return (writer);
        }
        public static void endDoc(XmlWriter writer, string filename, string startElement)
        {
            try
            {
                // Any failure while finishing or closing is ignored.
                writer.WriteEndElement();
                writer.WriteEndDocument();

                //Auf Datenträger schreiben
                writer.Close();

            }
            catch (Exception)
            {
            }

        }

        public static void startElement(XmlWriter writer, string element)
        {
            try
            {
                writer.WriteStartElement(element);

            }
            catch
            {
            }
        }

        public static void endElement(XmlWriter writer, string element)
        {
            try
            {
                writer.WriteEndElement();

            }
            catch
            {
            }
        }

        public static void writeAttribute(XmlWriter writer, string attribute, string attributeValue)
        {
            try
            {
                writer.WriteStartAttribute(attribute);
                writer.WriteValue(attributeValue);
                writer.WriteEndAttribute();

            }
            catch
            {
            }

        }

        /// <summary>
        /// Returns null if the file cannot be opened or parsed, so callers must check for null
        /// before calling loadDoc.
        /// </summary>
        public static XDoc openDoc(string filename)
        {
            XDoc xdoc = new XDoc();
            xdoc.doc = new System.Xml.Linq.XDocument();

            try
            {
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
                xdoc.file = storage.OpenFile(filename, System.IO.FileMode.Open);
                if (xdoc.file != null)
                {
                    StreamReader reader = new StreamReader(xdoc.file);
                    String fileXML = reader.ReadToEnd();
                    // Closing the reader also closes the underlying storage stream.
                    reader.Close();

                    xdoc.doc = System.Xml.Linq.XDocument.Parse(fileXML);
                }
                else
                {
                    xdoc = null;
                }

            }
            catch
            {
                xdoc = null;
            }


            return (xdoc);
        }

        /// <summary>
        /// Returns the document's first top-level node, which the attribute helpers treat as an
        /// element; doc must not be null.
        /// </summary>
        public static XNode loadDoc(XDoc doc)
        {
            // first elements
            return (doc.doc.FirstNode);
        }


        public static void closeOpenDoc(XDoc doc)
        {
            // Errors such as a null doc or a null file are ignored.
            try
            {
                doc.doc = null;
                doc.file.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Throws if c is null or is not an element; a missing attribute gives "".
        /// </summary>
        public static string getAttribute(XNode c, string attribute)
        {
            System.Xml.Linq.XElement element = (System.Xml.Linq.XElement)c;
            System.Xml.Linq.XAttribute attrib = element.Attribute(attribute);
            if (attrib != null) return (attrib.Value);
            return ("");
        }

        /// <summary>
        /// An empty or missing attribute gives 0 without parsing, and so does text that
        /// Convert.ToInt32 rejects, such as "1.5".
        /// </summary>
        public static int parseIntegerOfNamedNodeMapItem(System.Xml.Linq.XNode attribs, string name)
        {
            // Name
            try
            {
                string _v = getAttribute(attribs, name);
                if (_v.Length > 0)
                {
                    return (Convert.ToInt32(_v));
                }
            }
            catch
            {
            }
            return (0);
        }

        public static float parseFloatOfNamedNodeMapItem(System.Xml.Linq.XNode attribs, string name)
        {
            // Name
            try
            {
                string _v = getAttribute(attribs, name);
                if (_v.Length > 0)
                {
                    // Because of the invariant culture, a dot is always the decimal separator
                    // here, so "2.5" reads as 2.5 in any locale.
                    return ((float)Convert.ToDouble(_v, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            catch
            {
            }
            return (0);
        }

        public static bool parseBooleanOfNamedNodeMapItem(System.Xml.Linq.XNode attribs, string name)
        {
            // Name
            try
            {
                string _v = getAttribute(attribs, name);
                if (_v.Length > 0)
                {
                    // Convert.ToBoolean accepts "true" or "false" in any letter case; any other
                    // text throws, which yields false.
                    return (Convert.ToBoolean(_v));
                }
            }
            catch
            {
            }
            return (false);
        }


        /// <summary>
        /// Behaves like parseFloatOfNamedNodeMapItem.
        /// </summary>
        public static float parseFloatOfElementAttribute(System.Xml.Linq.XNode el, string attrib)
        {
            try
            {
                string _v=getAttribute(el, attrib);
                if (_v.Length > 0)
                    return ((float)Convert.ToDouble(_v, System.Globalization.CultureInfo.InvariantCulture));
            }
            catch
            {
            }

            return (0);
        }
        /// <summary>
        /// Behaves like parseIntegerOfNamedNodeMapItem, as does parseIntegerOfNodeAttribute below.
        /// </summary>
        public static int parseIntegerOfElementAttribute(System.Xml.Linq.XNode el, string attrib)
        {
            try
            {
                string _v=getAttribute(el, attrib);
                if (_v.Length > 0)
                     return (Convert.ToInt32(_v));
            }
            catch
            {
            }
            return (0);
        }
        public static int parseIntegerOfNodeAttribute(System.Xml.Linq.XNode el, string attrib)
        {
            try
            {
                string _v=getAttribute(el, attrib);
                if(_v.Length>0)
                    return (Convert.ToInt32(_v));
            }
            catch
            {
            }
            return (0);
        }

        /// <summary>
        /// Behaves like parseBooleanOfNamedNodeMapItem.
        /// </summary>
        public static bool parseBooleanOfElementAttribute(System.Xml.Linq.XNode el, string attrib)
        {
            try
            {
                string _v=getAttribute(el, attrib);
                if (_v.Length > 0)
                    return (Convert.ToBoolean(_v));
            }
            catch
            {
            }
            return (false);
        }

        /// <summary>
        /// Behaves like parseStringOfNamedNodeMapItem.
        /// </summary>
        public static string parseStringOfNodeAttribute(System.Xml.Linq.XNode el, string attrib)
        {
            try
            {
                return(getAttribute(el, attrib));
            }
            catch
            {
            }
            return ("");
        }
    }
}
