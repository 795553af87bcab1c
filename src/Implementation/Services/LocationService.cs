/*
 * Supplies the current default location by reading a scoped value stored on the business-operation
 * tree rather than querying for it.
 */
using ILocationService = VALNEVIK.JalviBex.BusinessLayer.API.Services.ILocationService;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
  public class LocationService : BusinessObjectService<ISAPILocation>, ILocationService
  {
    #region ILocationService Members

    /// <summary>
    ///   Gets the default location.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns></returns>
    public ILocationProjection GetDefaultLocation(Tree<IBusinessOperation> context)
    {
      // Reads the CurrentDefaultLocation entry from the context's scoped values, so each call
      // reflects whatever that scope holds at the time; the trailing true and null are passed to
      // GetScopedValue unchanged.
      return context.GetScopedValue<ScopedValues, ILocationProjection>(ScopedValues.CurrentDefaultLocation, true, null);
    }

    #endregion
  }
}
