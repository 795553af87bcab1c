using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Trinity.SDK;

namespace VALNEVIK.JalviBex.BusinessOperations.SmartBills
{
    /// <summary>
    /// Tells the document service that a cloud document is linked to a record of the company file, when the tree runs.
    /// </summary>
    public class LinkTrinityDocumentBusinessOperation : IBusinessOperation
    {
        public LinkTrinityDocumentBusinessOperation(ITrinityConfiguration trinityConfiguration, Guid dataFileGuid, ILinkedDocument linkedDocument)
        {
            TrinityConfiguration = trinityConfiguration;
            DataFileGuid = dataFileGuid;
            LinkedDocument = linkedDocument;
        }

        public ITrinityConfiguration TrinityConfiguration { get; }

        public Guid DataFileGuid { get; }

        public ILinkedDocument LinkedDocument { get; }
    }
}
