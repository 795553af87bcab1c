using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Passes only when the tax table data still matches the current tax tables.
    /// </summary>
    public class TaxTableValueCompareRule : ObjectRule<IPayRunParameters>
    {
        public override bool Evaluate(IScopedDictionary context, IPayRunParameters value)
        {
            var taxTableData = context.GetTaxTablesData();
            var taxTables = context.GetTaxTables();

            //Assumption is the caller will be pointing to a rostered StpSubmissionGroup which means the relevant tax table data is for the tax tables with the highest year.
            bool hasChanged = HasChanged(taxTableData.Values.First(), taxTables.Values.ToList());

            // Evaluate returns true on success, so a detected change must become false.
            return !hasChanged; // Invert this.
        }

        private bool HasChanged(ITaxTableDataProjection data, IEnumerable<ITaxTableProjection> tables)
        {
            var detector = new TaxTableChangeDetector(data, tables);
            return detector.HasChanged();
        }

        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.PayRunTaxTableDataWasNotCorrect; }
        }
    }
}
