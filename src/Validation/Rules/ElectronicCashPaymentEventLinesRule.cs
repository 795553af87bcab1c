using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    /// <summary>
    /// Fails when electronic payment lines are mixed with other lines; all-electronic, none
    /// electronic or no lines all pass.
    /// </summary>
    public class ElectronicCashPaymentEventLinesRule : ObjectRule<ISAPICashPaymentEvent>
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
                return ValidationCodes.ElectronicCashPaymentEventLinesError;
            }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, ISAPICashPaymentEvent cpe)
        {
            // If no lines at all then pass
            if (!cpe.Lines.Any())
            {
                return true;
            }

            // If there are no electronic payment lines at all in Spend money event so pass
            if (!cpe.Lines.OfType<ISAPICashPaymentEventElectronicPaymentLine>().Any())
            {
                return true;
            }

            // If all lines are electronic lines then pass
            if (cpe.Lines.All(a => a is ISAPICashPaymentEventElectronicPaymentLine))
            {
                return true;
            }

            // There are mix of electronic and noon electronic lines
            return false;
        }
        #endregion

        #region Private Methods

        #endregion
    }
}
