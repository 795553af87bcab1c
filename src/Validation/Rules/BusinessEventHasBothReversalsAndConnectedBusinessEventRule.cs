/*
 * A pure check on two nullable ids of the event that uses no context data, and fails with
 * BusinessEventTypeWithPaymentsMustHaveAssociatedBusinessEvent.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Checks that if the business event has a connected business event id, that it doesn't 
    /// also have reversal business event ids.
    /// </summary>
    public class BusinessEventHasBothReversalsAndConnectedBusinessEventRule<TEntity> : ObjectRule<TEntity>
        where TEntity : class, IBusinessEventBase
    {
        #region Overrides

        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.BusinessEventTypeWithPaymentsMustHaveAssociatedBusinessEvent; }
        }

        /// <summary>
        /// An event with neither id, or with only one of them, passes, and an event with both
        /// fails. For example, connected id 12 with reversal id 15 fails.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, TEntity businessEvent)
        {
            if (businessEvent.ConnectedBusinessEventId.HasValue == false)
                return true;

            // Checked only once a connected id is known to exist. Swapping the two tests would not
            // change the result.
            if (businessEvent.ReversalBusinessEventId.HasValue == false)
                return true;

            return false;
        }

        #endregion
    }
}
