/*
 * Holds the filter for a historical qualifying-earnings lookup: a date range, payroll category
 * ids, and each employee's eighteenth birthday keyed by employee id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public class HistoricalQualifyingEarningsCriteria
    {
        public HistoricalQualifyingEarningsCriteria()
        {
            EighteenthBirthdayByEmployeeId = new Dictionary<int, DateTime>();
            PayrollCategoryIds = new List<int>();
        }

        public ICollection<int> PayrollCategoryIds { get; set; }

        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public IDictionary<int, DateTime> EighteenthBirthdayByEmployeeId { get; set; }

        /// <summary>
        /// False when either collection is null or empty, so employees with no category ids skip
        /// the query.
        /// </summary>
        public bool ShouldQuery =>
            EighteenthBirthdayByEmployeeId != null && EighteenthBirthdayByEmployeeId.Any() &&
            PayrollCategoryIds != null && PayrollCategoryIds.Any();
    }
}
