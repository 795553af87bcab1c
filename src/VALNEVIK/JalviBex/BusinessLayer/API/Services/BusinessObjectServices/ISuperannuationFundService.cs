using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services.BusinessObjectServices
{
    /// <summary>
    /// Saves super funds; a self-managed fund paid through the super clearing service is registered with it.
    /// </summary>
    public interface ISuperannuationFundService : IBusinessObjectService<ISuperannuationFund>
    {
    }
}
