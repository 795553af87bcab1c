/*
 * Queues a status check for a live super service. It reads the API url, data-file id and
 * application version from the tree's execution context, and the company settings from the tree.
 * It then appends one child operation chosen by the requested service. Only SuperChange and Stp
 * are handled, so any other value leaves the tree unchanged. The same tree is returned either way.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.JalviBex.BusinessLayer.API;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class LiveServicesRegistrationService : BusinessObjectService<ICompanySettings>, ILiveServicesRegistrationService
    {
        public Tree<IBusinessOperation> GetSuperServiceStatusBusinessOperation(Tree<IBusinessOperation> businessOperationTree, ServiceRegistrationForService serviceName)
        {
            var executionContext = businessOperationTree.GetExecutionContext();
            string url = executionContext.Configuration.LiveSuperApiUrl;
            Guid? dataFileId = executionContext.Licence.DataFileGuid;
            Version apiVersion = executionContext.ApplicationVersion;
            // The company settings are passed to whichever status operation is created.
            var projection = businessOperationTree.GetCompanySettings();

            if (serviceName == ServiceRegistrationForService.SuperChange)
            {
                businessOperationTree.AddChild(new GetSuperServiceAvailabilityStatusBusinessOperation(url, dataFileId, apiVersion, projection));
            }
            else if (serviceName == ServiceRegistrationForService.Stp)
            {
                // This operation takes the version before the data-file id, which is the reverse
                // of the availability operation above, so the argument order must match each
                // constructor.
                businessOperationTree.AddChild(new GetLiveSuperServiceRegistrationStatusBusinessOperation(url, apiVersion, dataFileId, projection));
            }
            return businessOperationTree;
        }
    }
}
