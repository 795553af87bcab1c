/*
 * Converts the superannuation product list response into a result holding one product per response
 * entry. Each entry is copied field by field and kept in response order. An empty response list
 * gives an empty result list.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Payroll;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class MSuperannuationProductListMapper : IMSuperannuationProductListMapper
    {
        public API.Services.ISuperannuationProductListResult Map(MSuperannuationProductListResponse model)
        {
            // Casting to the interface makes the list's element type ISuperannuationProduct, which
            // is the type the result's property holds.
            var superFunds = model.SuperannuationProductList.Select(superProduct => new SuperannuationProduct
            {
                SuperFundIdentifier = superProduct.SuperFundId,
                SuperannuationProductId = superProduct.SuperProductId,
                SuperannuationProductName = superProduct.SuperProductName,
                SuperannuationProductAbn = superProduct.Abn
            }).Cast<ISuperannuationProduct>().ToList();

            return new SuperannuationProductListResult
            {
                SuperannuationProductList = superFunds
            };
        }
    }
}
