// Stand-in for the platform's super-payment results (VALNEVIK.Huxley.API.MSuper).
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.MSuper
{
    public interface IPayDirectRegistrationStatus
    {
        PayDirectRegistrationStatus PayDirectRegistrationStatus { get; set; }
    }
}
