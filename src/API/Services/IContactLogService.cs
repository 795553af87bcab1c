using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Service defining a ContactLog entity <see cref="IContactLog"/>.
	/// </summary>
	public interface IContactLogService : IBusinessObjectService<IContactLog>
	{
        /// <summary>
        /// Gets a new <see cref="IContactLog"/> object.
        /// </summary>
        /// <param name="context">The operations context</param>
        /// <param name="cardId">The card this contact log is to be associated to</param>
        /// <returns>New <see cref="IContactLog"/> object</returns>
		IContactLog GetNewItem(Tree<IBusinessOperation> context, int cardId);
	}
}
