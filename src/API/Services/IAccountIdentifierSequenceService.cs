using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Retrieves an account's sequence that was set for its activity. <see cref="ISequenceNumberProjection"/>
	/// </summary>
	public interface IAccountIdentifierSequenceService
    {
		/// <summary>
		/// Retrieves an account's sequence that was set for its activity. 
		/// </summary>
		/// <returns>The account's sequence that was set for its activity.</returns>
		ISequenceNumberProjection GetAccountIdentifierSequence(Tree<IBusinessOperation> context, int accountId);
    }
}
