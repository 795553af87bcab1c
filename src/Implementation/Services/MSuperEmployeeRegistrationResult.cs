/*
 * Result holder exposing the card registration projections of registered employees.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class MSuperEmployeeRegistrationResult : IMSuperEmployeeRegistrationResult
    {
        public IEnumerable<ILiveCardRegistrationProjection> RegisteredEmployeeList { get; set; }
    }
}
