/*
 * Parses tax table data supplied as a string into a TaxTableDocument.
 */
using VALNEVIK.Huxley.API.Services.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IPay2ValnevikParser
    {
        TaxTableDocument Parse(string taxTableData);
    }
}
