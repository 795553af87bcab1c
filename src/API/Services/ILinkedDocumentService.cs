/*
 * Declares calls that add linked document work to a business operation tree, each given a
 * configuration object and a data file GUID. A further call obtains that configuration from an
 * execution context.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Trinity.SDK;
using System;
using VALNEVIK.JalviBex.API;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface ILinkedDocumentService
    {
        /// <summary>
        /// lastRequest is nullable, so callers may pass no previous request time.
        /// </summary>
        Tree<IBusinessOperation> AddRetrieveTrinityDocumentsBusinessOperation(
            Tree<IBusinessOperation> businessOperationTree,
            ITrinityConfiguration trinityConfiguration,
            Guid dataFileGuid,
            DateTime? lastRequest);

        /// <summary>
        /// Supplies the configuration object that the Add methods in this interface require.
        /// </summary>
        ITrinityConfiguration GetTrinityConfiguration(IExecutionContext executionContext);

        Tree<IBusinessOperation> AddInsertLinkedDocumentOperation(
            Tree<IBusinessOperation> businessOperationTree,
            ITrinityConfiguration trinityConfiguration,
            Guid dataFileGuid,
            ILinkedDocument linkedDocument);

        Tree<IBusinessOperation> AddUpdateLinkedDocumentOperation(
            Tree<IBusinessOperation> businessOperationTree,
            ITrinityConfiguration trinityConfiguration,
            Guid dataFileGuid,
            ILinkedDocument linkedDocument);
	}
}
