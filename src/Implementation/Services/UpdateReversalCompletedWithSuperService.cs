/*
 * Queues one operation that tells the live super service a batch payment reversal has completed.
 * The batch payment id, API url, app version, file id and token go into a new child of the given
 * tree, and that same tree is returned to the caller.
 */
#region

using System;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Core;

#endregion

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class UpdateReversalCompletedWithSuperService 
    {
        public Tree<IBusinessOperation> GetUpdateReversalCompletedBusinessOperation(Tree<IBusinessOperation> businessOperationTree,
                                                                                     string batchPaymentId,
                                                                                     string liveSuperApiUrl,
                                                                                     Version appVersion,
                                                                                     Guid? cfid,
                                                                                     string authenticationToken)
        {
            // No input is checked here, and each call adds exactly one child, so calling twice
            // queues two notifications for the same batch.
            businessOperationTree.AddChild(new UpdateReversalCompletedWithLiveSuperBusinessOperation(liveSuperApiUrl,
                                                                                                     appVersion,
                                                                                                     authenticationToken,
                                                                                                     cfid,
                                                                                                     batchPaymentId));

            return businessOperationTree;
        }
    }
}
