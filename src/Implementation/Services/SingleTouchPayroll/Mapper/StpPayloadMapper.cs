/*
 * Builds single touch payroll payload objects from payroll projections: employer details, employee
 * details with tax file declaration data, per-employee pay events, and the catalogue of payroll
 * categories. MapPayEvents calls MapEmployeeDetail for each matched employee, then hands the event
 * lines to the pay items mapper and sorts the result by the five bucket-name constants. Residency
 * status and the tax table description both come from the taxTables dictionary, keyed by the
 * employee's TaxTableId. The injected mappers decide payment basis codes, income stream codes, pay
 * item grouping and tax exemption.
 */
using VALNEVIK.JalviBex.BusinessOperations.StpPayload;
using VALNEVIK.Huxley.API.JalviBex.Projections;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Service.Utilities;
using VALNEVIK.Huxley.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Address = VALNEVIK.JalviBex.BusinessOperations.StpPayload.Address;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    public class StpPayloadMapper : IStpPayloadMapper
    {
        /// <summary>
        /// The five constants below are the keys looked up in the dictionary that
        /// IStpPayItemsMapper.MapPayItems returns.
        /// </summary>
        public const string Earnings = "Earnings";
        public const string Deductions = "Deductions";
        public const string Taxes = "Taxes";
        public const string SuperExpenses = "SuperExpenses";
        public const string SuperDeductions = "SuperDeductions";
        private readonly IStpPayItemsMapper _stpPayItemsMapper;
        private readonly IStpPayloadCategoryMapper _stpPayloadCategoryMapper;
        private readonly IStpPaymentBasisCodeMapper _stpPaymentBasisMapper;
        private readonly IStpPayrollDetailIncomeTypeMapper _stpPayrollDetailIncomeTypeMapper;

        /// <summary>
        /// Company names in this list are matched with ordinal ignore-case comparison; a match
        /// stops MapEmployerDetail from sending the business name, address or ABN/WPN.
        /// </summary>
        private readonly List<string> BusinessNameBlackList = new List<string>() { "HuxleyRemove" };

        public StpPayloadMapper(IStpPayItemsMapper stpPayItemsMapper,
                                IStpPayloadCategoryMapper stpPayloadCategoryMapper,
                                IStpPaymentBasisCodeMapper stpPaymentBasisMapper,
                                IStpPayrollDetailIncomeTypeMapper stpPayrollDetailIncomeTypeMapper)
        {
            _stpPayItemsMapper = stpPayItemsMapper;
            _stpPayloadCategoryMapper = stpPayloadCategoryMapper;
            _stpPaymentBasisMapper = stpPaymentBasisMapper;
            _stpPayrollDetailIncomeTypeMapper = stpPayrollDetailIncomeTypeMapper;
        }

        /// <summary>
        /// Default wiring with concrete mappers. Each `new StpPayloadCategoryMapper()` makes its
        /// own instance, so the pay item mapper chain and this class do not share one.
        /// </summary>
        public StpPayloadMapper():this(new StpPayItemsMapper(new StpPayloadPayItemMapper(new StpPayloadCategoryMapper()), new StpPayloadCategoryMapper()), 
                                       new StpPayloadCategoryMapper(), new StpPaymentBasisCodeMapper(),
                                       new Mapper.StpPayrollDetailIncomeTypeMapper())
        {

        }

        public EmployerDetails MapEmployerDetail(Guid companyFileId, IPaymentSummaryCompanyDetailsProjection companyDtls, IPaymentSummaryCompanyContactDetailsProjection contactDtls)
        {
            var employerDetails = new EmployerDetails
            {
                GlobalId = companyFileId
            };
            if (companyDtls != null)
            {
                // For example, a company called "huxleyremove" matches, and the result carries
                // only GlobalId.
                if (BusinessNameBlackList != null && BusinessNameBlackList.Contains(companyDtls.CompanyName, StringComparer.OrdinalIgnoreCase))
                {
                    return employerDetails;
                }
                employerDetails.BusinessName = companyDtls.CompanyName;
                employerDetails.Address = new Address
                {
                    StreetLine1 = companyDtls.StreetAddress1,
                    StreetLine2 = companyDtls.StreetAddress2,
                    Suburb = companyDtls.City,
                    State = companyDtls.State,
                    Postcode = companyDtls.Postcode,
                    Country = Huxley.Core.Utilities.CountryResourceHelper.GetCountryCodeOrDefault(companyDtls.Country)
                };
            }
            if (contactDtls != null && !string.IsNullOrEmpty(contactDtls.AbnWpn))
            {
                // A value that starts with "00", such as "00123456789", is stored as a WPN with no
                // branch code. Any other value is stored as an ABN together with AbnBranch.
                if (contactDtls.AbnWpn.Substring(0, 2) == "00")
                {
                    employerDetails.Wpn = contactDtls.AbnWpn;
                }
                else
                {
                    employerDetails.Abn = contactDtls.AbnWpn;
                    employerDetails.BranchCode = contactDtls.AbnBranch;
                }
            }
            return employerDetails;
        }

        /// <summary>
        /// The caller must make sure taxTables has an entry for the employee's TaxTableId whenever
        /// one is set. Otherwise the dictionary indexer throws KeyNotFoundException in both
        /// GetResidencyStatus and GetTaxTableDescription.
        /// </summary>
        public EmployeeDetails MapEmployeeDetail(IEmployeePayrollDetailProjection emplPayDetails, IDictionary<int, ITaxTableProjection> taxTables)
        {
            // The employee id and a width of 4 go to StringUtility.PrefixIntWithZeros; the raw id
            // is also kept as EntityId.
            var empId = StringUtility.PrefixIntWithZeros(emplPayDetails.Employee.Id, 4);
            var employeeModel = new EmployeeDetails
            {
                EmployeeId = empId,
                EntityId = emplPayDetails.Employee.Id,
                FirstName = emplPayDetails.Employee.IsIndividual ? emplPayDetails.Employee.Name2 : "",
                LastName = emplPayDetails.Employee.IsIndividual ? emplPayDetails.Employee.Name : emplPayDetails.Employee.CompanyName,
                BirthDate = emplPayDetails.DateOfBirth,
                StartDate = emplPayDetails.StartDate,
                FinishDate = emplPayDetails.EmployeeTerminationDetails?.TerminationDate,
                TfnDeclaration = new TfnDeclaration
                {
                    Tfn = emplPayDetails.TaxFileNumber,
                    PaymentBasis = _stpPaymentBasisMapper.MapEmploymentStatusAndTypeToPaymentBasisCode(emplPayDetails.EmploymentBasis, emplPayDetails.EmploymentStatus),
                    ResidencyStatus = GetResidencyStatus(emplPayDetails, taxTables),
                    TaxOffSet = emplPayDetails.TotalRebates,
                    TaxTableDescription = GetTaxTableDescription(emplPayDetails, taxTables)
                }
            };
            if (emplPayDetails.Employee != null && emplPayDetails.Employee.Address != null)
            {
                var addr = emplPayDetails.Employee.Address;
                employeeModel.Phone = addr.Phone01;
                employeeModel.Email = addr.Email;
                // Only the single Street line is mapped, so StreetLine2 is left unset. The state
                // text is turned into an Australian state code.
                employeeModel.Address = new Address
                {
                    StreetLine1 = addr.Street,
                    Suburb = addr.City,
                    Country = Huxley.Core.Utilities.CountryResourceHelper.GetCountryCodeOrDefault(addr.Country),
                    Postcode = addr.PostalCode,
                    State = Huxley.Core.Utilities.StatesOfAustraliaResourceHelper.TryMapToAustralianStateCode(addr.State)
                };
            }
            employeeModel.IncomeStream = new IncomeStream
            {
                Code = _stpPayrollDetailIncomeTypeMapper.MapStpPayrollDetailIncomeType(emplPayDetails.IncomeStream),
                OriginCountry = emplPayDetails.IncomeStream == Huxley.API.Entities.IncomeStreamOptions.Foreign && !string.IsNullOrEmpty(emplPayDetails.OriginCountry)
                                ? VALNEVIK.Huxley.Core.Utilities.CountryResourceHelper.GetCountryCodeOrDefault(emplPayDetails.OriginCountry)
                                : null
            };
            return employeeModel;
        }

        /// <summary>
        /// Works on the lowercased tax table description and returns the first match. "Working
        /// Holiday Maker" is checked before "Foreign Resident", so a description holding both gives
        /// WorkingHolidayMaker. No tax table, or text with neither phrase, gives "Resident".
        /// </summary>
        protected string GetResidencyStatus(IEmployeePayrollDetailProjection emplPayDetails, IDictionary<int, ITaxTableProjection> taxTables)
        {
            var t = (emplPayDetails.TaxTableId.HasValue ? taxTables[emplPayDetails.TaxTableId.Value].Description : "").ToLower();
            if (t.Contains("Working Holiday Maker".ToLower()))
            {
                return "WorkingHolidayMaker";
            }
            return t.Contains("Foreign Resident".ToLower()) ? "NonResident" : "Resident";
        }

        /// <summary>
        /// Returns "" when the employee has no tax table, which matches the empty text
        /// GetResidencyStatus treats as Resident.
        /// </summary>
        private string GetTaxTableDescription(IEmployeePayrollDetailProjection emplPayDetails, IDictionary<int, ITaxTableProjection> taxTables)
        {
            if (!emplPayDetails.TaxTableId.HasValue)
            {
                return "";
            }
            return taxTables[emplPayDetails.TaxTableId.Value].Description;
        }


        /// <summary>
        /// Returns one PayEvent for each input event that matches a payroll detail record. An event
        /// with no CardId, or whose CardId matches no EmployeeId, is dropped and not reported.
        /// </summary>
        public List<PayEvent> MapPayEvents(IList<Huxley.API.Entities.PayrollAU.IEmployeePayEvent> payEvents,
            IList<IEmployeePayrollDetailProjection> employeePayrollDetails, 
            IList<IPayrollCategoryProjection> payrollCategoryProjections,
            IList<IEmployeePayrollCategoryRegistersProjection> employeePayrollCategoryRegisters,
            IDictionary<int, ITaxTableProjection> taxTables)
        {
            var payEventModels = new List<PayEvent>();

            payEvents.ForEach(pe => 
            {
                var empPaymentEvent = pe.EmployeePaymentEvent;
                
                var payEvent = new PayEvent
                {
                    PayId = empPaymentEvent.UID ?? Guid.Empty
                };

                // If more than one detail record has the same EmployeeId, only the first is used.
                var employeePayrollDetailProjection = employeePayrollDetails.FirstOrDefault(epd => empPaymentEvent.CardId.HasValue && epd.EmployeeId == empPaymentEvent.CardId.Value);

                if(employeePayrollDetailProjection != null)
                {
                    payEvent.EmployeeDetails = MapEmployeeDetail(employeePayrollDetailProjection, taxTables);
                    if (empPaymentEvent.EtpReason.HasValue)
                    {
                        // Attaches termination data only when the event has an ETP reason; the
                        // enum's name text is sent.
                        payEvent.EmployeeDetails.Termination = new Termination
                        {
                            EtpReason = empPaymentEvent.EtpReason.ToString()
                        };
                    }
                    // Only this employee's category registers are passed on, matched on the detail
                    // record's Id and not on the employee id.
                    var empRegisters = employeePayrollCategoryRegisters.Where(register => register.EmployeePayrollDetailsId == employeePayrollDetailProjection.Id).ToList();

                    var items = empPaymentEvent.Lines;
                    var payItems = _stpPayItemsMapper.MapPayItems(payrollCategoryProjections, empRegisters, items);

                    // A bucket that MapPayItems did not produce is left null on the PayEvent, not
                    // set to an empty list.
                    payEvent.Earnings = GetFromDictionary(payItems, Earnings);
                    payEvent.Deductions = GetFromDictionary(payItems, Deductions);
                    payEvent.Taxes = GetFromDictionary(payItems, Taxes);
                    payEvent.SuperExpenses = GetFromDictionary(payItems, SuperExpenses);
                    payEvent.SuperDeductions = GetFromDictionary(payItems, SuperDeductions);

                    payEventModels.Add(payEvent);
                }
            });                                          
            return payEventModels;
        }
        
        /// <summary>
        /// Builds the full category catalogue with zero amounts, separate from any pay event. Each
        /// category is placed in a bucket by its type.
        /// </summary>
        public PayrollCategories MapCategories(IDictionary<int, IPayrollCategoryProjection> payrollCategoryProjections)
        {
            var stpCategories = new PayrollCategories();

            // The associated tax category ids are worked out once over all categories, then reused
            // in every per-category tax exemption check below.
            var associatedTaxPayrollCategoryIds = _stpPayloadCategoryMapper.GetAssociatedTaxPayrollCategoryIds(payrollCategoryProjections.Values.ToList())
                                                                          .ToList();

            foreach (var projection in payrollCategoryProjections.Values)
            {
                // Calculated categories and rules are never sent as STP categories.
                if (projection.Type == PayrollCategoryType.CalculatedCategories || projection.Type == PayrollCategoryType.Rules)
                {
                    continue;
                }

                var isTaxExempt = _stpPayloadCategoryMapper.IsPayrollCategoryTaxExempt(projection.Id, projection.Type, associatedTaxPayrollCategoryIds);

                var stpCategory = new PayItem
                {
                    EntityId = projection.Id,
                    Name = projection.Description,
                    StpCategory = projection.StpCategory.ToString(),
                    Stp2Category = projection.Stp2Category.ToString(),
                    BackFillYear = projection.BackFillYear,
                    Amount = 0.00m,
                    YtdAmount = 0.00m,
                    IsTaxExempt = isTaxExempt
                };

                // Types with no case here are left out without notice. Superannuation and
                // SuperannuationDeductions both go to SuperDeductions, while SuperExpense has its
                // own bucket.
                switch (projection.Type)
                {
                    case PayrollCategoryType.StandardEarningsAndExpenses:
                        stpCategories.Earnings.Add(stpCategory);
                        break;
                    case PayrollCategoryType.Deductions:
                        stpCategories.Deductions.Add(stpCategory);
                        break;
                    case PayrollCategoryType.Taxes:
                        stpCategories.Taxes.Add(stpCategory);
                        break;
                    case PayrollCategoryType.Superannuation:
                    case PayrollCategoryType.SuperannuationDeductions:
                        stpCategories.SuperDeductions.Add(stpCategory);
                        break;
                    case PayrollCategoryType.SuperExpense:
                        stpCategories.SuperExpenses.Add(stpCategory);
                        break;                    
                }
            }

            return stpCategories;

        }

        private static IList<PayItem> GetFromDictionary(IDictionary<string, IList<PayItem>> dictionary, string key)
        {
            // TryGetValue sets result to null when the key is absent, so a missing bucket returns
            // null.
            dictionary.TryGetValue(key, out IList<PayItem> result);
            return result;
        }

      
    }
    
}
