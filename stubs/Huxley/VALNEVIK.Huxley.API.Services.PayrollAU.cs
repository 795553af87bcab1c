// Stand-in for the platform's tax-table model (VALNEVIK.Huxley.API.Services.PayrollAU): a parsed tax-table
// file, its header and its tables, each a group of fixed-width scale lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    public class TaxTableVersion
    {
        public TaxTableVersion(DateTime revisionDate, int fileVersion)
        {
            RevisionDate = revisionDate;
            FileVersion = fileVersion;
        }

        public DateTime RevisionDate { get; }

        public int FileVersion { get; }
    }

    public class TaxTableHeader
    {
        public TaxTableHeader(string minRequiredProductVersion, TaxTableVersion taxTableVersion)
        {
            MinRequiredProductVersion = minRequiredProductVersion;
            TaxTableVersion = taxTableVersion;
        }

        public string MinRequiredProductVersion { get; }

        public TaxTableVersion TaxTableVersion { get; }
    }

    public class TaxTableDocument
    {
        public TaxTableDocument(TaxTableHeader header, IList<TaxTableSetupObjectGroup> taxTableSetUpObjects, string rawData)
        {
            Header = header;
            TaxTableSetUpObjects = taxTableSetUpObjects;
            RawData = rawData;
        }

        public TaxTableHeader Header { get; }

        public IList<TaxTableSetupObjectGroup> TaxTableSetUpObjects { get; }

        public string RawData { get; }
    }

    /// <summary>
    /// One 53-character scale line of the plain tax-table format (the parser cuts the data into
    /// records of that length; the last may be shorter). Fields, space-padded:
    /// [0,25) the table's description, which is the line's key; [25,32) low end and [32,39) high
    /// end of the weekly earnings; [39,45) the rate; [45,53) the amount. Numbers are written with a
    /// decimal point ("359", "0.3477", "186.2119"). A record with a blank description has no key.
    /// </summary>
    public class TaxTableLineItem
    {
        public const int Length = 53;

        private readonly string _line;

        public TaxTableLineItem(string line)
        {
            _line = line.PadRight(Length);
        }

        public string Description => _line.Substring(0, 25).Trim();

        public decimal LowEnd => Field(25, 7);

        public decimal HighEnd => Field(32, 7);

        public decimal Rate => Field(39, 6);

        public decimal Amount => Field(45, 8);

        public string GetKey() => Description;

        private decimal Field(int start, int length) => decimal.Parse(_line.Substring(start, length).Trim(), CultureInfo.InvariantCulture);
    }

    /// <summary>The lines of one table (one key), in file order.</summary>
    public class TaxTableSetupObjectGroup
    {
        private readonly string _key;
        private readonly List<TaxTableLineItem> _lines = new List<TaxTableLineItem>();

        public TaxTableSetupObjectGroup(string key, TaxTableVersion version)
        {
            _key = key;
        }

        public void Add(TaxTableLineItem line) => _lines.Add(line);

        public string GetDescription() => _key;

        public IEnumerable<decimal> GetLowEnds() => _lines.Select(a => a.LowEnd);

        public IEnumerable<decimal> GetHighEnds() => _lines.Select(a => a.HighEnd);

        public IEnumerable<decimal> GetRates() => _lines.Select(a => a.Rate);

        public IEnumerable<decimal> GetAmounts() => _lines.Select(a => a.Amount);
    }
}
