/*
 * Finds out whether a cash payment has already been paid out, by searching the electronic-payment
 * lines of every stored cash payment event.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class CashPaymentEventQueryRepository
    {
        /// <summary>Whether a stored electronic payment has a line that pays out the payment.</summary>
        public bool IsIncludedInElectronicPayment(IExecutionContext executionContext, ISAPICashPaymentEvent cashPaymentEvent)
        {
            // Every stored payment's lines are narrowed to the electronic-payment line type, and
            // each line's BusinessEventId is matched against the given payment's Id, the only
            // member of it read.
            return executionContext.CompanyFile.Query<ISAPICashPaymentEvent>()
                .SelectMany(a => a.Lines.OfType<ICashPaymentEventElectronicPaymentLine>())
                .Any(a => a.BusinessEventId == cashPaymentEvent.Id);
        }
    }
}
