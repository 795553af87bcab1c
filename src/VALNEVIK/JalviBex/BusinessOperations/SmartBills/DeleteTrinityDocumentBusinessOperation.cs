using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Trinity.SDK;

namespace VALNEVIK.JalviBex.BusinessOperations.SmartBills
{
    /// <summary>
    /// Deletes a company file's cloud document from the document service when the tree runs.
    /// </summary>
    public class DeleteTrinityDocumentBusinessOperation : IBusinessOperation
    {
        public DeleteTrinityDocumentBusinessOperation(ITrinityConfiguration trinityConfiguration, Guid dataFileGuid, Guid documentId)
        {
            TrinityConfiguration = trinityConfiguration;
            DataFileGuid = dataFileGuid;
            DocumentId = documentId;
        }

        public ITrinityConfiguration TrinityConfiguration { get; }

        public Guid DataFileGuid { get; }

        public Guid DocumentId { get; }
    }
}
