using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessLayer.CommandCentre.Services;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Domain;
using VALNEVIK.Huxley.Domain.Security;
using VALNEVIK.Huxley.Domain.Utilities;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.ServiceModel.Serialization;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.Utilities.Compression;
using VALNEVIK.JalviBex.API;
using VALNEVIK.Huxley.Services.CommandCentre.Service;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.Dynamic.API.Portal;
using VALNEVIK.JalviBex.PayrollEngine.Serialization;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.JalviBex.Services.Documents.API;
using VALNEVIK.JalviBex.Services.Documents.API.Documents;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class PayRunDocumentService : BusinessObjectService<IPayRunDocument>, IPayRunDocumentService
    {
        
        /// <summary>
        /// The scope key under which the saved projection is looked up; both loading methods and
        /// callers that set the scoped value must use this same string.
        /// </summary>
        public const string ScopeKeyPayRunDocumentProjection = "PayRunDocumentProjection";

        /// <summary>
        /// Check if entities saved in PayRunDocumentProjection
        /// if there is record, then deserialize and retrieve PayRunDocument value
        /// and add it to Business operation
        /// </summary>
        /// <param name="context">Input/Output Tree of Business Operation</param>
        /// <returns>Output Tree of Business Operation</returns>
        public Tree<IBusinessOperation> CheckForSavedPayRunDocument(Tree<IBusinessOperation> context)
        {
            IPayRunDocumentProjection payRunDocumentProjection =
                context.GetScopedValue<string, IPayRunDocumentProjection>(ScopeKeyPayRunDocumentProjection, true, null, null);

            // if not record is created then it is not false, it is null
            if (payRunDocumentProjection != null)
            {
                // As in LoadPayRunDocument, the active pay run is restored and the
                // reference data is decompressed and attached.
                IPayRunDocument payRunDocument = Deserialize(payRunDocumentProjection);

                context.AddChild(new PayRunDocumentOperation(payRunDocument));
            }
            
            // The same tree is returned whether or not a child was added.
            return context;
        }

        public Tree<IBusinessOperation> LoadPayRunDocument(Tree<IBusinessOperation> context)
        {
            IPayRunDocumentProjection payRunDocumentProjection =
                context.GetScopedValue<string, IPayRunDocumentProjection>(ScopeKeyPayRunDocumentProjection, true, null, null);

            // With no saved projection no child is added, and the context comes back unchanged.
            if (payRunDocumentProjection != null)
            {
                IPayRunDocument payRunDocument = Deserialize(payRunDocumentProjection);

                context.AddChild(new PayRunDocumentOperation(payRunDocument));
            }
            return context;
        }

        private static IPayRunDocument Deserialize(IPayRunDocumentProjection source)
        {
            var serializer = new JsonSerializer();

            // The ActivePayRun and ReferenceData fields are stored compressed, so each must go
            // through StringCompressor.Decompress before the JSON can be read.
            string activePayRun = StringCompressor.Decompress(source.ActivePayRun);
            IPayRunDocument payRunDocument = serializer.Deserialize<IPayRunDocument>(activePayRun);

            string referenceData = StringCompressor.Decompress(source.ReferenceData);
            // ReferenceData is a separate compressed field from the pay run, so the container is
            // attached after the document is built.
            payRunDocument.ReferenceDataContainer = serializer.Deserialize<IPayRunReferenceDataContainer>(referenceData);

            return payRunDocument;
        }

        protected override void OnInsertItem(Tree<IBusinessOperation> context, IPayRunDocument aggregateRoot)
        {
            base.OnInsertItem(context, aggregateRoot);
            // Runs only after the base insert, so the temporary saved copy is queued for deletion
            // once the pay run itself has been recorded; with no saved copy nothing is queued.
            DeletePayRunDocument(context);
        }

        /// <summary>
        /// Delete temporary saved pay run document 
        /// </summary>
        /// <param name="context">Input/Output Business operation tree</param>
        /// <returns>Output Business operation tree</returns>
        public Tree<IBusinessOperation> DeletePayRunDocument(Tree<IBusinessOperation> context)
        {
            IPayRunDocumentProjection payRunDocumentProjection = context.GetPayRunDocument();

            if (payRunDocumentProjection != null)
                context.AddChild(new PayRunDocumentDeleteAggregateBusinessOperation(((IIdentity)payRunDocumentProjection).Id));

            return context;
        }
        
    }
}
