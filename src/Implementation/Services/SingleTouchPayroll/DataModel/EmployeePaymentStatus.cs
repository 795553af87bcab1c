/*
 * Statuses of an employee payment, numbered 0 to 11, with JSON read and written by
 * StatusEnumConverter.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.DataModel
{
    /// <summary>
    /// The data contract name is "status", while JSON goes through the custom converter instead of
    /// Newtonsoft's default numeric output.
    /// </summary>
    [DataContract(Name = "status")]
    [JsonConverter(typeof(StatusEnumConverter))]
    public enum EmployeePaymentStatusEnum
    {
        PENDING = 0,
        NO_DECLARATION = 1,
        NO_REGISTRATION = 2,
        ABN_MISMATCH = 3,
        NO_PROCESSABLE_EMPLOYEES = 4,
        SUBMITTED = 5,
        ERROR = 6,
        DATA_ERROR = 7,
        PARTIAL_ERROR = 8,
        SUCCESS = 9,
        EMPTY = 10,
        EH_VALIDATION_ERROR = 11
    }
}
