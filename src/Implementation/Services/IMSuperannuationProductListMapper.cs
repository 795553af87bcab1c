/*
 * Maps an MSuper superannuation product list response into an ISuperannuationProductListResult.
 */
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public interface IMSuperannuationProductListMapper
    {
        ISuperannuationProductListResult Map(MSuperannuationProductListResponse model);
    }
}
