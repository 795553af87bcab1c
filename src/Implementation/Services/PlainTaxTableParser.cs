/*
 * Parses fixed-width tax table text. The first 159 characters are a header whose first 8 hold the
 * revision date, and the rest is cut into 53-character lines. Lines with a non-empty key are
 * grouped by that key, and every group is tagged with a version built from that revision date and
 * the fixed unknown file version. The resulting document keeps the original text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class PlainTaxTableParser : IPay2ValnevikParser
    {
        /// <summary>
        /// Using en-US means the date is read month-first, whatever the server culture.
        /// </summary>
        private readonly CultureInfo RevisionDateTimeCultureInfo = new CultureInfo("en-US");

        private const string UnknownMinRequiredProductVersion = "";
        private const int UnknownFileVersion = 1;
        private const int RevisionDateStartIndex = 0;
        private const int RevisionDateByteCount = 8;
        private const int HeaderByteCount = RevisionDateByteCount + 151;
        private const int TaxTableLineByteCount = 53;
        

        public virtual TaxTableDocument Parse(string taxTableData)
        {
            TaxTableHeader taxTableHeader = ParseHeader(taxTableData);
            IList<TaxTableSetupObjectGroup> taxTableSetUpObjects = ParseTaxTableSetupObjectGroups(taxTableData, taxTableHeader.TaxTableVersion);

            return new TaxTableDocument(taxTableHeader, taxTableSetUpObjects, taxTableData);
        }

        private TaxTableHeader ParseHeader(string data)
        {
            var taxTableRevisionDate = GetRevisionDate(data);

            return new TaxTableHeader(UnknownMinRequiredProductVersion, new TaxTableVersion(taxTableRevisionDate, UnknownFileVersion));
        }

        private DateTime GetRevisionDate(string data)
        {
            // Throws for input shorter than 8 characters, or for a date that en-US cannot parse.
            return Convert.ToDateTime(data.Substring(RevisionDateStartIndex, RevisionDateByteCount), RevisionDateTimeCultureInfo);
        }

        private static IList<TaxTableSetupObjectGroup> ParseTaxTableSetupObjectGroups(string data,
            TaxTableVersion version)
        {
            Dictionary<string, TaxTableSetupObjectGroup> taxTableSetupObjectGroupLookup =
                new Dictionary<string, TaxTableSetupObjectGroup>();

            foreach (TaxTableLineItem taxTableLine in GetTaxTableLines(data))
            {
                string key = taxTableLine.GetKey();
                // The first sighting of a key creates its group, so lines sharing a key end up in
                // one group, in file order.
                if (!taxTableSetupObjectGroupLookup.ContainsKey(key))
                {
                    taxTableSetupObjectGroupLookup.Add(key, new TaxTableSetupObjectGroup(key, version));
                }

                taxTableSetupObjectGroupLookup[key].Add(taxTableLine);
            }

            return taxTableSetupObjectGroupLookup.Values.ToList();
        }

        private static IEnumerable<TaxTableLineItem> GetTaxTableLines(string data)
        {
            // Data shorter than the header throws.
            string taxTableLinesData = data.Substring(HeaderByteCount);

            int thisLineIndex = 0;
            IList<TaxTableLineItem> taxTableLines = new List<TaxTableLineItem>();
            while (HasMoreData(taxTableLinesData, thisLineIndex))
            {
                // Example: with 120 characters after the header, lines start at 0, 53 and 106.
                // Math.Min cuts the last one to 14 characters, and index 3 stops the loop because
                // 159 is not below 120.
                int approximateSubStringStartIndex = thisLineIndex * TaxTableLineByteCount;
                int approximateRemainingDataSize = taxTableLinesData.Length - approximateSubStringStartIndex;
                int subStringLength = Math.Min(TaxTableLineByteCount, approximateRemainingDataSize);
                var taxTableLineString = taxTableLinesData.Substring(approximateSubStringStartIndex, subStringLength);

                var line = new TaxTableLineItem(taxTableLineString);
                // Lines whose key comes back null or empty are dropped rather than grouped.
                if (!string.IsNullOrEmpty(line.GetKey()))
                {
                    taxTableLines.Add(line);
                }

                thisLineIndex++;
            }

            return taxTableLines;
        }

        private static bool HasMoreData(string linesData, int nextLineIndex)
        {
            // True while the next line's start offset still falls inside the data, so a partial
            // final line is still read.
            return nextLineIndex * TaxTableLineByteCount < linesData.Length;
        }
    }
}
