/*
 * Converts employee registration projections into the JSON request that registers employees, and
 * converts the returned registrations back into live card registration projections. Map(IList)
 * sends each projection through CreateEmployeeFromProjection, which picks the APRA or SMSF request
 * type by fund type and fills the shared fields through FillBaseRegisterEmployee. The card id
 * leaves as originating_id and comes back under the same key beside the assigned id, which is how
 * Map(RegisterEmployeesResponse) pairs cards with registrations. The remaining types are data
 * contracts whose DataMember names fix the wire keys for super fund, electronic service address,
 * availability and batch status calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

// ReSharper disable InconsistentNaming
#pragma warning disable 1591

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class RegisterEmployeesMapper
    {
        /// <summary>
        /// ToArray runs the conversion eagerly, so an unsupported fund type on any one employee
        /// aborts the whole request with NotSupportedException.
        /// </summary>
        public RegisterEmployeesRequest Map(IList<IPaySuperEmployeeRegistrationProjection> employeeList)
        {
            return new RegisterEmployeesRequest
            {
                Employees = employeeList.Select(CreateEmployeeFromProjection).ToArray()
            };
        }

        /// <summary>
        /// Fund type decides the subclass and its extra fields. APRA gets product id (usi), ABN,
        /// product name, both member numbers and the fund identifier under super_fund_scfi, while
        /// SMSF gets only the fund identifier under self_managed_super_product_id. The same
        /// SuperFundIdentifier value therefore goes out under a different key per type, and any
        /// other fund type throws.
        /// </summary>
        public static RegisterEmployee CreateEmployeeFromProjection(IPaySuperEmployeeRegistrationProjection employee)
        {
            switch (employee.FundType)
            {
                case SuperannuationFundType.APRA:
                    var apraEmployee = new RegisterEmployeeApra();
                    FillBaseRegisterEmployee(apraEmployee, employee);
                    apraEmployee.SuperProductId = employee.SuperProductId;
                    apraEmployee.Abn = employee.SuperProductAbn;
                    apraEmployee.SuperProductName = employee.SuperProductName;
                    apraEmployee.SuperFundScfi = employee.SuperFundIdentifier;
                    apraEmployee.EmployerMemberNumber = employee.EmployerMemberNumber;
                    apraEmployee.EmployeeMemberNumber = employee.EmployeeMemberNumber;
                    return apraEmployee;

                case SuperannuationFundType.SMSF:
                    var smsfEmployee = new RegisterEmployeeSmsf();
                    FillBaseRegisterEmployee(smsfEmployee, employee);
                    smsfEmployee.SuperFundIdentifier = employee.SuperFundIdentifier;
                    return smsfEmployee;

                default:
                    throw new NotSupportedException("Invalid super fund type");
            }
        }

        /// <summary>
        /// Fills the fields common to both fund types. Address is read without a null check, so
        /// every projection must carry one.
        /// </summary>
        private static void FillBaseRegisterEmployee(RegisterEmployee model, IPaySuperEmployeeRegistrationProjection employee)
        {
            // Employees with no live registration projection send id 0.
            model.EmployeeRegistrationId = employee.LiveCardRegistrationProjection?.RegistrationId ?? 0;
            // The enum's numeric value is sent, so renumbering SuperannuationFundType changes what
            // the service receives.
            model.SuperFundType = (int)employee.FundType;
            model.CardId = employee.CardId;
            model.FirstName = employee.FirstName;
            model.LastName = employee.LastName;
            // Gender is sent as the value looked up in GenderConverter, not as the projection's
            // own value.
            model.Gender =  MSuperUtility.GenderConverter[employee.Gender];
            // A missing date of birth is sent as default(DateTime) rather than left out.
            model.DateOfBirth = employee.DateOfBirth.GetValueOrDefault();
            model.TaxFileNumber = employee.TaxFileNumber;
            model.CardIdentifier = employee.CardIdentifier;
            model.AddressLine1 = employee.Address.Street;
            model.Suburb = employee.Address.City;
            model.PostCode = employee.Address.PostalCode;
            model.State = employee.Address.State;
            model.Country = MSuperUtility.GetCountryCode(employee.Address.Country);
            model.Phone = employee.Address.Phone01;
            model.Email = employee.Address.Email;
        }

        /// <summary>
        /// Builds one projection per returned employee with only CardId and RegistrationId set, in
        /// the response's order. A null Employees array makes Select throw.
        /// </summary>
        public IMSuperEmployeeRegistrationResult Map(RegisterEmployeesResponse model)
        {
            var registeredEmployees = model.Employees.Select
                (
                    e => new LiveCardRegistrationProjection { CardId = e.CardId, RegistrationId = e.RegistrationId }
                )
                .Cast<ILiveCardRegistrationProjection>()
                .ToList();

            return new MSuperEmployeeRegistrationResult
            {
                RegisteredEmployeeList = registeredEmployees
            };
        }
    }

    /// <summary>
    /// Wraps the address list under electronic_service_addresses.
    /// </summary>
    [DataContract]
    public class MSuperElectronicServiceAddressListResponse
    {
        [DataMember(Name = "electronic_service_addresses")]
        public MSuperElectronicServiceAddress[] MSuperElectronicServiceAddressList { get; set; }
    }

    [DataContract]
    public class MSuperElectronicServiceAddress
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "alias")]
        public string Alias { get; set; }
    }

    /// <summary>
    /// The id of a registered fund is read as a string.
    /// </summary>
    [DataContract]
    public class MSuperRegisterSuperFundResponse
    {
        [DataMember(Name = "id")]
        public string SuperFundIdentifier { get; set; }
    }

    /// <summary>
    /// The request body nests the fund under an smsf key.
    /// </summary>
    [DataContract]
    public class MSuperRegisterSuperFundRequest
    {
        [DataMember(Name = "smsf")]
        public MSuperSelfManagedSuperFund SelfManagedSuperFund { get; set; }
    }

    [DataContract]
    public class MSuperSelfManagedSuperFund
    {
        [DataMember(Name = "abn")]
        public string Abn { get; set; }

        [DataMember(Name = "esa")]
        public string ElectronicServiceAddress { get; set; }

        /// <summary>
        /// The bsb value is carried in BankNumber.
        /// </summary>
        [DataMember(Name = "bsb")]
        public string BankNumber { get; set; }

        [DataMember(Name = "account_number")]
        public string AccountNumber { get; set; }
    }

    [DataContract]
    public class RegisterEmployeesRequest
    {
        [DataMember(Name = "employees")]
        public RegisterEmployee[] Employees { get; set; }
    }

    /// <summary>
    /// Base shape shared by both fund types; subclass members add their keys alongside these.
    /// </summary>
    [DataContract]
    public class RegisterEmployee
    {
        [DataMember(Name = "id")]
        public int EmployeeRegistrationId { get; set; }

        [DataMember(Name = "super_fund_type")]
        public int SuperFundType { get; set; }

        /// <summary>
        /// CardId goes out as originating_id, the same key the response uses to echo it back.
        /// </summary>
        [DataMember(Name = "originating_id")]
        public int CardId { get; set; }

        [DataMember(Name="first_name")]
        public string FirstName { get; set; }

        [DataMember(Name = "last_name")]
        public string LastName { get; set; }

        [DataMember(Name = "gender")]
        public string Gender { get; set; }

        [DataMember(Name = "dob")]
        public DateTime DateOfBirth { get; set; }

        [DataMember(Name = "address_line_1")]
        public string AddressLine1 { get; set; }

        [DataMember(Name = "suburb")]
        public string Suburb { get; set; }

        [DataMember(Name = "postcode")]
        public string PostCode { get; set; }

        [DataMember(Name = "state")]
        public string State { get; set; }

        [DataMember(Name = "country")]
        public string Country { get; set; }

        [DataMember(Name = "phone")]
        public string Phone { get; set; }

        [DataMember(Name = "email")]
        public string Email { get; set; }

        [DataMember(Name = "tfn")]
        public string TaxFileNumber { get; set; }

        /// <summary>
        /// CardIdentifier is sent as payroll_number.
        /// </summary>
        [DataMember(Name = "payroll_number")]
        public string CardIdentifier { get; set; }
    }

    [DataContract]
    public class RegisterEmployeeSmsf : RegisterEmployee
    {
        [DataMember(Name = "self_managed_super_product_id")]
        public string SuperFundIdentifier { get; set; }
    }

    [DataContract]
    public class RegisterEmployeeApra : RegisterEmployee
    {
        [DataMember(Name = "super_fund_scfi")]
        public string SuperFundScfi { get; set; }

        [DataMember(Name = "employer_member_number")]
        public string EmployerMemberNumber { get; set; }

        [DataMember(Name = "member_number")]
        public string EmployeeMemberNumber { get; set; }

        [DataMember(Name = "super_fund_name")]
        public string SuperProductName { get; set; }

        [DataMember(Name = "usi")]
        public string SuperProductId { get; set; }

        [DataMember(Name = "abn")]
        public string Abn { get; set; }
    }

    [DataContract]
    public class RegisterEmployeesResponse
    {
        [DataMember(Name = "employees")]
        public RegisteredEmployees[] Employees { get; set; }
    }

    /// <summary>
    /// RegistrationId becomes RegistrationId on the LiveCardRegistrationProjection built by Map,
    /// the field FillBaseRegisterEmployee later sends as id.
    /// </summary>
    [DataContract]
    public class RegisteredEmployees
    {
        [DataMember(Name = "originating_id")]
        public int CardId { get; set; }

        [DataMember(Name = "id")]
        public int RegistrationId { get; set; }

    }

    /// <summary>
    /// title maps to StatusText, and Code is kept as a raw int.
    /// </summary>
    [DataContract]
    public class SuperServiceAvailabilityStatusResponse
    {
        [DataMember(Name = "code")]
        public int Code { get; set; }

        [DataMember(Name = "title")]
        public string StatusText { get; set; }
    }

    [DataContract]
    public class MSuperBatchPaymentStatusResponse
    {
        [DataMember(Name = "batch_payments")]
        public BatchPaymentStatusResponse[] BatchPaymentStatuses { get; set; }
    }


    /// <summary>
    /// Status deserializes into BatchPaymentResponseStatus.
    /// </summary>
    [DataContract]
    public class BatchPaymentStatusResponse
    {
        [DataMember(Name = "id")]
        public int Id { get; set; }

        [DataMember(Name = "status")]
        public BatchPaymentResponseStatus Status { get; set; }
    }
}
