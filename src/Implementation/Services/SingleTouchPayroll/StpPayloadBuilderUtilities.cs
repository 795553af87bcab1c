/*
 * Picks the STP phase: a true transitionToPhase2 forces Phase2, and otherwise isStpPhase2 decides.
 * So (false, true) gives Phase2, and (false, null) gives Phase1.
 */
using VALNEVIK.JalviBex.BusinessOperations.StpPayload;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public static class StpPayloadBuilderUtilities
    {
        public static StpPhase GetStpPhase(bool isStpPhase2, bool? transitionToPhase2 = null)
        {
            if (transitionToPhase2.HasValue && transitionToPhase2.Value)
            {
                return StpPhase.Phase2;
            }

            if (!isStpPhase2)
            {
                return StpPhase.Phase1;
            }

            return StpPhase.Phase2;
        }
    }
}
