/*
 * Takes an existing business operation tree and a service name, and returns a business operation
 * tree for that service's status.
 */
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.JalviBex;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.JalviBex.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface ILiveServicesRegistrationService
    {
        Tree<IBusinessOperation> GetSuperServiceStatusBusinessOperation(Tree<IBusinessOperation> businessOperationTree,
            ServiceRegistrationForService serviceName);
    }
}
