using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations.SmartBills
{
    /// <summary>
    /// Updates a stored linked document when the tree runs.
    /// </summary>
    public class UpdateLinkedDocumentBusinessOperation : IBusinessOperation
    {
        public UpdateLinkedDocumentBusinessOperation(ILinkedDocument linkedDocument)
        {
            LinkedDocument = linkedDocument;
        }

        public ILinkedDocument LinkedDocument { get; }
    }
}
