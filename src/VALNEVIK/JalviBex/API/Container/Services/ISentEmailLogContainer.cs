using System;

namespace VALNEVIK.JalviBex.API.Container.Services
{
    /// <summary>
    /// The period of the sent-e-mail log asked for.
    /// </summary>
    public interface ISentEmailLogContainer
    {
        DateTime FromUtcDateTime { get; set; }
        DateTime ToUtcDateTime { get; set; }
    }
}
