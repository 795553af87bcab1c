using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	///  The service that handles <see cref="ISAPILocation"/> entities. 
	/// </summary>
	public interface ILocationService : IBusinessObjectService<ISAPILocation>
    {
        /// <summary>
        /// Retrieves the default location an entity can have.
        /// </summary>
        /// <param name="context">The tree context.</param>
        /// <returns>A projection of the default <see cref="ISAPILocation"/>.</returns>
        ILocationProjection GetDefaultLocation(Tree<IBusinessOperation> context);
    }
}
