using System.Collections.Generic;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.API.Operations;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.Reconcilation;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API
{
    /// <summary>
    /// Internal helper that carries reconciliation state from one set of journal transactions to a
    /// replacement set. Both members take the service and the lists explicitly rather than
    /// resolving them, so the caller decides which transactions are the source and which are the
    /// destination.
    /// </summary>
    internal interface IJournalReconcilationHelper
    {
		/// <summary>
		/// Copies reconcilation status <see cref="IClearStatusCopier.CopyClearStatus"/>.
		/// </summary>
		void CopyReconcilationStatus(
			Tree<IBusinessOperation> context,
			IJournalTransactionService journalTransactionService,
			IList<IJournalTransaction> sourceJournalTransactions,
			IList<IJournalTransaction> destinationJournalTransactions);

		/// <summary>
		/// Copies <see cref="IJournalLineBase.IsCleared"/> and <see cref="IJournalLineBase.BatchNumber"/> of journal lines in <see cref="sourceJournalTransactions"/> to corresponding journal lines (defined by <see cref="IJournalLine.AccountId"/>
		/// and <see cref="IJournalLine.IsCredit"/>) in <see cref="destinationJournalTransactions"/>. The journal lines between source and destination journal lines are matched in the same order they exist in their transaction.
		/// </summary>
		/// <returns>The destination journal lines copied with reconciliation or bank feed approval status.</returns>
		IEnumerable<JournalLineCopy> GetJournalLinesToCopyReconciliationOrBankFeedApproval(
			Tree<IBusinessOperation> context,
			IJournalTransactionService journalTransactionService,
			IList<IJournalTransaction> sourceJournalTransactions,
			IList<IJournalTransaction> destinationJournalTransactions,
			System.Func<IList<IJournalLine>, IList<IJournalLine>> filterJournalLines);
    }
}
