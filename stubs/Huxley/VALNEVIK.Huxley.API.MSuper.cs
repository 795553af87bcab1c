// Stand-in for the platform's super-payment results (VALNEVIK.Huxley.API.MSuper).
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.MSuper
{
    public interface IPayDirectRegistrationStatus
    {
        PayDirectRegistrationStatus PayDirectRegistrationStatus { get; set; }
    }

    /// <summary>What the super clearing service offers to this version of the program.</summary>
    public interface ISuperServiceAvailabilityStatus
    {
        LiveSuperServiceAvailabilityStatus LiveSuperServiceAvailabilityStatus { get; set; }
    }

    /// <summary>How far a company file's sign-up with the super clearing service has come.</summary>
    public interface ILiveServiceRegisterStatus
    {
        LiveSuperServiceRegisterStatus LiveSuperServiceRegisterStatus { get; set; }
    }

    /// <summary>What an employee's registration with the super clearing service needs.</summary>
    public enum EmployeeRegistrationSyncOutcome
    {
        MSuperRegistrationNotRequired,
        MSuperNotRegisteredYet,
        MSuperRegistered,
    }
}
