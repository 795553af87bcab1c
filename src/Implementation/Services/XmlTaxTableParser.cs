/*
 * Reads version metadata from the XML Header element. It hands the Body, which holds fixed-width
 * tax table text, to the plain parser to get the line groups.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class XmlTaxTableParser : IPay2ValnevikParser
    {
        private readonly PlainTaxTableParser plainTaxTableParser;

        public XmlTaxTableParser(PlainTaxTableParser plainTaxTableParser)
        {
            this.plainTaxTableParser = plainTaxTableParser;
        }

        public virtual TaxTableDocument Parse(string taxTableData)
        {
            var xmlTaxTableDocument = new XmlDocument();
            xmlTaxTableDocument.LoadXml(taxTableData);

            TaxTableHeader taxTableHeader = ParseHeader(xmlTaxTableDocument);
            IList<TaxTableSetupObjectGroup> taxTableSetUpObjects = ParseTaxTableSetupObjectGroup(xmlTaxTableDocument);

            return new TaxTableDocument(taxTableHeader, taxTableSetUpObjects, taxTableData);
        }

        private static TaxTableHeader ParseHeader(XmlDocument xmlDoc)
        {
            // Each child lookup yields null when the element is missing, so a missing element
            // surfaces as a NullReferenceException. Version and RevisionDate are parsed with the
            // current culture.
            var headerElement = xmlDoc.DocumentElement["Header"];
            var minRequiredProductVersion = headerElement["MinProductVersion"].InnerText;
            var version = int.Parse(headerElement["Version"].InnerText);
            var revisionDate = DateTime.Parse(headerElement["RevisionDate"].InnerText);

            return new TaxTableHeader(minRequiredProductVersion, new TaxTableVersion(revisionDate, version));
        }

        private IList<TaxTableSetupObjectGroup> ParseTaxTableSetupObjectGroup(XmlDocument xmlDocument)
        {
            var innerTaxTableData = xmlDocument.DocumentElement["Body"].InnerText;
            // Only the groups are kept, and they carry the version the plain parser built from the
            // Body's own revision date, not the one read from this Header.
            return plainTaxTableParser.Parse(innerTaxTableData).TaxTableSetUpObjects;
        }
    }
}
