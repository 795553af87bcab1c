/*
 * Types that Json.NET or a data-contract serializer fills from single touch payroll service
 * responses. Each response wraps its payload in a "data" object, whose "attributes" member holds
 * the fields that matter: business details, the latest pay event status, a pay event status,
 * payrun validation errors and full pay run details. Error results come as groups, each with an
 * id, a name and a list of coded messages. StatusEnumConverter is attached only to the pay run
 * details status, so that a blank status reads as a value instead of failing.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.DataModel
{
    #region response from stp

    /// <summary>
    /// Envelope for the business details response; the fields themselves sit under data.attributes.
    /// </summary>
    [DataContract]
    public class StpBusinessDetailsResponse
    {
        [DataMember(Name = "data")]
        public BusinessDetailsData Data { get; set; }
    }

    public class BusinessDetailsData
    {
        [DataMember(Name = "attributes")]
        public StpBusinessDetails Attributes { get; set; }
        
    }

    /// <summary>
    /// Every member is nullable except the strings, so a response that leaves out a field gives
    /// null rather than a default such as 0 or false.
    /// </summary>
    public class StpBusinessDetails
    {
        [DataMember]
        public Guid? GlobalId { get; set; }

        [DataMember]
        public string Abn { get; set; }

        [DataMember]
        public string Software { get; set; }

        [DataMember]
        public string PreviousBmsId { get; set; }

        [DataMember]
        public bool? IsPreviousBmsIdSent { get; set; }

        [DataMember]
        public int? StpPhase { get; set; }

    }

    /// <summary>
    /// Response for the latest pay event status check; its Status is read without
    /// StatusEnumConverter, so it depends on the default enum handling.
    /// </summary>
    [DataContract]
    public class StpLatestPayEventStatusResponse
    {
        [DataMember(Name = "data")]
        public StpLatestStatusCheckData Data { get; set; }
    }

    public class StpLatestStatusCheckData
    {
        [DataMember(Name = "attributes")]
        public StpLatestStatusCheckAttribute Attributes { get; set; }

        /// <summary>
        /// Identifier of the pay event whose status this is, returned next to the attributes.
        /// </summary>
        [DataMember(Name = "id")]
        public Guid Id { get; set; }
    }

    public class StpLatestStatusCheckAttribute
    {
        [DataMember]
        public EmployeePaymentStatusEnum Status { get; set; }
    }

    /// <summary>
    /// Same shape as StpLatestPayEventStatusResponse, built from its own parallel set of data and
    /// attribute types.
    /// </summary>
    [DataContract]
    public class StpPayEventStatusResponse
    {
        [DataMember(Name = "data")]
        public StatusCheckData Data { get; set; }
    }

    public class StatusCheckData
    {
        [DataMember(Name = "attributes")]
        public StatusCheckAttribute Attributes { get; set; }

        [DataMember(Name = "id")]
        public Guid Id { get; set; }
    }

    public class StatusCheckAttribute
    {
        [DataMember]
        public EmployeePaymentStatusEnum Status { get; set; }
    }

    /// <summary>
    /// Lets a blank status token become EmployeePaymentStatusEnum.EMPTY, where the base
    /// StringEnumConverter would not accept it.
    /// </summary>
    public class StatusEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null gives a null reader.Value, which the null-conditional turns into a null
            // string, so null, "" and "   " all end up as EMPTY. Any other text, such as a status
            // name, goes on to the base converter.
            if (string.IsNullOrWhiteSpace(reader.Value?.ToString()))
            {
                return EmployeePaymentStatusEnum.EMPTY;
            }
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }

    }

    /// <summary>
    /// Result of validating payrun data, split into business-level, payrun-level and per-employee
    /// error groups.
    /// </summary>
    [DataContract]
    public class StpPayrunDataValidationResponse
    {
        [DataMember(Name = "data")]
        public ResponseData Data { get; set; }
    }

    [DataContract]
    public class ResponseData
    {
        [DataMember(Name = "attributes")]
        public StpPayrunDataValidationResult Attributes { get; set; }
    }

    [DataContract]
    public class StpPayrunDataValidationResult
    {
        [DataMember(Name = "businessErrors")]
        public StpPayrunValidationErrorGroup BusinessErrors { get; set; }

        [DataMember(Name = "payrunErrors")]
        public StpPayrunValidationErrorGroup PayrunErrors { get; set; }

        /// <summary>
        /// One group per employee, each carrying that employee's id, name and errors.
        /// </summary>
        [DataMember(Name = "employeeErrors")]
        public IEnumerable<StpPayrunValidationErrorGroup> EmployeeErrors { get; set; }
    }

    [DataContract]
    public class StpPayrunValidationErrorGroup
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }
        [DataMember(Name = "name")]
        public string Name { get; set; }
        
        [DataMember(Name = "errors")]
        public IEnumerable<StpPayrunValidationError> Errors { get; set; }
    }

    [DataContract]
    public class StpPayrunValidationError
    {
        [DataMember(Name = "errorCode")]
        public string ErrorCode { get; set; }
        [DataMember(Name = "text")]
        public string Text { get; set; }
        /// <summary>
        /// Returned next to the code and text for each validation error; nothing in the code shown
        /// reads it.
        /// </summary>
        [DataMember(Name = "concept")]
        public string Concept { get; set; }
    }

    [DataContract]
    public class StpPayRunDetailsResponse
    {
        [DataMember(Name = "data")]
        public PayRunDetailsResponseData Data { get; set; }
    }

    public class PayRunDetailsResponseData
    {
        [DataMember(Name = "attributes")]
        public PayRunDetailsResponseAttribute Attributes { get; set; }
        [DataMember(Name = "type")]
        public string Type { get; set; }

        [DataMember(Name = "id")]
        public Guid Id { get; set; }
    }

    /// <summary>
    /// Full pay run details; the serialized names differ from some property names, for example
    /// "declaredBy" fills Auth.
    /// </summary>
    [DataContract]
    public class PayRunDetailsResponseAttribute
    {
        [DataMember(Name = "status")]
        [JsonConverter(typeof(StatusEnumConverter))]
        public EmployeePaymentStatusEnum Status { get; set; }
        [DataMember(Name = "payOnDate")]
        public DateTime PayOnDate { get; set; }
        [DataMember(Name = "startDate")]
        public DateTime StartDate { get; set; }
        [DataMember(Name = "endDate")]
        public DateTime EndDate { get; set; }
        [DataMember(Name = "declaredBy")]
        public string Auth { get; set; }
        [DataMember(Name = "declarationDate")]
        public DateTime DeclarationDate { get; set; }
        [DataMember(Name = "employeeErrors")]
        public IEnumerable<StpPayRunErrors> EmployeeErrors { get; set; }
        [DataMember(Name = "employerErrors")]
        public StpPayRunErrors EmployerErrors { get; set; }
        [DataMember(Name = "payrunErrors")]
        public StpPayRunErrors PayRunErrors { get; set; }
        [DataMember(Name = "abnGroup")]
        public string AbnGroup { get; set; }
        [DataMember(Name = "eventType")]
        public string EventType { get; set; }
    }
    /// <summary>
    /// The error group shape used by pay run details. Unlike StpPayrunValidationErrorGroup, its id
    /// is a Guid and its error details have no concept field.
    /// </summary>
    public class StpPayRunErrors
    {
        [DataMember(Name = "id")]
        public Guid Id { get; set; }
        [DataMember(Name = "name")]
        public string Name { get; set; }
        [DataMember(Name = "errors")]
        public IEnumerable<StpPayRunErrorDetails> Errors { get; set; }
    }

    public class StpPayRunErrorDetails
    {
        [DataMember(Name = "errorCode")]
        public string ErrorCode { get; set; }
        [DataMember(Name = "text")]
        public string Text { get; set; }
    }

    #endregion
}
