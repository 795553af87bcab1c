/*
 * Finds the first element whose own text contains the target string and returns a reduced copy of
 * it as XML text. Input is HTML-decoded and stripped of byte-order-mark characters before parsing.
 * The copy keeps only its direct text, joined, and loses child elements and every attribute except
 * Margin. Empty input, no match, or any exception, which is logged, gives an empty string.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Xml;
    using System.Xml.Linq;

    using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

    public static class XmlExtractor
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public static string ExtractElementByContent(string xmlContent, string targetContent)
        {
            if (string.IsNullOrEmpty(xmlContent) || string.IsNullOrEmpty(targetContent))
            {
                return string.Empty;
            }

            try
            {
                // Parse the XML content
                var cleanedXml = WebUtility.HtmlDecode(xmlContent).Replace("\uFEFF", string.Empty);
                // Malformed markup raises XmlException here, which is logged below and turned into
                // an empty result.
                var doc = XDocument.Parse(cleanedXml);

                // Find the desired element containing exact string
                var targetElement = doc.Descendants().FirstOrDefault(e =>
                    e.Nodes().OfType<XText>().Any(text => text.Value.Contains(targetContent)));

                if (targetElement != null)
                {
                    // Extract the target element along with its closure
                    var cleanElement = new XElement(targetElement);

                    // The work is done on a copy, so the parsed document is left untouched.
                    RemoveChildElements(cleanElement);

                    // Children are already gone by now, so in practice only the root's attributes
                    // are affected.
                    RemoveAllAttributes(cleanElement);
                    
                    var outputXml = cleanElement.ToString();

                    return outputXml;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (XmlException ex)
            {
                Logger.Error($"XML parsing error: {ex.Message}");

                return string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Error($"Unexpected error: {ex.Message}");

                return string.Empty;
            }
        }

        /// <summary>
        /// Keeps attributes whose local name is exactly "Margin", case-sensitive, in any namespace.
        /// </summary>
        private static void RemoveAllAttributes(XElement element)
        {
            // Remove attributes from the root of the valid element
            element.Attributes().Where(attr => !attr.Name.LocalName.Equals("Margin")).Remove();

            // Recursively remove attributes from child elements
            foreach (var child in element.Descendants())
            {
                child.Attributes().Where(attr => !attr.Name.LocalName.Equals("Margin")).Remove();
            }
        }

        private static void RemoveChildElements(XElement element)
        {
            // Only direct text is kept; <p>Hi <b>there</b> all</p> yields "Hi  all".
            var span = string.Join("", element.Nodes().OfType<XText>().Select(t=>t.Value));

            element.Elements().Remove();

            element.RemoveNodes();

            // With no direct text, the element is returned empty.
            if (!string.IsNullOrEmpty(span))
            {
                element.Add(new XText(span));
            }
        }
    }
}
