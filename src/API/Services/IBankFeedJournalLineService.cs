using System.Collections.Generic;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Provider various operations for working with <see cref="ISAPIBankFeedJournalLine"/> entity.
	/// </summary>
	public interface IBankFeedJournalLineService : IBusinessObjectService<ISAPIBankFeedJournalLine>
	{
		/// <summary>
		/// Gets a list of bank feed journal line records for given journal line ids.
		/// </summary>
		/// <param name="context">The business tree context to use.</param>
		/// <param name="journalLineIds">The list of journal line ids to include in the search.</param>
		/// <returns>A list of bank feed journal line records.</returns>
		IEnumerable<ISAPIBankFeedJournalLine> GetItemsByJournalLines(
			Tree<IBusinessOperation> context,
			int[] journalLineIds);
	}
}
