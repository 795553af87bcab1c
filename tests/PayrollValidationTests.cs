/*
 * Tests for the payroll validators: employee payment templates, employee payment events from a pay
 * run, and new pay run parameters, each judged against an in-memory company file. Company builds
 * the base record list and takes optional actions that adjust the preferences or employee record
 * before the list is fixed. Builders such as Template, Payment and Parameters produce objects that
 * pass as built, so each test changes one property to trigger a single failure. Every validation
 * runs through Failures, which drops Success results, so an empty list means the object passed.
 * Tests assert the exact codes, and often the order, severity and property name of each failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Validators;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;
using Ref = VALNEVIK.JalviBex.BusinessLayer.Resources.Reference.ValidationCodes;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>
    /// Each test builds its own company list and scope, so no test depends on state left by
    /// another; only the constants and Today are shared.
    /// </summary>
    public class PayrollValidationTests
    {
        // Records of the company file that answer to more than one projection.
        public interface IPayrollCategoryRecord : IPayrollCategoryProjection, IPayrollCategoryValidationProjection { }
        /// <summary>
        /// A single payroll detail record is used both when employee 10 is looked up for payroll
        /// and when register records refer to detail id 50.
        /// </summary>
        public interface IPayrollDetailRecord : IEmployeePayrollDetailProjection, IEmployeePayrollDetailValidationProjection { }
        public interface IPayrollSettingsRecord : IPayrollSettingsProjection, IPayrollSettingsValidationProjection { }
        public interface IPreferencesRecord : ICompanyPreferencesValidationProjection, ICompanyPreferencesProjection { }

        /// <summary>
        /// The Employee id is the card every template, payment and filter points at. HeaderAccount
        /// is marked as a header, so a line that posts to it fails as not postable. ClearingAccount
        /// is both a plain account and the payroll cheque clearing default.
        /// </summary>
        private const int Employee = 10, WagesAccount = 100, TaxAccount = 101, ClearingAccount = 200, HeaderAccount = 300;
        /// <summary>
        /// Every category is added with only its id set; a test that needs a type, limit or link
        /// removes the plain record and adds a filled-in one under the same id.
        /// </summary>
        private const int Salary = 1, Tax = 2, Deduction = 3, Hourly = 4, Leave = 5, Expense = 6, SuperBefore = 7, SuperAfter = 8, SuperExpense = 9;
        /// <summary>
        /// Only DetailJob is usable on a line; HeaderJob exists but is a header, and any other id
        /// is unknown.
        /// </summary>
        private const int DetailJob = 20, HeaderJob = 21;

        /// <summary>
        /// Read once when the class is first used, so every test in a run shares the same day even
        /// if the run crosses midnight.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;
        // The payroll year (and financial year) of today: payroll year 2025 runs from 1 July 2024.
        private static readonly int ThisYear = Today.Month > 6 ? Today.Year + 1 : Today.Year;

        /// <summary>A company paying employee 10, with the payroll categories, accounts, jobs and settings the tests use.</summary>
        private static List<object> Company(Action<dynamic> preferences = null, Action<dynamic> employee = null)
        {
            // The default company that all tests start from. The financial year starts on 1 July
            // of ThisYear - 1, the same day the payroll year starts, and the conversion date lies
            // years earlier, so payments dated within the current payroll year are accepted.
            var records = new List<object>
            {
                Make<ICardValidationProjection>(a => { a.Id = Employee; a.Type = CardType.Employee; a.IsVisible = true; employee?.Invoke(a); }),
                Make<IPayrollDetailRecord>(a => { a.Id = 50; a.EmployeeId = Employee; }),
                Make<IPreferencesRecord>(a => preferences?.Invoke(a)),
                Make<IPayrollSettingsRecord>(a => { a.CurrentYear = ThisYear; a.DefaultSalaryWagesPayrollCategoryId = Salary; }),
                Make<IAccountingPropertiesValidationProjection>(a => { a.ConvertDate = new DateTime(2015, 7, 1); a.StartOfFinancialYear = new DateTime(ThisYear - 1, 7, 1); }),
                Make<IAccountValidationProjection>(a => { a.Id = HeaderAccount; a.IsHeader = true; }),
                Make<IJobValidationProjection>(a => a.Id = DetailJob),
                Make<IJobValidationProjection>(a => { a.Id = HeaderJob; a.IsHeader = true; }),
                Make<IDefaultAccountSettingValidationProjection>(a => { a.SettingType = DefaultAccountSettingType.PayrollChequeClearingAccount; a.AccountId = ClearingAccount; }),
            };
            // ClearingAccount must also exist as an ordinary account, because the default account
            // setting above names it and payments post to it.
            records.AddRange(new[] { WagesAccount, TaxAccount, ClearingAccount }.Select(id => Make<IAccountValidationProjection>(a => a.Id = id)));
            // Id 11 and id 12 are left out on purpose; tests that need them add them, and lines
            // that name 99 or 999 always point at nothing.
            records.AddRange(new[] { Salary, Tax, Deduction, Hourly, Leave, Expense, SuperBefore, SuperAfter, SuperExpense }.Select(id => Category(id)));
            // The list is returned mutable so a test can remove, add or insert records before
            // wrapping it in a scope.
            return records;
        }

        /// <summary>
        /// Builds a category under the given id; fill is optional and runs after the id is set, so
        /// it may also change the id.
        /// </summary>
        private static IPayrollCategoryRecord Category(int id, Action<dynamic> fill = null) =>
            Make<IPayrollCategoryRecord>(a => { a.Id = id; fill?.Invoke(a); });

        /// <summary>
        /// Every financial line gets its account and amount first and then the kind-specific
        /// property through fill. Unlike Category, fill is called without a null check, so callers
        /// must always pass one.
        /// </summary>
        private static TLine Line<TLine>(int account, decimal amount, Action<dynamic> fill) where TLine : class, IEmployeePaymentTemplateFinancialLine =>
            Make<TLine>(a => { a.AccountId = account; a.Amount = new AmountValue(amount); fill(a); });

        /// <summary>
        /// Uses the Salary category unless another is given; passing the same category twice is how
        /// the duplicate-category case is built.
        /// </summary>
        private static IEmployeePaymentTemplateLine SalaryLine(decimal amount, int category = Salary) =>
            Line<IEmployeePaymentTemplateLine>(WagesAccount, amount, a => a.PayrollCategoryId = category);

        /// <summary>
        /// Always posts to TaxAccount under the Tax category.
        /// </summary>
        private static IEmployeePaymentTemplateTaxLine TaxLine(decimal amount) =>
            Line<IEmployeePaymentTemplateTaxLine>(TaxAccount, amount, a => a.TaxPayrollCategoryId = Tax);

        /// <summary>
        /// Builds a cheque payment template for employee 10 from the given lines.
        /// </summary>
        private static IEmployeePaymentTemplate Template(params IEmployeePaymentTemplateLineBase[] lines)
        {
            var template = New<IEmployeePaymentTemplate>();
            template.EmployeeId = Employee;
            template.PaymentMethod = PaymentMethodEmployee.Cheque;
            // With no lines the template gets salary 1000 and tax 200, a net of 800 that passes.
            // Once any lines are given, no tax line is added, so tests that pass lines control the
            // whole net amount.
            foreach (var line in lines.Length == 0 ? new IEmployeePaymentTemplateLineBase[] { SalaryLine(1000), TaxLine(200) } : lines)
            {
                template.Lines.Add(line);
            }

            return template;
        }

        /// <summary>
        /// Validators also return Success entries, so tests compare only the failures; an empty
        /// list is a pass.
        /// </summary>
        private static List<IValidationResult> Failures(IEnumerable<IValidationResult> results) =>
            results.Where(a => a.Code != ValidationCodes.Success).ToList();

        /// <summary>
        /// Without a context a fresh default company is used; tests that change preferences,
        /// categories or scoped values build their own scope and pass it in.
        /// </summary>
        private static List<IValidationResult> ValidateTemplate(IEmployeePaymentTemplate template, IScopedDictionary context = null) =>
            Failures(new EmployeePaymentTemplateValidator().ValidateAggregate(context ?? Scope(Company().ToArray()), template));

        // Job 1: a template with its lines and allocations.
        [Theory]
        [InlineData("good", ValidationCodes.Success)]
        [InlineData("same category twice", ValidationCodes.EmployeePaymentTemplateLineHaveUniquePayrollCategoryId)]
        [InlineData("electronic without allocations", (ValidationCodes)Ref.EmployeePaymentTemplateElectronicPaymentMustHaveOneEAllocation)]
        public void EmployeePaymentTemplateValidator_passes_a_good_template_and_fails_each_fault_with_its_code(string fault, ValidationCodes expected)
        {
            // The company is built once here and passed in so the template is checked against
            // exactly this record list.
            var company = Company();
            // Salary lines of 600 and 400 share the Salary category; the tax line keeps the rest
            // of the template valid so only the duplicate fails.
            var template = fault == "same category twice" ? Template(SalaryLine(600), SalaryLine(400), TaxLine(200)) : Template();
            // The default template pays by cheque, so switching to EFT without adding allocations
            // leaves electronic payment with none to pay into.
            if (fault == "electronic without allocations")
            {
                template.PaymentMethod = PaymentMethodEmployee.EFT;
            }

            var failures = ValidateTemplate(template, Scope(company.ToArray()));

            // A Success entry maps to an empty failure list, because Failures has already removed
            // Success results.
            Assert.Equal(expected == ValidationCodes.Success ? new ValidationCodes[0] : new[] { expected }, failures.Select(a => a.Code));
        }

        // Job 2: one template line through the validator the map gives for its type.
        [Fact]
        public void ValidatorMapping_hourly_wages_line_validator_fails_an_unknown_payroll_category()
        {
            // Ten hours at a total of 250, on the Hourly category that exists in the company.
            var line = Line<IEmployeePaymentTemplateHourlyWagesLine>(WagesAccount, 250, a => { a.HourlyWagesPayrollCategoryId = Hourly; a.Hours = 10m; });
            // The mapping returns an untyped validator, so it is cast to the line's interface;
            // this checks the line on its own, outside any template.
            var validator = (IValidator<IEmployeePaymentTemplateHourlyWagesLine>)ValidatorMapping.GetValidator(typeof(IEmployeePaymentTemplateHourlyWagesLine));

            // Validate is called directly, not ValidateAggregate, so only this line's own rules
            // run.
            Assert.Empty(Failures(validator.Validate(Scope(Company().ToArray()), line)));

            // No category with id 99 exists, so only the category rule should fail.
            line.HourlyWagesPayrollCategoryId = 99;
            var failure = Assert.Single(Failures(validator.Validate(Scope(Company().ToArray()), line)));
            // The line is reported with the hourly-wages code, not the general line code the
            // template adds.
            Assert.Equal(ValidationCodes.WagesLineHourlyWagesPayrollCategoryMustExist, failure.Code);
            // The failure is tied to the property that holds the category id, not to the line as a
            // whole.
            Assert.Equal("HourlyWagesPayrollCategoryId", failure.PropertyName);
        }

        /// <summary>
        /// Builds a new cheque payment from the clearing account for employee 10, with salary 1000
        /// and tax 200.
        /// </summary>
        private static ISAPIEmployeePaymentEvent Payment(DateTime date)
        {
            var payment = New<ISAPIEmployeePaymentEvent>();
            // Must stay true; Payment_that_is_saved_throws shows a saved payment cannot be
            // validated at all.
            payment.IsNew = true;
            payment.AccountId = ClearingAccount;
            payment.CardId = Employee;
            payment.DateOccurred = date;
            // An event number given so the payment does not fail for lack of one; its text carries
            // no meaning here.
            payment.EventId = "000123";
            // 800 is salary 1000 less tax 200, the net that matches the two lines below.
            payment.Amount = new AmountValue(800);
            // The amounts are set through Amount.Value rather than by assigning a new AmountValue,
            // so Make must already supply an Amount object.
            payment.Lines.Add(Make<IEmployeePaymentEventLine>(a => { a.PayrollCategoryId = Salary; a.Amount.Value = 1000m; }));
            payment.Lines.Add(Make<IEmployeePaymentEventTaxLine>(a => { a.TaxPayrollCategoryId = Tax; a.Amount.Value = 200m; }));
            return payment;
        }

        /// <summary>
        /// Extra records are appended after the company records before the scope is built.
        /// </summary>
        private static List<IValidationResult> ValidatePayment(ISAPIEmployeePaymentEvent payment, params object[] more) =>
            Failures(new EmployeePaymentEventValidator().ValidateAggregate(Scope(Company().Concat(more).ToArray()), payment));

        // Job 3: an employee payment of a pay run.
        [Fact]
        public void EmployeePaymentEventValidator_passes_a_good_payment_and_fails_a_date_outside_the_payroll_year()
        {
            // Mid October of ThisYear - 1 falls inside the payroll year that started on 1 July of
            // that year, so the payment passes.
            Assert.Empty(ValidatePayment(Payment(new DateTime(ThisYear - 1, 10, 15))));

            // 1 July of ThisYear is the first day of the next payroll year, one day past the
            // current one.
            var failure = Assert.Single(ValidatePayment(Payment(new DateTime(ThisYear, 7, 1))));
            Assert.Equal(ValidationCodes.DateNotInThePayrollYear, failure.Code);
            // The failure is tied to DateOccurred, the payment date.
            Assert.Equal("DateOccurred", failure.PropertyName);
        }

        /// <summary>
        /// Builds pay run parameters for a period ending today, paid today, filtered to one
        /// employee unless employee is changed, with a standard pay period of 1.
        /// </summary>
        private static IPayRunParameters Parameters(DateTime start, DateTime end, int? employee = Employee)
        {
            var parameters = New<IPayRunParameters>();
            parameters.PaymentDate = Today;
            parameters.PayPeriodStart = start;
            parameters.PayPeriodEnd = end;
            parameters.Filter = New<IPayRunFilter>();
            // Null would leave the filter open; 99 names a card that does not exist.
            parameters.Filter.EmployeeId = employee;
            parameters.LeaveInAdvance = New<IPayRunLeaveInAdvance>();
            // 1 is the highest value that passes; the filter test shows 1.5 is over the maximum.
            parameters.LeaveInAdvance.StandardPayPeriod = 1m;
            return parameters;
        }

        /// <summary>
        /// Same shape as ValidatePayment, using the pay run parameter validator.
        /// </summary>
        private static List<IValidationResult> ValidateParameters(IPayRunParameters parameters, params object[] more) =>
            Failures(new PayRunParametersValidator().ValidateAggregate(Scope(Company().Concat(more).ToArray()), parameters));

        // Job 4: the parameters of a new pay run, with its filter and leave in advance.
        [Fact]
        public void PayRunParametersValidator_passes_good_parameters_and_fails_a_reversed_period_and_an_unknown_employee()
        {
            // A period of 14 days, from 13 days back up to today, with today as the payment date.
            Assert.Empty(ValidateParameters(Parameters(Today.AddDays(-13), Today)));

            // A period that ends the day before it starts.
            var reversed = ValidateParameters(Parameters(Today, Today.AddDays(-1)));
            // Both failures carry the same code, one for each end of the period.
            Assert.All(reversed, a => Assert.Equal(ValidationCodes.JalviBex_PayPeriodEndAfterStart, a.Code));
            // Start is reported before end here; the payment test expects the opposite order.
            Assert.Equal(new[] { "PayPeriodStart", "PayPeriodEnd" }, reversed.Select(a => a.PropertyName));

            // Only the filter's employee is wrong, so a single failure is expected.
            var unknown = Assert.Single(ValidateParameters(Parameters(Today.AddDays(-13), Today, employee: 99)));
            // Checks code and property together so a failure on another property with the same
            // code would not pass.
            Assert.Equal((ValidationCodes.CardDoesNotExist, "EmployeeId"), (unknown.Code, unknown.PropertyName));
        }

        /// <summary>
        /// Builds one template line of the named kind with the category written to the property
        /// that kind uses. An unknown kind gives an entitlement line, which has no account or
        /// amount and takes 8 hours instead.
        /// </summary>
        private static IEmployeePaymentTemplateLineBase TemplateLine(string kind, int account, int category, decimal amount = 10)
        {
            // The kind strings must match those in the InlineData of the theories that call this.
            switch (kind)
            {
                case "Line": return Line<IEmployeePaymentTemplateLine>(account, amount, a => a.PayrollCategoryId = category);
                case "Hourly": return Line<IEmployeePaymentTemplateHourlyWagesLine>(account, amount, a => a.HourlyWagesPayrollCategoryId = category);
                case "Deduction": return Line<IEmployeePaymentTemplateDeductionLine>(account, amount, a => a.DeductionPayrollCategoryId = category);
                case "Expense": return Line<IEmployeePaymentTemplateExpenseLine>(account, amount, a => a.ExpensePayrollCategoryId = category);
                case "SuperBefore": return Line<IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>(account, amount, a => a.SuperannuationDeductionBeforeTaxPayrollCategoryId = category);
                case "SuperAfter": return Line<IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>(account, amount, a => a.SuperannuationDeductionAfterTaxPayrollCategoryId = category);
                case "SuperExpense": return Line<IEmployeePaymentTemplateSuperannuationExpenseLine>(account, amount, a => a.SuperannuationExpensePayrollCategoryId = category);
                case "Tax": return Line<IEmployeePaymentTemplateTaxLine>(account, amount, a => a.TaxPayrollCategoryId = category);
                // The account and amount arguments are ignored here, which is why the account
                // checks below skip entitlements.
                default: return Make<IEmployeePaymentTemplateEntitlementLine>(a => { a.EntitlementPayrollCategoryId = category; a.Hours = 8m; });
            }
        }

        // Each line kind goes to its own validator; five of them pass their codes by number
        // (4845 ... 4877), which name the codes their siblings pass.
        [Theory]
        [InlineData("Line", ValidationCodes.LinePayrollCategoryMustExist)]
        [InlineData("Hourly", ValidationCodes.WagesLineHourlyWagesPayrollCategoryMustExist)]
        [InlineData("Deduction", ValidationCodes.DeductionLineDeductionPayrollCategoryMustExist)]
        [InlineData("Expense", ValidationCodes.ExpenseLineExpensePayrollCategoryMustExist)]
        [InlineData("SuperBefore", ValidationCodes.SuperannuationDeductionBeforeTaxLineSuperannuationDeductionBeforeTaxPayrollCategoryMustExist)]
        [InlineData("SuperAfter", ValidationCodes.SuperannuationDeductionAfterTaxLineSuperannuationDeductionAfterTaxPayrollCategoryMustExist)]
        [InlineData("SuperExpense", ValidationCodes.SuperannuationExpenseLineSuperannuationExpensePayrollCategoryMustExist)]
        [InlineData("Tax", ValidationCodes.TaxLineTaxPayrollCategoryMustExist)]
        [InlineData("Entitlement", ValidationCodes.EntitlementLineEntitlementPayrollCategoryMustExist)]
        public void Template_lines_fail_an_unknown_category_and_a_missing_or_header_account_with_their_codes(string kind, ValidationCodes unknownCategory)
        {
            // An unknown category is reported twice: first a general template code for the line,
            // then the kind's own code from its line validator.
            Assert.Equal(
                new[] { ValidationCodes.JalviBex_EmployeePaymentTemplateLinePayrollCategoryDoesNotExist, unknownCategory },
                ValidateTemplate(Template(SalaryLine(1000), TemplateLine(kind, WagesAccount, 99))).Select(a => a.Code));
            // Entitlement lines have no account, so the account checks below do not apply to them.
            if (kind == "Entitlement")
            {
                return;
            }

            // Account 999 does not exist; every kind reports it with the same wages-line code. The
            // Deduction category is used only because it exists, so no category failure is mixed
            // in.
            Assert.Equal(new[] { ValidationCodes.WagesLineAccountMustExistInCompany },
                ValidateTemplate(Template(SalaryLine(1000), TemplateLine(kind, 999, Deduction))).Select(a => a.Code));
            // The header account exists but is not postable; every kind again reports the
            // wages-line code.
            Assert.Equal(new[] { ValidationCodes.WagesLineAccountMustBePostable },
                ValidateTemplate(Template(SalaryLine(1000), TemplateLine(kind, HeaderAccount, Deduction))).Select(a => a.Code));
        }

        /// <summary>
        /// Each case adds one fault to an otherwise valid template of salary, hourly and
        /// entitlement lines. first is zero when one code is expected, and a real code when the
        /// fault is reported twice.
        /// </summary>
        [Theory]
        [InlineData("amount over the maximum", (ValidationCodes)0, ValidationCodes.AmountMustBeLessThanOrEqualToMax)]
        [InlineData("hours to four places", (ValidationCodes)0, ValidationCodes.FieldAmountExceedsMoneyFormat)]
        [InlineData("end without start", (ValidationCodes)Ref.EndDateRequiredWhenStartDateProvided, (ValidationCodes)Ref.EndDateRequiredWhenStartDateProvided)]
        [InlineData("entitlement ends before it starts", (ValidationCodes)Ref.EndDateOnOrAfterStartDate, (ValidationCodes)Ref.EndDateOnOrAfterStartDate)]
        public void Template_line_values_out_of_range_fail_with_their_codes(string fault, ValidationCodes first, ValidationCodes expected)
        {
            // Hourly and entitlement lines are cast back to their own interfaces so their hours
            // and dates can be set.
            var hourly = (IEmployeePaymentTemplateHourlyWagesLine)TemplateLine("Hourly", WagesAccount, Hourly);
            var entitlement = (IEmployeePaymentTemplateEntitlementLine)TemplateLine("Entitlement", 0, Leave);
            // 10000000000000 is over the maximum line amount; 1000 passes.
            var salary = SalaryLine(fault == "amount over the maximum" ? 10000000000000m : 1000);
            // 1.5 hours passes; 1.2345 has more decimal places than the money format allows.
            hourly.Hours = fault == "hours to four places" ? 1.2345m : 1.5m;
            if (fault == "end without start")
            {
                // An end date with no start date is reported twice with the same code.
                hourly.EndDate = Today;
            }

            if (fault == "entitlement ends before it starts")
            {
                // An end date one day before the start date is also reported twice.
                entitlement.StartDate = Today;
                entitlement.EndDate = Today.AddDays(-1);
            }

            // No tax line is included, which these cases allow.
            var codes = ValidateTemplate(Template(salary, hourly, entitlement)).Select(a => a.Code);

            // The order of codes is part of what is checked.
            Assert.Equal(first == 0 ? new[] { expected } : new[] { first, expected }, codes);
        }

        [Theory]
        [InlineData(1000, ValidationCodes.NetAmountCannotBeZero)]
        [InlineData(1200, ValidationCodes.EmploymentTerminationPaymentTotalCantBeNegative)]
        public void Template_net_pay_of_zero_or_less_warns(decimal deductions, ValidationCodes expected)
        {
            // No tax line is added, so net pay is salary less deductions: 1000 - 1000 = 0 gives
            // the zero code, and 1000 - 1200 = -200 gives the negative-total code.
            var failure = Assert.Single(ValidateTemplate(Template(SalaryLine(1000), TemplateLine("Deduction", WagesAccount, Deduction, deductions))));

            // These are warnings, not errors, and are tied to the calculated net amount rather
            // than to any line.
            Assert.Equal((expected, Severity.Warning, "CalculatedNetAmount"), (failure.Code, failure.Severity, failure.PropertyName));
        }

        /// <summary>
        /// Builds an allocation with banking details unless bsb is null; the default bank number
        /// and account details pass.
        /// </summary>
        private static IEmployeePaymentTemplateAllocation Allocation(AllocationType type, decimal amount, string bsb = "123-456")
        {
            var allocation = New<IEmployeePaymentTemplateAllocation>();
            allocation.AllocationType = type;
            allocation.AllocationAmount = amount;
            // Null bsb leaves the allocation with no banking details at all, which differs from
            // details whose bank number is empty.
            allocation.BankingDetails = bsb == null ? null : Make<VALNEVIK.Huxley.API.ValueObjects.IBankingDetails>(a => { a.BankNumber = bsb; a.ABAAccountNumber = "12345678"; a.AccountName = "J CITIZEN"; });
            return allocation;
        }

        /// <summary>
        /// second picks the second allocation: 0 or more is a percentage; -10 is a normal
        /// allocation of -10; -2 a normal allocation with no banking details; -3 one with an empty
        /// bank number; -1 a normal allocation of 100 with valid details.
        /// </summary>
        [Theory]
        [InlineData(60, 40, null, null)]
        [InlineData(60, 50, null, (ValidationCodes)Ref.EmployeePaymentTemplateTotalPercentageInvalid)]
        [InlineData(120, -1, (ValidationCodes)Ref.MaximumPercentageAmount, (ValidationCodes)Ref.EmployeePaymentTemplateTotalPercentageInvalid)]
        [InlineData(60, -10, ValidationCodes.ValueCannotBeLessThanMinimumValue, null)]
        [InlineData(60, -2, ValidationCodes.BankingDetailsFieldRequired, null)]
        [InlineData(60, -3, ValidationCodes.BankingDetailsBankNumberRequired, null)]
        public void Template_allocations_of_an_electronic_payment_are_checked(int percentage, int second, ValidationCodes? allocationCode, ValidationCodes? templateCode)
        {
            // The default template lines are kept; only the payment method and allocations change.
            var template = Template();
            template.PaymentMethod = PaymentMethodEmployee.EFT;
            // Allocations are stored under keys 1 and 2.
            template.EmployeePaymentTemplateAllocations[1] = Allocation(AllocationType.Percentage, percentage);
            template.EmployeePaymentTemplateAllocations[2] = second >= 0 ? Allocation(AllocationType.Percentage, second)
                : second == -10 ? Allocation(AllocationType.Normal, -10m)
                : Allocation(AllocationType.Normal, 100m, second == -2 ? null : second == -3 ? "" : "123-456");

            // 60 and 40 add up to 100 and pass; 60 and 50 make 110, an invalid total; 120 is over
            // the per-allocation maximum and also spoils the total.
            var codes = ValidateTemplate(template).Select(a => a.Code).ToList();

            // The template-level code is expected before the allocation-level code, and cases with
            // neither expect no failures.
            Assert.Equal(new[] { templateCode, allocationCode }.Where(a => a != null).Cast<ValidationCodes>(), codes);
        }

        // The template binds its allocations without their banking details; the allocation's own
        // validator adds them.
        [Fact]
        public void EmployeePaymentTemplateAllocationValidator_also_checks_the_banking_details()
        {
            var template = Template();
            template.PaymentMethod = PaymentMethodEmployee.EFT;
            // The bank number is grouped differently from the default the helper uses, so its
            // format is wrong, but the template check alone does not see it.
            template.EmployeePaymentTemplateAllocations[1] = Allocation(AllocationType.Percentage, 100, "12-3456");
            // The allocation validator is taken from the mapping and run on its own.
            var validator = (IAggregateValidator<IEmployeePaymentTemplateAllocation>)ValidatorMapping.GetValidator(typeof(IEmployeePaymentTemplateAllocation));

            // Passes because a single allocation of 100 percent is a valid total and the banking
            // details are not checked at this level.
            Assert.Empty(ValidateTemplate(template));
            // An empty scope is enough, because the allocation rules need no company records.
            var failure = Assert.Single(Failures(validator.ValidateAggregate(Scope(), template.EmployeePaymentTemplateAllocations[1])));
            Assert.Equal((ValidationCodes.BankNumberFormatIncorrect, "BankNumber"), (failure.Code, failure.PropertyName));
            // Without banking details the allocation's own rule reports them missing.
            var missing = Allocation(AllocationType.Percentage, 100, null);
            // The allocation validator reports missing banking details, unlike the template, which
            // never looks at them.
            Assert.Equal(ValidationCodes.BankingDetailsFieldRequired, Assert.Single(Failures(validator.ValidateAggregate(Scope(), missing))).Code);
        }

        /// <summary>
        /// Only a cheque payment is checked for a duplicate transaction number; cash with the same
        /// number passes.
        /// </summary>
        [Theory]
        [InlineData(PaymentMethodEmployee.Cheque, true)]
        [InlineData(PaymentMethodEmployee.Cash, false)]
        public void Template_transaction_number_used_on_its_clearing_account_asks_to_confirm(PaymentMethodEmployee method, bool duplicate)
        {
            // A recorded payment on the clearing account already uses transaction number CHQ1.
            var used = Make<ISAPIEmployeePaymentEvent>(a => { a.Id = 5; a.AccountId = ClearingAccount; a.EventId = "CHQ1"; });
            var template = Template();
            template.PaymentMethod = method;
            template.TransactionNumber = "CHQ1";

            // WarnDuplicateCheque must be on for the duplicate check to report anything, and the
            // used payment is appended to the company records.
            var failures = ValidateTemplate(template, Scope(Company(a => a.WarnDuplicateCheque = true).Append(used).ToArray()));

            // A duplicate asks the user to confirm rather than failing outright.
            Assert.Equal(duplicate ? new[] { (ValidationCodes.DuplicateTransactionNumbers, Severity.Confirm) } : new (ValidationCodes, Severity)[0],
                failures.Select(a => (a.Code, a.Severity)));
        }

        /// <summary>
        /// job 0 means no allocation at all; warnNoJob turns on the preference that flags lines
        /// without a job.
        /// </summary>
        [Theory]
        [InlineData(99, false, ValidationCodes.JalviBex_EmployeePaymentTemplateJobNotFound)]
        [InlineData(HeaderJob, false, ValidationCodes.EmployeePaymentTemplateFinancialLinesWithJobMustBeDetail)]
        [InlineData(0, true, (ValidationCodes)Ref.EmployeePaymentTemplateTransactionWithoutJobAssigned)]
        [InlineData(DetailJob, true, null)]
        public void Template_line_jobs_must_exist_be_detail_jobs_and_be_given_when_the_company_asks(int job, bool warnNoJob, ValidationCodes? expected)
        {
            var salary = SalaryLine(1000);
            if (job != 0)
            {
                // The job allocation goes on the salary line itself.
                salary.JobAllocationList.Add(Make<IEmployeePaymentTemplateFinancialLineJobAllocation>(a => a.JobId = job));
            }

            // The template has the salary line only, so no other line could miss a job.
            var failures = ValidateTemplate(Template(salary), Scope(Company(a => a.WarnTransactionNoJobAssigned = warnNoJob).ToArray()));

            // An unknown job, a header job and a missing job each give one code; a detail job
            // passes.
            Assert.Equal(expected == null ? new ValidationCodes[0] : new[] { expected.Value }, failures.Select(a => a.Code));
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData(Leave, false)]
        public void Template_hourly_wages_that_accrue_an_entitlement_must_name_it(int? entitlement, bool fails)
        {
            // The plain Leave category is replaced by one linked to the Hourly category, so hourly
            // wages on Hourly accrue that entitlement.
            var company = Company();
            // Removing first keeps a single Leave record, so lookups by id are not faced with two.
            company.RemoveAll(a => a is IPayrollCategoryRecord c && c.Id == Leave);
            company.Add(Category(Leave, a => a.LinkedHourlyWagesPayrollCategoryIds = new List<int> { Hourly }));
            var hourly = (IEmployeePaymentTemplateHourlyWagesLine)TemplateLine("Hourly", WagesAccount, Hourly, 300);
            // Null leaves the line without the entitlement it accrues; Leave names it.
            hourly.EntitlementPayrollCategoryId = entitlement;

            // The entitlement line for Leave is present in both cases, so only the hourly line's
            // own link is tested.
            var failures = ValidateTemplate(Template(hourly, TemplateLine("Entitlement", 0, Leave)), Scope(company.ToArray()));

            // The failure carries the hourly category id as its parameter, so the message can name
            // the line.
            Assert.Equal(fails ? new object[] { Hourly } : null, failures.SingleOrDefault(a => a.Code == ValidationCodes.JalviBex_EmployeePaymentTemplateLineHourlyWagesWithEntitlementHasNoEntitlementAssigned)?.Parameters);
            // Nothing else may fail, in either case.
            Assert.Equal(fails ? 1 : 0, failures.Count);
        }

        /// <summary>
        /// phase2 sets the company's phase-2 flag; phase2Category puts the ETP category into the
        /// phase-2 field of category 11 instead of the earlier one. Only the field matching the
        /// company's phase makes the line a termination payment.
        /// </summary>
        [Theory]
        [InlineData(false, false, null, 500, ValidationCodes.EmployeeTemplateETPCodeRequired)]
        [InlineData(false, false, 'O', 500, null)]
        [InlineData(true, false, null, 500, null)]
        [InlineData(true, true, null, 500, ValidationCodes.EmployeeTemplateETPCodeRequired)]
        [InlineData(false, false, 'O', -500, ValidationCodes.EmployeeTemplateETPAmountPositive)]
        public void Template_employment_termination_payments_need_a_reason_and_a_positive_amount(bool phase2, bool phase2Category, char? reason, int amount, ValidationCodes? expected)
        {
            // Termination payment rules apply here only because the company is STP registered.
            var company = Company(a => { a.IsStpRegistered = true; a.IsStpPhase2 = phase2; });
            // Category 11 is added only for this test; the default company has no id 11.
            company.Add(Category(11, a => { if (phase2Category) a.Stp2Category = STPCategory.ETP_OTHER; else a.StpCategory = STPCategory.ETP_OTHER; }));
            // The second salary line uses category 11 and carries the termination payment amount.
            var template = Template(SalaryLine(1000), SalaryLine(amount, 11));
            // Any non-null reason satisfies the requirement in these cases; null is what fails.
            template.EtpReason = reason;

            var failures = ValidateTemplate(template, Scope(company.ToArray()));

            // A missing reason and a negative amount are both hard errors. A phase-2 company with
            // the category only in the earlier field passes, because the line is not read as a
            // termination payment.
            Assert.Equal(expected == null ? new (ValidationCodes, Severity)[0] : new[] { (expected.Value, Severity.ErrorHard) }, failures.Select(a => (a.Code, a.Severity)));
        }

        /// <summary>A scope in which a pay run paid on the date is being built.</summary>
        private static IScopedDictionary PayRunScope(DateTime paymentDate, List<object> company)
        {
            // Builds a scope with a pay run on the given payment date, marked as being built from
            // pay run events. The limit and lump-sum tests rely on both values to switch on their
            // checks.
            var context = Scope(company.ToArray());
            var payRun = New<IPayRun>();
            payRun.PaymentDate = paymentDate;
            // The payment date of this pay run sets which month the limit checks are counted
            // against.
            context.SetScopedValue(ScopedValues.PayRun, payRun);
            context.SetScopedValue(ScopedValues.PayRunBuilderContext_PayRunEvent, true);
            return context;
        }

        // Registers hold 100 a month since July; the pay run is paid in March (the ninth month).
        [Theory]
        [InlineData(PayrollCategoryLimitType.NoLimit, 0, 0, 500, true)]
        [InlineData(PayrollCategoryLimitType.Amount, 0, 100, 100, true)]
        [InlineData(PayrollCategoryLimitType.Amount, 0, 100, 101, false)]
        [InlineData(PayrollCategoryLimitType.Percentage, 0, 10, 125, true)]
        [InlineData(PayrollCategoryLimitType.Percentage, 0, 10, 125.01, false)]
        [InlineData(PayrollCategoryLimitType.Amount, 1, 150, 50, true)]
        [InlineData(PayrollCategoryLimitType.Amount, 1, 150, 51, false)]
        [InlineData(PayrollCategoryLimitType.Amount, 2, 1000, 100, true)]
        [InlineData(PayrollCategoryLimitType.Amount, 2, 1000, 101, false)]
        public void Template_deduction_over_its_category_limit_warns_while_a_pay_run_is_built(PayrollCategoryLimitType limitType, int period, decimal limit, decimal amount, bool passes)
        {
            // The plain Deduction category is replaced by one with the limit under test.
            var company = Company();
            company.RemoveAll(a => a is IPayrollCategoryRecord c && c.Id == Deduction);
            company.Add(Category(Deduction, a =>
            {
                a.Type = PayrollCategoryType.Deduction;
                a.LimitType = limitType;
                // Period 0 checks this payment alone, 1 adds one register month of 100 and 2 adds
                // the nine months to date, as the cases show: a limit of 150 leaves 50 after 100,
                // and 1000 leaves 100 after 900.
                a.LimitBasisPeriod = period;
                // Only the limit field that matches the type is set; the other stays null.
                a.LimitAmount = limitType == PayrollCategoryLimitType.Amount ? limit : (decimal?)null;
                a.LimitPercentage = limitType == PayrollCategoryLimitType.Percentage ? limit : (decimal?)null;
            }));
            // The registers hang on payroll detail 50, the one linked to employee 10.
            company.Add(Make<IEmployeePayrollCategoryRegistersProjection>(a =>
            {
                a.EmployeePayrollDetailsId = 50;
                a.PayrollCategoryId = Deduction;
                // Twelve months of 100 each are recorded, though only the months up to the pay
                // run's month count towards the limit.
                a.Registers = Enumerable.Range(0, 12).Select(_ => Make<IEmployeePayrollCategoryRegisterProjection>(r => r.Amount = 100m)).ToList();
            }));
            // The percentage base is the 1000 salary plus the 250 hourly wages, so a 10 percent
            // limit allows exactly 125 and fails at 125.01.
            var template = Template(SalaryLine(1000), TemplateLine("Hourly", WagesAccount, Hourly, 250), TemplateLine("Deduction", WagesAccount, Deduction, amount));

            // The pay run is paid in the ninth month of its payroll year.
            var failures = ValidateTemplate(template, PayRunScope(new DateTime(2025, 3, 14), company));

            // Going over the limit is a warning, not an error.
            Assert.Equal(passes ? new (ValidationCodes, Severity)[0] : new[] { (ValidationCodes.EmployeePaymentTemplateLineAmountAboveLimit, Severity.Warning) },
                failures.Select(a => (a.Code, a.Severity)));
        }

        /// <summary>
        /// The first date is the last day before the boundary, the second the first day after it.
        /// </summary>
        [Theory]
        [InlineData("2025-06-30", 700, 500, false)]
        [InlineData("2025-06-30", 700, 0, true)]
        [InlineData("2025-06-30", 0, 0, false)]
        [InlineData("2025-07-01", 700, 0, false)]
        public void Template_lump_sum_E_under_1200_warns_before_July_2025(string paymentDate, int salary, int hourly, bool warns)
        {
            // Salary and Hourly are both recast as lump sum E categories, so their amounts add up
            // towards the total.
            var company = Company();
            company.RemoveAll(a => a is IPayrollCategoryRecord c && (c.Id == Salary || c.Id == Hourly));
            company.Add(Category(Salary, a => a.Stp2Category = STPCategory.US_LUMP_SUM_E));
            company.Add(Category(Hourly, a => a.Stp2Category = STPCategory.US_LUMP_SUM_E));
            // Category 12 is an ordinary category whose 1000 keeps the template's net pay above
            // zero.
            company.Add(Category(12));
            var template = Template(SalaryLine(salary), TemplateLine("Hourly", WagesAccount, Hourly, hourly), SalaryLine(1000, 12));

            // The warning depends on the pay run's payment date, not on today.
            var failures = ValidateTemplate(template, PayRunScope(DateTime.Parse(paymentDate), company));

            // Before the boundary, 700 + 500 = 1200 is not under the minimum and passes, 700 + 0
            // warns, and 0 + 0 passes because no lump sum is paid; after the boundary 700 passes.
            Assert.Equal(warns ? new[] { ValidationCodes.RuleCodeEmployeePaymentTemplateLumpSumETotalAmountMinimumLimitWarning } : new ValidationCodes[0], failures.Select(a => a.Code));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Template_for_an_inactive_terminated_employee_passes_only_in_an_automatic_zero_pay_run(bool automatic)
        {
            // The employee card is marked not visible; the payroll detail below then gets a
            // termination record.
            var company = Company(employee: a => a.IsVisible = false);
            ((dynamic)company.OfType<IPayrollDetailRecord>().Single()).TerminationDetailsId = 7;
            // The scope is built before the flag is set, so the flag is added to the same scope
            // the validator sees.
            var context = Scope(company.ToArray());
            context.SetScopedValue(ScopedValues.IsAutoSendingZeroPayRun, automatic);

            // The default template, which would otherwise pass.
            var failures = ValidateTemplate(Template(), context);

            // Outside an automatic zero pay run the employee fails twice: terminated, then not
            // active, in that order.
            Assert.Equal(automatic ? new ValidationCodes[0] : new[] { ValidationCodes.EmployeeTerminated, ValidationCodes.CardIsNotActive }, failures.Select(a => a.Code));
        }

        /// <summary>
        /// Builds a payment allocation with no banking details.
        /// </summary>
        private static IEmployeePaymentEventAllocation PaymentAllocation(AllocationType type, decimal amount) =>
            Make<IEmployeePaymentEventAllocation>(a => { a.AllocationType = type; a.AllocationAmount = amount; });

        /// <summary>
        /// Each case starts from a good payment and changes one thing; each expects exactly one
        /// failure with its severity.
        /// </summary>
        [Theory]
        [InlineData("electronic without allocations", ValidationCodes.ElectronicPaymentEventMissingPaymentAllocation, Severity.Error)]
        [InlineData("percentages over 100", (ValidationCodes)Ref.EmployeePaymentEventTotalPercentageInvalid, Severity.Error)]
        [InlineData("negative allocation", ValidationCodes.MinimumEmployeePaymentEventAllocationAmountBelowZero, Severity.Error)]
        [InlineData("reversal with a negative allocation", ValidationCodes.MinimumEmployeePaymentEventAllocationReversalAmountBelowZero, Severity.Error)]
        [InlineData("reversal with a positive adjustment", ValidationCodes.MinimumEmployeePaymentEventAllocationReversalAmountAboveZero, Severity.Error)]
        [InlineData("same category twice", ValidationCodes.JalviBex_EmployeePaymentEventLineListContainsSamePayrollCategory, Severity.Error)]
        [InlineData("unknown category", ValidationCodes.EmployeePaymentEventLinePayrollCategoryMustExist, Severity.Error)]
        [InlineData("unknown job", ValidationCodes.JalviBex_EmployeePaymentEventJobNotFound, Severity.Error)]
        [InlineData("no job", ValidationCodes.EmployeePaymentEventMissingJobAllocationInEmployeePaymentEvent, Severity.Confirm)]
        [InlineData("hourly wages without their entitlement", ValidationCodes.HourlyWagesLinesWithLinkedEntitlementsHaveEntitlementsAssigned, Severity.Error)]
        public void Payment_faults_fail_with_their_codes(string fault, ValidationCodes expected, Severity severity)
        {
            // The payment is dated inside the current payroll year, so the date adds no failure of
            // its own.
            var payment = Payment(new DateTime(ThisYear - 1, 10, 15));
            var more = new List<object>();
            // The preference action must be chosen before Company is built below, which is why it
            // is collected here.
            Action<dynamic> preferences = null;
            // The first line is the salary line Payment adds first.
            var salary = (IEmployeePaymentEventLine)payment.Lines[0];
            switch (fault)
            {
                // An electronic payment with no allocations.
                case "electronic without allocations": payment.PaymentMethod = PaymentMethodEmployee.EFT; break;
                case "percentages over 100":
                    // 70 and 40 add up to 110 percent.
                    payment.EmployeePaymentEventAllocations[1] = PaymentAllocation(AllocationType.Percentage, 70);
                    payment.EmployeePaymentEventAllocations[2] = PaymentAllocation(AllocationType.Percentage, 40);
                    break;
                // A normal allocation may not be negative.
                case "negative allocation": payment.EmployeePaymentEventAllocations[1] = PaymentAllocation(AllocationType.Normal, -1); break;
                case "reversal with a negative allocation":
                    // On a reversal a negative allocation gives a different, reversal-specific
                    // code.
                    payment.IsReversal = true;
                    payment.EmployeePaymentEventAllocations[1] = PaymentAllocation(AllocationType.Normal, -1);
                    break;
                case "reversal with a positive adjustment":
                    payment.IsReversal = true;
                    // A reversal may not carry a positive balance adjustment.
                    payment.EmployeePaymentEventAllocations[1] = PaymentAllocation(AllocationType.ReversalOfBalanceAdjustment, 1);
                    break;
                // A second Salary line, even for 1, repeats the category.
                case "same category twice": payment.Lines.Add(Make<IEmployeePaymentEventLine>(a => { a.PayrollCategoryId = Salary; a.Amount.Value = 1m; })); break;
                case "unknown category": salary.PayrollCategoryId = 99; break;
                // Job 99 does not exist.
                case "unknown job": salary.JobAllocationList.Add(Make<IEmployeePaymentEventFinancialLineJobAllocation>(a => a.JobId = 99)); break;
                // With the preference on, a payment whose lines have no job asks the user to
                // confirm.
                case "no job": preferences = a => a.WarnTransactionNoJobAssigned = true; break;
                case "hourly wages without their entitlement":
                    // An hourly line on the Hourly category, with an entitlement line for category
                    // 12.
                    payment.Lines.Add(Make<IEmployeePaymentEventHourlyWagesLine>(a => { a.HourlyWagesPayrollCategoryId = Hourly; a.Amount.Value = 300m; }));
                    payment.Lines.Add(Make<IEmployeePaymentEventEntitlementLine>(a => a.EntitlementPayrollCategoryId = 12));
                    // Category 12 is linked to Hourly, so the hourly line must name the
                    // entitlement it accrues; it does not.
                    more.Add(Category(12, a => a.LinkedHourlyWagesPayrollCategoryIds = new List<int> { Hourly }));
                    break;
            }

            // The company is built with the preference chosen above.
            var company = Company(preferences);
            // Extra records go in front of the company records.
            company.InsertRange(0, more);

            // The scope is built here, not through ValidatePayment, because the company list has
            // been changed.
            var failures = Failures(new EmployeePaymentEventValidator().ValidateAggregate(Scope(company.ToArray()), payment));

            // Exactly one failure, with the case's code and severity.
            Assert.Equal(new[] { (expected, severity) }, failures.Select(a => (a.Code, a.Severity)));
        }

        [Fact]
        public void Payment_pay_period_that_ends_before_it_starts_fails_on_both_dates()
        {
            // A new payment that would otherwise pass.
            var payment = Payment(new DateTime(ThisYear - 1, 10, 15));
            payment.PayPeriodStart = new DateTime(ThisYear - 1, 10, 14);
            // The period ends one day before it starts.
            payment.PayPeriodEnd = payment.PayPeriodStart.Value.AddDays(-1);

            var failures = ValidatePayment(payment);

            // Both failures share one code.
            Assert.All(failures, a => Assert.Equal(ValidationCodes.JalviBex_EmployeePaymentEventPayPeriodEndAfterStart, a.Code));
            // End is reported before start, the reverse of the pay run parameters order.
            Assert.Equal(new[] { "PayPeriodEnd", "PayPeriodStart" }, failures.Select(a => a.PropertyName));
        }

        // A saved payment cannot be validated: the bank reconciliation rule handles new events and
        // general journals only, and throws for anything else.
        [Fact]
        public void Payment_that_is_saved_throws()
        {
            var payment = Payment(new DateTime(ThisYear - 1, 10, 15));
            // Marks the payment as already saved.
            payment.IsNew = false;

            // The exception escapes the validator rather than being turned into a failure.
            Assert.Throws<NotImplementedException>(() => ValidatePayment(payment));
        }

        /// <summary>
        /// Each case sets one payment date fault and checks only that its expected code is among
        /// the failures, since one date can break several rules; the two "before the financial
        /// year" rows show one date giving two codes.
        /// </summary>
        [Theory]
        [InlineData("locked", ValidationCodes.JalviBex_PropertyValueIsInLockedPeriod, Severity.Error)]
        [InlineData("before the financial year", ValidationCodes.DateBeforeLastOrCurrFinYear, Severity.ErrorHard)]
        [InlineData("before the financial year, may back-date", ValidationCodes.DateBeforeLastFinYearOrAfterCurrentFinYear, Severity.Message)]
        [InlineData("before the financial year", ValidationCodes.JalviBex_PropertyValueInCurrentPayrollYear, Severity.Error)]
        [InlineData("before the previous financial year", ValidationCodes.DateBeforePreviousFinYear, Severity.ErrorHard)]
        [InlineData("before conversion", ValidationCodes.JalviBex_PropertyValueBeforeConversionMonth, Severity.Error)]
        [InlineData("next payroll year", ValidationCodes.DateNotInNextPayrollYearAU, Severity.Message)]
        [InlineData("tomorrow, user warned", ValidationCodes.JalviBex_DateInFuture, Severity.Warning)]
        [InlineData("earlier this year, STP", ValidationCodes.DateInPastAndFinancialYear, Severity.Message)]
        [InlineData("unrecordable", (ValidationCodes)Ref.DatetimeInvalid, Severity.Error)]
        public void PayRunParameters_payment_date_faults_are_reported(string fault, ValidationCodes expected, Severity severity)
        {
            // A good 14-day period paid today.
            var parameters = Parameters(Today.AddDays(-13), Today);
            var more = new List<object>();
            Action<dynamic> preferences = null;
            // The same day the company's financial year starts.
            var startOfYear = new DateTime(ThisYear - 1, 7, 1);
            switch (fault)
            {
                // The lock date is tomorrow, so today's payment date falls inside the locked
                // period.
                case "locked": preferences = a => { a.LockPeriods = true; a.LockDate = Today.AddDays(1); }; break;
                // One day before the financial year starts.
                case "before the financial year": parameters.PaymentDate = startOfYear.AddDays(-1); break;
                case "before the financial year, may back-date":
                    parameters.PaymentDate = startOfYear.AddDays(-1);
                    // With an administrator role the same date gives a message instead of a hard
                    // error.
                    more.Add(Make<ILoginRoleEntitlementProjection>(a => a.RoleId = (int)VALNEVIK.Huxley.Core.Security.SystemRoleId.Administrator));
                    break;
                // One day before the previous financial year starts.
                case "before the previous financial year": parameters.PaymentDate = startOfYear.AddYears(-1).AddDays(-1); break;
                // The day before the conversion date the company records carry.
                case "before conversion": parameters.PaymentDate = new DateTime(2015, 6, 30); break;
                // The first day of the next payroll year gives only a message.
                case "next payroll year": parameters.PaymentDate = new DateTime(ThisYear, 7, 1); break;
                case "tomorrow, user warned":
                    parameters.PaymentDate = Today.AddDays(1);
                    // A future date warns only when the user preference asks for it.
                    more.Add(Make<IUserPreferencesValidationProjection>(a => a.WarnBeforeRecordingPostDatedTransactions = true));
                    break;
                // For an STP registered company an earlier date in the current year gives a
                // message.
                case "earlier this year, STP": parameters.PaymentDate = startOfYear; preferences = a => a.IsStpRegistered = true; break;
                // A date centuries back, which cannot be recorded.
                case "unrecordable": parameters.PaymentDate = new DateTime(1700, 1, 1); break;
            }

            // Extra records are appended to a company built with the chosen preferences.
            var failures = Failures(new PayRunParametersValidator().ValidateAggregate(Scope(Company(preferences).Concat(more).ToArray()), parameters));

            // The code, severity and PaymentDate property must all match in one failure.
            Assert.Contains((expected, severity, "PaymentDate"), failures.Select(a => (a.Code, a.Severity, a.PropertyName)));
        }

        [Fact]
        public void The_end_of_year_window_lets_a_payment_date_pass_for_one_month_after_the_year_end()
        {
            // The date is taken from the service clock, so the test needs no fixed calendar date.
            var now = VALNEVIK.Huxley.Utilities.DateUtility.NowForServices();
            // The last day of the current month is used as the year end.
            var yearEnd = new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month));

            // Fifteen days after the year end is still inside the one-month window.
            Assert.True(DateNotInCurrentPayrollYearRule.InLastMonthOfCurrentPayrollYear(yearEnd.AddDays(15), yearEnd));
            // Nine months after the year end is outside it.
            Assert.False(DateNotInCurrentPayrollYearRule.InLastMonthOfCurrentPayrollYear(yearEnd.AddMonths(9), yearEnd));
        }

        /// <summary>
        /// Each case breaks one part of the filter or the leave in advance; the rest of the
        /// parameters pass.
        /// </summary>
        [Theory]
        [InlineData("not an employee", "EmployeeId", ValidationCodes.CardDoesNotExist)]
        [InlineData("lower-case identifier", "Identifiers", ValidationCodes.ValueDoesNotMatchRegularExpression)]
        [InlineData("unknown classification", "EmploymentClassificationIds", ValidationCodes.JalviBex_PropertyInvalid)]
        [InlineData("standard pay over one period", "StandardPayPeriod", (ValidationCodes)Ref.ValueCannotBeGreaterThanMaximumValue)]
        public void PayRunParameters_filter_and_leave_in_advance_faults_fail_with_their_codes(string fault, string property, ValidationCodes expected)
        {
            // A good period, so the dates add no failure.
            var parameters = Parameters(Today.AddDays(-13), Today);
            // An upper-case identifier passes; lower case fails the pattern.
            parameters.Filter.Identifiers = "ABC";
            // Classification 30 and custom list value 40 are added to the company below, so these
            // filters pass as set.
            parameters.Filter.EmploymentClassificationIds = new[] { 30 };
            parameters.Filter.CustomList2ValueIds = new[] { 40 };
            // Turning the card into a customer means the filter's employee is no longer found as
            // an employee.
            var company = Company(employee: a => a.Type = fault == "not an employee" ? CardType.Customer : CardType.Employee);
            company.Add(Make<IEmploymentClassificationValidationProjection>(a => a.Id = 30));
            company.Add(Make<ICustomListValueValidationProjection>(a => a.Id = 40));
            switch (fault)
            {
                case "lower-case identifier": parameters.Filter.Identifiers = "abc"; break;
                // Classification 31 does not exist, so the whole list fails.
                case "unknown classification": parameters.Filter.EmploymentClassificationIds = new[] { 30, 31 }; break;
                // 1.5 is over the maximum of one standard pay period.
                case "standard pay over one period": parameters.LeaveInAdvance.StandardPayPeriod = 1.5m; break;
            }

            // Only the one fault may fail.
            var failure = Assert.Single(Failures(new PayRunParametersValidator().ValidateAggregate(Scope(company.ToArray()), parameters)));

            // The code and the property it is reported on must both match.
            Assert.Equal((expected, property), (failure.Code, failure.PropertyName));
        }
    }
}
