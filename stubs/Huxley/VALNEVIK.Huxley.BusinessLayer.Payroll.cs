// Stand-in for the platform's concrete payroll entities (VALNEVIK.Huxley.BusinessLayer.Payroll): a fund product
// and an electronic service address, as the super clearing service lists them.
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Payroll
{
    public class SuperannuationProduct : ISuperannuationProduct
    {
        public string SuperFundIdentifier { get; set; }
        public string SuperannuationProductId { get; set; }
        public string SuperannuationProductName { get; set; }
        public string SuperannuationProductAbn { get; set; }
    }

    public class ElectronicServiceAddress : IElectronicServiceAddress
    {
        public string Alias { get; set; }
    }
}
