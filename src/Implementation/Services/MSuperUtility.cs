using VALNEVIK.Huxley.Core.Utilities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ServiceModel.API;
using VALNEVIK.Huxley.ServiceModel.Serialization;
using VALNEVIK.Huxley.Services.API.Entities.PayrollAU;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Static helpers shared by superannuation reporting: hashing, gender codes and country codes.
    /// </summary>
    public class MSuperUtility
    {
        /// <summary>
        /// The hash depends on the serializer's output and on string.GetHashCode, which is not
        /// guaranteed stable across processes or runtimes, so it should only be compared within one
        /// run. Equal objects that serialize identically always give the same hash.
        /// </summary>
        public static int SerializeAndHash(object objectToHash)
        {
            return new JsonSerializer().Serialize(objectToHash).GetHashCode();
        }

        /// <summary>
        /// Maps each Gender value to its upper-case text code. Looking up a Gender value that is
        /// not listed here throws KeyNotFoundException, so a new enum member needs an entry added.
        /// </summary>
        internal static readonly Dictionary<Gender, string> GenderConverter =
            new Dictionary<Gender, string>
                {
                    {Gender.Female, "FEMALE"},
                    {Gender.Male, "MALE"},
                    {Gender.Indeterminate, "INDETERMINATE"},
                    {Gender.NotStated, "NOT_STATED"}
                };


        /// <summary>
        /// A null, empty or whitespace-only country falls back to "AU"; any other text is resolved
        /// by CountryResourceHelper.
        /// </summary>
        internal static string GetCountryCode(string country)
        {
            if (string.IsNullOrWhiteSpace(country))
            {
                return "AU";
            }

            return CountryResourceHelper.GetCountryCode(country);
        }
    }

    /// <summary>
    /// Defines the <see cref="PayrollCategoryActivity" />
    /// </summary>
    internal struct PayrollCategoryActivity
    {
        /// <summary>
        /// Defines the _payrollCategoryType
        /// </summary>
        private readonly PayrollCategoryType _payrollCategoryType;

        /// <summary>
        /// Defines the _payrollCategoryId
        /// </summary>
        private readonly int _payrollCategoryId;

        /// <summary>
        /// Defines the _activity
        /// </summary>
        private readonly decimal _activity;

        /// <summary>
        /// The CreateFrom
        /// </summary>
        /// <param name="line">The line<see cref="IEmployeePaymentEventLineBase"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        /// <returns>The <see cref="PayrollCategoryActivity"/></returns>
        public static PayrollCategoryActivity CreateFrom(IEmployeePaymentEventLineBase line,
            decimal activity)
        {
            // The dynamic cast moves overload choice to run time, so the most specific
            // GetPayrollCategoryActivity for the line's actual type is picked. If the object
            // implements two of the specific interfaces, the runtime binder reports an ambiguous
            // call and throws. A line matching none of them reaches the
            // IEmployeePaymentEventLineBase overload.
            return GetPayrollCategoryActivity((dynamic)line, activity);
        }

        /// <summary>
        /// The GetPayrollCategoryActivity
        /// </summary>
        /// <param name="line">The line<see cref="IEmployeePaymentEventDeductionLine"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        /// <returns>The <see cref="PayrollCategoryActivity"/></returns>
        private static PayrollCategoryActivity GetPayrollCategoryActivity(IEmployeePaymentEventDeductionLine line, decimal activity)
        {
            return new PayrollCategoryActivity(PayrollCategoryType.DeductionCategory, line.DeductionPayrollCategoryId, activity);
        }

        /// <summary>
        /// The GetPayrollCategoryActivity
        /// </summary>
        /// <param name="line">The line<see cref="IEmployeePaymentEventEntitlementLine"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        /// <returns>The <see cref="PayrollCategoryActivity"/></returns>
        private static PayrollCategoryActivity GetPayrollCategoryActivity(IEmployeePaymentEventEntitlementLine line, decimal activity)
        {
            return new PayrollCategoryActivity(PayrollCategoryType.EntitlementCategory, line.EntitlementPayrollCategoryId, activity);
        }

        /// <summary>
        /// The GetPayrollCategoryActivity
        /// </summary>
        /// <param name="line">The line<see cref="IEmployeePaymentEventExpenseLine"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        /// <returns>The <see cref="PayrollCategoryActivity"/></returns>
        private static PayrollCategoryActivity GetPayrollCategoryActivity(IEmployeePaymentEventExpenseLine line, decimal activity)
        {
            return new PayrollCategoryActivity(PayrollCategoryType.ExpenseCategory, line.ExpensePayrollCategoryId, activity);
        }

        /// <summary>
        /// The GetPayrollCategoryActivity
        /// </summary>
        /// <param name="line">The line<see cref="IEmployeePaymentEventHourlyWagesLine"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        /// <returns>The <see cref="PayrollCategoryActivity"/></returns>
        private static PayrollCategoryActivity GetPayrollCategoryActivity(IEmployeePaymentEventHourlyWagesLine line, decimal activity)
        {
            return new PayrollCategoryActivity(PayrollCategoryType.HourlyWagesCategory, line.HourlyWagesPayrollCategoryId, activity);
        }

        /// <summary>
        /// The GetPayrollCategoryActivity
        /// </summary>
        /// <param name="line">The line<see cref="IEmployeePaymentEventLine"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        /// <returns>The <see cref="PayrollCategoryActivity"/></returns>
        private static PayrollCategoryActivity GetPayrollCategoryActivity(IEmployeePaymentEventLine line, decimal activity)
        {
            // A generic payment line is recorded as an hourly wages category, using its
            // PayrollCategoryId.
            return new PayrollCategoryActivity(PayrollCategoryType.HourlyWagesCategory, line.PayrollCategoryId, activity);
        }

        /// <summary>
        /// The GetPayrollCategoryActivity
        /// </summary>
        /// <param name="line">The line<see cref="IEmployeePaymentEventSuperannuationDeductionAfterTaxLine"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        /// <returns>The <see cref="PayrollCategoryActivity"/></returns>
        private static PayrollCategoryActivity GetPayrollCategoryActivity(IEmployeePaymentEventSuperannuationDeductionAfterTaxLine line, decimal activity)
        {
            return new PayrollCategoryActivity(PayrollCategoryType.SuperannuationDeductionAfterTaxCategory, line.SuperannuationDeductionAfterTaxPayrollCategoryId, activity);
        }

        /// <summary>
        /// The GetPayrollCategoryActivity
        /// </summary>
        /// <param name="line">The line<see cref="IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        /// <returns>The <see cref="PayrollCategoryActivity"/></returns>
        private static PayrollCategoryActivity GetPayrollCategoryActivity(IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine line, decimal activity)
        {
            return new PayrollCategoryActivity(PayrollCategoryType.SuperannuationDeductionBeforeTaxCategory, line.SuperannuationDeductionBeforeTaxPayrollCategoryId, activity);
        }

        /// <summary>
        /// The GetPayrollCategoryActivity
        /// </summary>
        /// <param name="line">The line<see cref="IEmployeePaymentEventSuperannuationExpenseLine"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        /// <returns>The <see cref="PayrollCategoryActivity"/></returns>
        private static PayrollCategoryActivity GetPayrollCategoryActivity(IEmployeePaymentEventSuperannuationExpenseLine line, decimal activity)
        {
            return new PayrollCategoryActivity(PayrollCategoryType.SuperannuationExpenseCategory, line.SuperannuationExpensePayrollCategoryId, activity);
        }

        /// <summary>
        /// The GetPayrollCategoryActivity
        /// </summary>
        /// <param name="line">The line<see cref="IEmployeePaymentEventTaxLine"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        /// <returns>The <see cref="PayrollCategoryActivity"/></returns>
        private static PayrollCategoryActivity GetPayrollCategoryActivity(IEmployeePaymentEventTaxLine line, decimal activity)
        {
            return new PayrollCategoryActivity(PayrollCategoryType.TaxCategory, line.TaxPayrollCategoryId, activity);
        }

        /// <summary>
        /// The GetPayrollCategoryActivity
        /// </summary>
        /// <param name="line">The line<see cref="IEmployeePaymentEventLineBase"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        /// <returns>The <see cref="PayrollCategoryActivity"/></returns>
        private static PayrollCategoryActivity GetPayrollCategoryActivity(IEmployeePaymentEventLineBase line, decimal activity)
        {
            // Fallback for unrecognised line types: category type 0 and id 0 carry only the
            // activity amount, so callers should treat a zero id as "no category".
            return new PayrollCategoryActivity(0, 0, activity);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PayrollCategoryActivity"/> struct.
        /// </summary>
        /// <param name="payrollCategoryType">The payrollCategoryType<see cref="PayrollCategoryType"/></param>
        /// <param name="payrollCategoryId">The payrollCategoryId<see cref="int"/></param>
        /// <param name="activity">The activity<see cref="decimal"/></param>
        private PayrollCategoryActivity(PayrollCategoryType payrollCategoryType, int payrollCategoryId, decimal activity)
        {
            _payrollCategoryType = payrollCategoryType;
            _payrollCategoryId = payrollCategoryId;
            _activity = activity;
        }

        /// <summary>
        /// Gets the Activity
        /// </summary>
        public decimal Activity
        {
            get { return _activity; }
        }

        /// <summary>
        /// Gets the PayrollCategoryId
        /// </summary>
        public int PayrollCategoryId
        {
            get { return _payrollCategoryId; }
        }

        /// <summary>
        /// Gets the PayrollCategoryType
        /// </summary>
        public PayrollCategoryType PayrollCategoryType
        {
            get { return _payrollCategoryType; }
        }
    }
}
