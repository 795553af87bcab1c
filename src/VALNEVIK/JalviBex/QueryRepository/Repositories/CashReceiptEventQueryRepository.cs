using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class CashReceiptEventQueryRepository
    {
        /// <summary>
        /// Whether a stored bank deposit (a receipt that takes money to the bank) has a line for
        /// the event.
        /// </summary>
        public bool IsIncludedInBankDeposit(IExecutionContext executionContext, ISAPIBusinessEvent businessEvent)
        {
            return executionContext.CompanyFile.Query<ISAPICashReceiptEvent>()
                .Where(a => a.IsBankDeposit)
                .SelectMany(a => a.Lines.OfType<ICashReceiptEventBankDepositLine>())
                .Any(a => a.BusinessEventId == businessEvent.Id);
        }
    }
}
