// Stand-in for the platform's enums (VALNEVIK.Huxley.API.Enums). The invoice-control enums come from the
// merchant-config service's answers; this code names none of their members.
namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>The kind of event an identifier sequence numbers.</summary>
    public enum IdentifierSequenceEventType
    {
    }

    public enum InvoiceControlsStatus
    {
    }

    public enum InvoiceControlsStatusReason
    {
    }

    public enum GracePeriodStage
    {
    }

    public enum ControlFlow
    {
    }

    public enum PayDirectRegistrationStatus
    {
        Unregistered,
        RegisteredButNoBankInformationProvided
    }
}
