using System;
using VALNEVIK.Huxley.API.MSuper;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// Looks up the super-fund registration status for a data file and serial number.
    /// </summary>
    public interface IPayDirectOnlineService
    {
        /// <summary>
        ///     Gets the registration status of the SuperFund repository.
        /// </summary>
        /// <param name="dataFileGuid"> The data file unique identifier. </param>
        /// <param name="serialNumber"> The serial number. </param>
        /// <returns> An IPayDirectRegistrationStatus DTO. </returns>
        IPayDirectRegistrationStatus GetRegistrationStatus(Guid? dataFileGuid, string serialNumber);
    }
}
