/*
 * Decides whether stored tax table projections differ from a signed XML tax table document. The
 * constructor rejects null inputs and creates the parser. The document is parsed on first use and
 * then cached. A change is reported when the "Withholding Variation" table is missing, when a
 * revision date differs, when a document table has no matching projection, or when a projection
 * holds line values not found in the document.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VALNEVIK.JalviBex.BusinessLayer.API.Services;
    using VALNEVIK.Huxley.API.Projections;

    public class TaxTableChangeDetector
    {
        private readonly ITaxTableDataProjection _data;
        private readonly IEnumerable<ITaxTableProjection> _tables;
        private readonly IPay2ValnevikParser _pay2ValnevikParser;
        private Huxley.API.Services.PayrollAU.TaxTableDocument _document;

        public TaxTableChangeDetector(ITaxTableDataProjection data, IEnumerable<ITaxTableProjection> tables)
        {
            if (data == null) 
            {
                throw new ArgumentNullException("data");
            }

            if (tables == null)
            {
                throw new ArgumentNullException("tables");
            }

            _data = data;
            _tables = tables;

            _pay2ValnevikParser = new SignedXmlTaxTableParser();
        }

        private Huxley.API.Services.PayrollAU.TaxTableDocument Document
        {
            // Parses on first access and caches, so repeated checks read the data once.
            get { return _document ?? (_document = _pay2ValnevikParser.Parse(_data.Data)); }
        }

        public bool HasChanged()
        {
            return HaveTaxTablesChanged();
        }

        private bool HaveTaxTablesChanged()
        {
            // If this table is missing, the check returns before the document is parsed at all.
            var common = _tables.FirstOrDefault(t => t.Description == "Withholding Variation");
            
            if (common == null || common.RevisionDate != Document.Header.TaxTableVersion.RevisionDate)
                return true;

            // Reading _document directly works only because the Document access above has already
            // filled it.
            foreach (var groupTaxTable in _document.TaxTableSetUpObjects)
            {
                var lowEnds = groupTaxTable.GetLowEnds();
                var highEnds = groupTaxTable.GetHighEnds();
                var rates = groupTaxTable.GetRates();
                var amounts = groupTaxTable.GetAmounts();

                var description = groupTaxTable.GetDescription();
                var taxTable = _tables.FirstOrDefault(t => t.Description == description);

                if (taxTable == null || taxTable.RevisionDate != Document.Header.TaxTableVersion.RevisionDate)
                    return true;

                var projectionLines = taxTable.Lines;

                // Except is one-way and set-based: projection values missing from the document
                // count as change, but extra document values or duplicate counts do not.
                if (projectionLines.Select(x => x.LowEnd).Except(lowEnds).Any()) return true;

                if (projectionLines.Select(x => x.HighEnd).Except(highEnds).Any()) return true;

                if (projectionLines.Select(x => x.TaxRate).Except(rates).Any()) return true;

                if (projectionLines.Select(x => x.TaxAmount).Except(amounts).Any()) return true;
            }

            return false;
        }
    }
}
