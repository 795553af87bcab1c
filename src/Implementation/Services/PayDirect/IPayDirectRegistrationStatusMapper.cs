using VALNEVIK.Huxley.API.MSuper;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PayDirect
{
    /// <summary>
    ///     Represents the interface for the PayDirect Registration Status response mapper.
    /// </summary>
    public interface IPayDirectRegistrationStatusMapper
    {
        /// <summary>
        ///     Performs the mapping.
        /// </summary>
        /// <returns> The  <see cref="IPayDirectRegistrationStatus" /> . </returns>
        IPayDirectRegistrationStatus Map(PayDirectRegistrationStatusResponse response);
    }
}
