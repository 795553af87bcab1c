using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// Records payments of employees' super liabilities and sends them to the online super service.
    /// </summary>
    public interface IPaySuperannuationEventService : IBaseTransferEventService<IPaySuperannuationEvent>
    {
        /// <summary>
        /// The super liabilities of the pays, oldest first.
        /// </summary>
        IList<IPaySuperSummaryProjection> LoadSuperSummary(Tree<IBusinessOperation> businessOperationTree);

        /// <summary>
        /// The journal a super payment would post, without posting it.
        /// </summary>
        IJournalTransaction RecapJournalTranaction(Tree<IBusinessOperation> context, IPaySuperannuationEvent accountingEvent);

        /// <summary>
        /// The super payment read into the scope.
        /// </summary>
        IPaySuperEventProjection GetPaySuperEventById(Tree<IBusinessOperation> context);
    }
}
