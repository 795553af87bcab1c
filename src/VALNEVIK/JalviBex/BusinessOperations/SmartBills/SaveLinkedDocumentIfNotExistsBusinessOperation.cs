using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations.SmartBills
{
    /// <summary>
    /// Saves a linked document unless it is already stored, when the tree runs.
    /// </summary>
    public class SaveLinkedDocumentIfNotExistsBusinessOperation : IBusinessOperation
    {
        public SaveLinkedDocumentIfNotExistsBusinessOperation(ILinkedDocument linkedDocument)
        {
            LinkedDocument = linkedDocument;
        }

        public ILinkedDocument LinkedDocument { get; }
    }
}
