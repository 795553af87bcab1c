/*
 * Warns when a finance line has no job and company preferences turn that warning on. Non-finance
 * lines pass. So do the template, quote and freight line types listed in Evaluate. A JobId of 0
 * counts as no job. The preference is read only after the job check, so a line with a job never
 * reads company preferences.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class FinanceLineJobRequiredRule<TLine> : ObjectRule<TLine>
         where TLine : class
    {
        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Properties

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.TransactionNoJobAssigned;
            }
        }

        public override Severity Severity
        {
            get
            {
                return Severity.Warning;
            }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, TLine line)
        {
            var financeLine = line as IFinanceLine;
            if (financeLine == null)
            {
                return true;
            }

            // These line types are exempt whatever their JobId or the preference. This includes
            // purchase event freight lines, which are the only event line type listed here.
            if (financeLine is CashReceiptEventLineTemplate
                || financeLine is CashReceiptEventFinanceChargeLineTemplate
                || financeLine is CashPaymentEventLineTemplate
                || financeLine is CashPaymentEventFinanceChargeLineTemplate
                || financeLine is GeneralAccountingEventLineTemplate
                || financeLine is PurchaseQuoteLine
                || financeLine is SaleQuoteLine
                || financeLine is PurchaseQuoteFreightLine
                || financeLine is PurchaseEventFreightLine
                || financeLine is SaleQuoteFreightLine
                )
            {
                return true;
            }

            // Example: JobId null or 0 falls through to the preference check, and JobId 7 passes.
            if (financeLine.JobId.HasValue && financeLine.JobId.Value != 0)
            {
                return true;
            }

            // Reached only for non-exempt lines with no job.
            var companyPreferences = context.GetCompanyPreferences<ICompanyPreferencesValidationProjection>();
            if (!companyPreferences.WarnTransactionNoJobAssigned)
            {
                return true;
            }


            // Fails only when the line is not exempt, has no job, and WarnTransactionNoJobAssigned
            // is on. Severity above makes this a warning.
            return false;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
