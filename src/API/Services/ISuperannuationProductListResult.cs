/*
 * Result type returned by IMSuperService.GetSuperannuationProductList, exposing the products as a
 * settable enumerable property.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface ISuperannuationProductListResult
    {
        #region *** Properties ***

        IEnumerable<ISuperannuationProduct> SuperannuationProductList { get; set; }

        #endregion
    }
}
