/*
 * Appends SmartBills document operations to a business operation tree and returns the same tree,
 * so calls can be chained. Retrieval is given the company settings read from the tree. Insert and
 * update add a save or update step for the linked document where the IsNew flag calls for it, then
 * a link-to-Trinity step. Deletion adds a single Trinity delete step by document id. The Trinity
 * configuration is built from the execution context's configuration settings.
 */
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations.SmartBills;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Trinity.SDK;
using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SmartBills
{
    public class LinkedDocumentService : ILinkedDocumentService
    {
        public Tree<IBusinessOperation> AddRetrieveTrinityDocumentsBusinessOperation(
            Tree<IBusinessOperation> businessOperationTree, ITrinityConfiguration trinityConfiguration,
            Guid dataFileGuid,
            DateTime? lastRequest)
        {
            // The retrieve operation receives the company settings found in the tree at the moment
            // of this call.
            var companySettings = businessOperationTree.GetCompanySettings();
            businessOperationTree.AddChild(new RetrieveTrinityDocumentsBusinessOperation(trinityConfiguration,
                dataFileGuid, lastRequest, companySettings));

            return businessOperationTree;
        }

        /// <summary>
        /// The static form builds the same configuration without a service instance, and
        /// GetTrinityConfiguration forwards to it. The developer key and API URL come from
        /// configuration, while the two numeric arguments and the trailing null are passed
        /// unchanged on every call.
        /// </summary>
        public static ITrinityConfiguration TrinityConfiguration(IExecutionContext context)
        {
            return new TrinityConfiguration(
                context.Configuration.TrinityConfigurationSettings.TrinityApiDeveloperKey,
                context.Configuration.TrinityConfigurationSettings.TrinityApiUrl,
                3,
                100,
                null);
        }

        public ITrinityConfiguration GetTrinityConfiguration(IExecutionContext executionContext)
        {
            return TrinityConfiguration(executionContext);
        }

        public Tree<IBusinessOperation> AddInsertLinkedDocumentOperation(Tree<IBusinessOperation> businessOperationTree,
            ITrinityConfiguration trinityConfiguration, Guid dataFileGuid,
            ILinkedDocument linkedDocument)
        {
            // A new document first gets a save-if-not-exists step and is then linked. An existing
            // one is only linked.
            if (linkedDocument.IsNew)
            {
                businessOperationTree.AddChild(new SaveLinkedDocumentIfNotExistsBusinessOperation(linkedDocument));
            }
            businessOperationTree.AddChild(new LinkTrinityDocumentBusinessOperation(trinityConfiguration, dataFileGuid,
                linkedDocument));

            return businessOperationTree;
        }

        public Tree<IBusinessOperation> AddUpdateLinkedDocumentOperation(Tree<IBusinessOperation> businessOperationTree,
            ITrinityConfiguration trinityConfiguration, Guid dataFileGuid, ILinkedDocument linkedDocument)
        {
            // Only an existing document gets an update step. A new one is only linked, the reverse
            // of the insert path's check.
            if (linkedDocument.IsNew == false)
            {
                businessOperationTree.AddChild(new UpdateLinkedDocumentBusinessOperation(linkedDocument));
            }
            businessOperationTree.AddChild(new LinkTrinityDocumentBusinessOperation(trinityConfiguration, dataFileGuid,
                linkedDocument));

            return businessOperationTree;
        }

        public Tree<IBusinessOperation> AddDeleteTrinityDocumentOperation(Tree<IBusinessOperation> businessOperationTree,
            ITrinityConfiguration trinityConfiguration, Guid dataFileGuid, Guid documentId)
        {
            businessOperationTree.AddChild(new DeleteTrinityDocumentBusinessOperation(trinityConfiguration, dataFileGuid,
                documentId));

            return businessOperationTree;
        }
        
    }
    
}
