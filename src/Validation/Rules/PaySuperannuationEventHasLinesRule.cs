/*
 * Requires a superannuation payment event to carry at least one line. A null line collection and
 * an empty one both fail with the at-least-one-line code.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Checks if the superannuation event contains pay lines
    /// </summary>
    public class PaySuperannuationEventHasLinesRule : ObjectRule<IPaySuperannuationEvent>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.JALVIBEX_RealtimeSuperAtLeastOneLinesRequired; }
        }

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEvent value)
        {
            if (value.Lines == null)
            {
                return false;
            }

            return value.Lines.Count > 0;
        }
    }
}
