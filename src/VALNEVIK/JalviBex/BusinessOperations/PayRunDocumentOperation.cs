using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// A saved draft pay run, loaded back.
    /// </summary>
    public class PayRunDocumentOperation : IBusinessOperation
    {
        public PayRunDocumentOperation(IPayRunDocument payRunDocument)
        {
            PayRunDocument = payRunDocument;
        }

        public IPayRunDocument PayRunDocument { get; }
    }
}
