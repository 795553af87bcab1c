/*
 * Builds the STP readiness check payload from a readiness check business operation.
 */
using VALNEVIK.JalviBex.BusinessOperations;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public interface IStpReadinessCheckPayloadBuilder
    {
        StpReadinessCheckPayload Build(StpReadinessCheckBusinessOperation businessOperation);
    }
}
