using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// This service contains all business logic relating to the <see cref="ISAPIBankFeedTransaction"/>, <see cref="ISAPIBankFeedJournalLine"/> 
	/// and <see cref="ISAPIBankFeedNotification"/> entities that are used to manage the bank feeds functionality in Live.
	/// </summary>
	public interface IBankFeedsService
	{	
		/// <summary>
		/// Unapproves any bank feed transactions that use the unlinked but previously approved journal lines respective to the deleted journal lines that have been provided.
		/// </summary>
		/// <param name="context">The business operation context</param>
		/// <param name="deletedJournalLineIds">Journal lines that have been deleted that need to be checked for previously bank feed approved lines.</param>
		void UnapproveTransactionByJournalLineIds(Tree<IBusinessOperation> context, int[] deletedJournalLineIds);
    }
}
