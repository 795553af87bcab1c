/*
 * Checks the payroll services end to end against one in-memory company: a salaried employee (Ana)
 * and an hourly employee (Ben), each with standard pay, and the wage, deduction, tax, super and
 * leave categories those lines use. The helpers build projection records through Make initializers
 * and gather them into a list, which Tree or Scope turns into a context. A service then runs
 * against that context, and the tests read back the business operations it queued under the tree.
 * Most tests reuse Company or PostingCompany. The later ones drive the engine's single-line
 * calculators directly with a one-line Template. Every expected amount comes from the weekly tax
 * scale in TaxTable and the category rules in Categories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ServiceModel.Serialization;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.PayrollEngine;
using VALNEVIK.JalviBex.PayrollEngine.TaxCalculation;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>
    /// Each test builds its own records and context, so no state carries from one test to the next.
    /// </summary>
    public class PayRunTests
    {
        // Payroll categories.
        private const int Salary = 1, Hourly = 2, Union = 3, Payg = 4, SuperGuarantee = 5, AnnualLeave = 6, LeavePay = 7;
        // Employees (cards) and their payroll details.
        private const int Ana = 11, Ben = 12, AnaDetails = 51, BenDetails = 52, TaxFreeThreshold = 1;
        // Accounts: a category's account is 200 + its id.
        private const int WagesExpense = 601, SuperExpenseAccount = 610, ChequeClearing = 700, CashClearing = 701, ElectronicClearing = 702;

        /// <summary>
        /// Every pay run and run parameter is dated from this value, and each pay period is the
        /// seven days ending on it.
        /// </summary>
        private static readonly DateTime PaymentDate = new DateTime(2026, 10, 9);

        /// <summary>
        /// The category's posting account is always 200 plus its id, which PostingCompany relies on
        /// when it creates the matching accounts. The optional fill runs last, so it can override
        /// the id, type or account.
        /// </summary>
        private static IPayrollCategoryProjection Category(int id, PayrollCategoryType type, Action<dynamic> fill = null) =>
            Make<IPayrollCategoryProjection>(a => { a.Id = id; a.Type = type; a.AccountId = 200 + id; fill?.Invoke(a); });

        /// <summary>
        /// Gives the List&lt;int&gt; that the category's associated and linked category id
        /// properties are assigned.
        /// </summary>
        private static List<int> Ids(params int[] ids) => ids.ToList();

        /// <summary>The ATO's weekly scale 2 (tax-free threshold claimed) from 1 July 2024.</summary>
        private static ITaxTableProjection TaxTable()
        {
            // Each row holds low end, high end, rate a and subtraction b. The tax on weekly
            // earnings x is a·x − b. For example, $980 is treated as x = 980.99, which falls in
            // the 865–1282 row: 0.3227 × 980.99 − 180.0385 = 136.53, rounded to $137.
            var rows = new[,]
            {
                { 0m, 361m, 0m, 0m }, { 361m, 500m, 0.16m, 57.8462m }, { 500m, 625m, 0.26m, 107.8462m }, { 625m, 721m, 0.18m, 57.8462m },
                { 721m, 865m, 0.189m, 64.3365m }, { 865m, 1282m, 0.3227m, 180.0385m }, { 1282m, 2596m, 0.32m, 176.5769m },
                { 2596m, 3653m, 0.39m, 358.3077m }, { 3653m, 999999m, 0.47m, 650.6154m },
            };
            // The table's id is TaxFreeThreshold, which Details stores as each employee's
            // TaxTableId, so the service can find this table.
            return Make<ITaxTableProjection>(t =>
            {
                t.Id = TaxFreeThreshold;
                t.Description = "Tax-free threshold claimed";
                for (var i = 0; i < rows.GetLength(0); i++)
                {
                    // This copies i, because the lambda below captures it. A for-loop variable is
                    // shared across iterations, so a deferred call would otherwise see the final
                    // index and go past the array.
                    var row = i;
                    t.Lines.Add(Make<ITaxTableLineProjection>(l => { l.LowEnd = rows[row, 0]; l.HighEnd = rows[row, 1]; l.TaxRate = rows[row, 2]; l.TaxAmount = rows[row, 3]; }));
                }
            });
        }

        /// <summary>
        /// Union, PAYG, super and leave are all percentage-based (basis 1) over the listed wage
        /// categories. PAYG also lists Union, and the tests show the tax is then worked on gross
        /// less the union fee.
        /// </summary>
        private static IEnumerable<IPayrollCategoryProjection> Categories() => new[]
        {
            Category(Salary, PayrollCategoryType.Wage, a => a.WageType = WagePayrollCategoryType.Ordinary),
            Category(Hourly, PayrollCategoryType.Wage, a => { a.WageType = WagePayrollCategoryType.Hourly; a.PayRateMultiplier = 1m; }),
            Category(LeavePay, PayrollCategoryType.Wage, a => { a.WageType = WagePayrollCategoryType.Hourly; a.PayRateMultiplier = 1m; }),
            Category(Union, PayrollCategoryType.Deduction, a => { a.CalculationBasis = 1; a.CalculationPercentage = 2m; a.AssociatedCalculationPayrollCategoryIds = Ids(Salary, Hourly, LeavePay); }),
            Category(Payg, PayrollCategoryType.Tax, a => a.AssociatedCalculationPayrollCategoryIds = Ids(Salary, Hourly, LeavePay, Union)),
            Category(SuperGuarantee, PayrollCategoryType.SuperannuationExpense, a =>
            {
                // The super expense is posted to its own expense account, while the liability uses
                // the category account (205). The journal in the processing test shows both.
                a.ExpenseAccountId = SuperExpenseAccount;
                a.CalculationBasis = 1;
                a.CalculationPercentage = 12m;
                a.AssociatedCalculationPayrollCategoryIds = Ids(Salary, Hourly, LeavePay);
            }),
            // Annual leave accrues on hours worked and is paid out as leave pay.
            Category(AnnualLeave, PayrollCategoryType.Entitlement, a =>
            {
                a.CalculationBasis = 1;
                // This percentage is of hours, not dollars. For a 38-hour week: 38 × 7.6923% =
                // 2.923 hours of leave accrued.
                a.CalculationPercentage = 7.6923m;
                a.AssociatedCalculationPayrollCategoryIds = Ids(Salary, Hourly);
                // Linking LeavePay makes the service mark leave-pay hourly lines with AnnualLeave
                // as their entitlement, as the second of Ben's hourly lines shows.
                a.LinkedHourlyWagesPayrollCategoryIds = Ids(LeavePay);
            }),
        };

        /// <summary>
        /// Name holds the last name and Name2 the first. The processing test reads these back as
        /// the pay's last and first names.
        /// </summary>
        private static IEmployeeProjection Employee(int id, string first, string last, PaymentMethodEmployee method) =>
            Make<IEmployeeProjection>(e => { e.Id = id; e.IsVisible = true; e.IsIndividual = true; e.Name = last; e.Name2 = first; e.EmployeePaymentMethod = method; });

        /// <summary>
        /// The shared defaults are weekly pay, 38 hours, the tax-free-threshold table, the wages
        /// expense account and emailed payslips. fill runs after them and may override any of them.
        /// The standard pay lines are added last, in the order given.
        /// </summary>
        private static IEmployeePayrollDetailProjection Details(int id, IEmployeeProjection employee, Action<dynamic> fill, params IEmployeePayrollDetailsLineBase[] standardPay) =>
            Make<IEmployeePayrollDetailProjection>(d =>
            {
                d.Id = id;
                d.EmployeeId = employee.Id;
                d.Employee = employee;
                d.PayFrequency = FrequencyOfPay.Weekly;
                d.WeeklyPayPeriodHours = 38m;
                d.TaxTableId = TaxFreeThreshold;
                d.WagesExpenseAccountId = WagesExpense;
                d.PaySlipDelivery = PaySlipDeliveryOptions.Email;
                fill(d);
                foreach (var line in standardPay)
                {
                    d.StandardPay.Add(line);
                }
            });

        /// <summary>
        /// A fresh set is built on each call, so each employee's standard pay owns separate tax,
        /// leave and super line instances.
        /// </summary>
        private static IEmployeePayrollDetailsLineBase[] CalculatedLines() => new IEmployeePayrollDetailsLineBase[]
        {
            Make<IEmployeePayrollDetailsTaxLine>(a => a.TaxPayrollCategoryId = Payg),
            Make<IEmployeePayrollDetailsEntitlementLine>(a => a.EntitlementPayrollCategoryId = AnnualLeave),
            Make<IEmployeePayrollDetailsSuperannuationExpenseLine>(a => a.SuperannuationExpensePayrollCategoryId = SuperGuarantee),
        };

        /// <summary>
        /// Ana: a weekly salary of $1,000 ($52,000 a year) less 2% union fees, paid by direct credit.
        /// Ben: 38 hours a week at $30, paid by cheque.
        /// </summary>
        private static List<object> Company()
        {
            // DirectCredit and Cheque decide which clearing account each pay is posted to once
            // linked accounts exist.
            var ana = Employee(Ana, "Ana", "Nguyen", PaymentMethodEmployee.DirectCredit);
            var ben = Employee(Ben, "Ben", "Okafor", PaymentMethodEmployee.Cheque);
            // Ana's details come first. The processing test reads records[0] as her details, so
            // this order matters.
            var records = new List<object>
            {
                Details(AnaDetails, ana, d => { d.PayBasis = EmployeePayBasis.Salary; d.AnnualSalary = 52000m; },
                    new[]
                    {
                        Make<IEmployeePayrollDetailsWagesLine>(a => { a.WagesPayrollCategoryId = Salary; a.Amount = 1000m; }),
                        (IEmployeePayrollDetailsLineBase)Make<IEmployeePayrollDetailsDeductionLine>(a => a.DeductionPayrollCategoryId = Union),
                    }.Concat(CalculatedLines()).ToArray()),
                Details(BenDetails, ben, d => { d.PayBasis = EmployeePayBasis.Hourly; d.HourlyRate = 30m; },
                    new[]
                    {
                        Make<IEmployeePayrollDetailsHourlyWagesLine>(a => { a.HourlyWagesPayrollCategoryId = Hourly; a.Hours = 38m; a.Amount = 1140m; }),
                        Make<IEmployeePayrollDetailsHourlyWagesLine>(a => { a.HourlyWagesPayrollCategoryId = LeavePay; a.Hours = 0m; a.Amount = 0m; }),
                    }.Concat(CalculatedLines()).ToArray()),
                Make<IPayrollSettingsProjection>(a => { a.CurrentYear = 2027; a.DefaultSalaryWagesPayrollCategoryId = Salary; a.DefaultHourlyWagesPayrollCategoryId = Hourly; }),
                Make<IUserPreferencesProjection>(a => a.DefaultChequeAlreadyPrinted = false),
                TaxTable(),
            };
            // The categories are added after the other records. The tests find every record by
            // type, never by position, except for records[0].
            records.AddRange(Categories());
            return records;
        }

        /// <summary>
        /// periods is the number of pay periods the run covers. The tax, deduction and entitlement
        /// tests show per-period amounts multiplied by it, such as two weekly periods of $980 taxed
        /// at $137 each for $274.
        /// </summary>
        private static IPayRun PayRun(decimal periods = 1m) => Make<IPayRun>(p =>
        {
            p.PaymentDate = PaymentDate;
            p.PayPeriodStart = PaymentDate.AddDays(-6);
            p.PayPeriodEnd = PaymentDate;
            p.StandardPayPeriod = periods;
            p.PaymentFrequency = EmployeePaymentFrequency.Weekly;
            p.IncludeStandardPay = true;
        });

        /// <summary>
        /// Reads only the direct children of the tree and ignores deeper descendants. Ops below
        /// collects every level.
        /// </summary>
        private static IEnumerable<T> Items<T>(Tree<IBusinessOperation> tree) where T : IBusinessOperation =>
            tree.Children.Select(c => c.Item).OfType<T>();

        /// <summary>
        /// Single throws unless the template has exactly one line of that type, so the assertion
        /// also checks there are no duplicates.
        /// </summary>
        private static decimal Amount<TLine>(IEmployeePaymentTemplate template) where TLine : IEmployeePaymentTemplateFinancialLine =>
            template.Lines.OfType<TLine>().Single().Amount.Value;

        /// <summary>
        /// Stores a serialized document the way a saved draft holds it: UTF-8 bytes,
        /// gzip-compressed, then Base64.
        /// </summary>
        private static string Compress(string text)
        {
            var output = new MemoryStream();
            // ToArray must come after this block, because disposing the gzip stream writes its
            // final block. MemoryStream.ToArray still works once the stream is closed.
            using (var gzip = new GZipStream(output, CompressionMode.Compress))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                gzip.Write(bytes, 0, bytes.Length);
            }

            return Convert.ToBase64String(output.ToArray());
        }

        // Job 1: a weekly pay run takes both weekly employees; payroll setup without linked accounts is reported.
        [Fact]
        public void InitializePayRun_adds_the_pay_run_its_parameters_and_one_payroll_detail_per_employee()
        {
            // Company has no accounts or linked account settings. CheckPayrollLoaded at the end
            // therefore reports the missing links.
            var context = Tree(Company().ToArray());
            var parameters = Make<IPayRunParameters>(p =>
            {
                p.PaymentDate = PaymentDate;
                p.PayPeriodStart = PaymentDate.AddDays(-6);
                p.PayPeriodEnd = PaymentDate;
                p.Filter = Make<IPayRunFilter>(f =>
                {
                    f.PaymentFrequency = EmployeePaymentFrequency.Weekly;
                    f.EmploymentType = PayrollEmploymentType.Any;
                    f.EmploymentStatus = PayrollEmploymentStatus.Any;
                });
                p.LeaveInAdvance = Make<IPayRunLeaveInAdvance>(l => l.StandardPayPeriod = 1m);
            });

            // InitializePayRun adds the root, a pay run node holding the run and its parameters,
            // and a detail operation for each matching employee.
            var service = new PayRunService();
            service.InitializePayRun(context, parameters);

            Assert.Single(Items<RootPayRunOperation>(context));
            var payRunNode = context.Children.Single(c => c.Item is PayRunOperation);
            var payRun = ((PayRunOperation)payRunNode.Item).PayRun;
            // The run's fields are compared as one array, so a single assertion reports every
            // mismatched field.
            Assert.Equal(new object[] { PaymentDate, PaymentDate.AddDays(-6), 1m, EmployeePaymentFrequency.Weekly, true },
                         new object[] { payRun.PaymentDate, payRun.PayPeriodStart, payRun.StandardPayPeriod, payRun.PaymentFrequency, payRun.IncludeStandardPay });
            Assert.Same(parameters, Assert.IsType<PayRunParametersOperation>(payRunNode.Children.Single().Item).PayRunParameters);
            // The ids are sorted because the test only requires both weekly employees to be
            // included, in any order.
            Assert.Equal(new[] { Ana, Ben }, Items<EmployeePayrollDetailOperation>(context).Select(o => o.EmployeePayrollDetail.EmployeeId).OrderBy(a => a));
            Assert.Equal(PayrollSetupStatus.MissingDefaultPayrollLinkedAccounts, service.CheckPayrollLoaded(context));
        }

        // Job 2: each employee's pay worked out from their standard pay, then again after Ben's leave hours change.
        [Fact]
        public void GetEmployeePaymentTemplates_calculates_each_pay_and_RecalculateHours_follows_an_edited_line()
        {
            // An empty timesheet list means each pay comes from standard pay alone.
            var context = Tree(Company().ToArray());
            var payRun = PayRun();
            var service = new PayRunTemplateService();

            service.GetEmployeePaymentTemplates(context, payRun, new List<ITimesheetEntryCalculationProjection>());

            // Templates are keyed by employee id, so each employee can be checked without relying
            // on the order the operations were added.
            var templates = Items<PayRunEmployeeTemplateOperation>(context).Select(o => o.EmployeePaymentTemplate).ToDictionary(t => t.EmployeeId);
            var ana = templates[Ana];
            // 2% of $1,000 is withheld as union fees; tax on the $980 left is $137 (scale 2, weekly).
            Assert.Equal(new[] { 1000m, 20m, 137m, 120m }, new[]
            {
                Amount<IEmployeePaymentTemplateLine>(ana), Amount<IEmployeePaymentTemplateDeductionLine>(ana),
                Amount<IEmployeePaymentTemplateTaxLine>(ana), Amount<IEmployeePaymentTemplateSuperannuationExpenseLine>(ana),
            });
            // This is the 38 weekly hours at 7.6923%. Entitlements count the salary line's period
            // hours.
            Assert.Equal(2.923m, ana.Lines.OfType<IEmployeePaymentTemplateEntitlementLine>().Single().Hours);
            // Net = 1000 − 20 union − 137 tax = 843. The employer super of 120 does not reduce net
            // pay.
            Assert.Equal(843m, ana.CalculatedNetAmount());
            // The Email delivery option set in Details appears on the template as the Email
            // action.
            Assert.Equal(DocumentAction.Email, ana.DeliveryStatus);

            var ben = templates[Ben];
            // The hourly lines keep the standard pay order: first the Hourly line, then the
            // LeavePay line.
            var hours = ben.Lines.OfType<IEmployeePaymentTemplateHourlyWagesLine>().ToList();
            // The rate of 30 comes from the employee's HourlyRate and the Hourly multiplier of 1.
            // Only the leave-pay line carries the linked entitlement.
            Assert.Equal(new object[] { 38m, 1140m, 30m, null }, new object[] { hours[0].Hours, hours[0].Amount.Value, hours[0].Rate, hours[0].EntitlementPayrollCategoryId });
            Assert.Equal(new object[] { 0m, 0m, AnnualLeave }, new object[] { hours[1].Hours, hours[1].Amount.Value, hours[1].EntitlementPayrollCategoryId });
            // Ben has no union deduction, so tax is on the full $1,140: 0.3227 × 1140.99 −
            // 180.0385 = 188.16, rounded to 188. Super is 12% of 1140 = 136.80.
            Assert.Equal(new[] { 188m, 136.80m }, new[] { Amount<IEmployeePaymentTemplateTaxLine>(ben), Amount<IEmployeePaymentTemplateSuperannuationExpenseLine>(ben) });

            // Ben takes 8 hours of leave: tax and super follow the leave pay, the accrual (on hours worked) does not.
            hours[1].Hours = 8m;
            // RecalculateHours is handed the edited line and recomputes its amount before
            // recomputing the lines that depend on it.
            service.RecalculateHours(context, payRun, ben, new List<ITimesheetEntryCalculationProjection>(), hours[1]);

            // 8 hours × $30 = 240 of leave pay, so gross is 1380. Tax falls in the 1282–2596 row:
            // 0.32 × 1380.99 − 176.5769 = 265.34, rounded to 265. Super is 12% of 1380 = 165.60.
            Assert.Equal(new[] { 240m, 265m, 165.60m }, new[] { hours[1].Amount.Value, Amount<IEmployeePaymentTemplateTaxLine>(ben), Amount<IEmployeePaymentTemplateSuperannuationExpenseLine>(ben) });
            // AnnualLeave accrues only on Salary and Hourly, so the 8 leave hours leave the
            // accrual at 38 × 7.6923% = 2.923.
            Assert.Equal(2.923m, ben.Lines.OfType<IEmployeePaymentTemplateEntitlementLine>().Single().Hours);
            // Net = 1380 − 265 = 1115.
            Assert.Equal(1115m, ben.CalculatedNetAmount());
        }

        // Net pay rounded down to a multiple of the setting's cents: the tax line takes the difference.
        [Theory]
        [InlineData(500, 140, 840)]
        [InlineData(10, 137, 843)]
        public void GetEmployeePaymentTemplates_rounds_net_pay_down_through_the_tax_line(int roundNetPay, decimal tax, decimal net)
        {
            // The setting is changed on the record before Tree is built, so the service reads the
            // changed value.
            var records = Company();
            ((dynamic)records.OfType<IPayrollSettingsProjection>().Single()).RoundNetPay = roundNetPay;
            var context = Tree(records.ToArray());

            new PayRunTemplateService().GetEmployeePaymentTemplates(context, PayRun(), new List<ITimesheetEntryCalculationProjection>());

            // Only the salaried employee is checked. Before rounding, their net pay is 843 with
            // $137 tax.
            var ana = Items<PayRunEmployeeTemplateOperation>(context).Select(o => o.EmployeePaymentTemplate).Single(t => t.EmployeeId == Ana);
            // With RoundNetPay 500 (cents), 843 rounds down to 840 and tax rises by 3 to 140. With
            // 10 cents, 843 is already a multiple, so tax and net are unchanged.
            Assert.Equal((tax, net), (Amount<IEmployeePaymentTemplateTaxLine>(ana), ana.CalculatedNetAmount()));
        }

        // Without a tax line the default salary line (Ana), failing that the default hourly line (Ben), takes the rounding to $11.
        [Fact]
        public void GetEmployeePaymentTemplates_without_a_tax_line_rounds_net_pay_through_the_default_wages_line()
        {
            // A rounding step of 1100 cents means net pay must be a multiple of $11.
            var records = Company();
            ((dynamic)records.OfType<IPayrollSettingsProjection>().Single()).RoundNetPay = 1100;
            foreach (var details in records.OfType<IEmployeePayrollDetailProjection>())
            {
                // This removes the tax line from each employee's standard pay, so the rounding has
                // to fall on a wages line instead.
                details.StandardPay.Remove(details.StandardPay.OfType<IEmployeePayrollDetailsTaxLine>().Single());
            }

            // The tree is built after the edits, so the templates never include a tax line.
            var context = Tree(records.ToArray());

            new PayRunTemplateService().GetEmployeePaymentTemplates(context, PayRun(), new List<ITimesheetEntryCalculationProjection>());

            var templates = Items<PayRunEmployeeTemplateOperation>(context).Select(o => o.EmployeePaymentTemplate).ToDictionary(t => t.EmployeeId);
            // Ana's net before rounding is 1000 − 20 = 980. The nearest multiple of 11 below it is
            // 979, so the salary line drops by 1 to 999.
            Assert.Equal((999m, 979m), (Amount<IEmployeePaymentTemplateLine>(templates[Ana]), templates[Ana].CalculatedNetAmount()));
            // Ben has no default salary line, so the default hourly line takes the difference:
            // 1140 rounds down to 1133 (103 × 11).
            Assert.Equal(1133m, templates[Ben].CalculatedNetAmount());
        }

        // A pay run from timesheets only: Ben's standard hours are booked to job 9, but only his 5 timesheet hours are paid, so only they go to the job.
        [Fact]
        public void GetEmployeePaymentTemplates_without_standard_pay_allocates_only_the_timesheet_amount_to_the_standard_job()
        {
            // The job id only has to match between the standard pay line and the timesheet entry.
            const int Job = 9;
            var records = Company();
            var benDetails = records.OfType<IEmployeePayrollDetailProjection>().Single(d => d.EmployeeId == Ben);
            ((dynamic)benDetails.StandardPay.OfType<IEmployeePayrollDetailsHourlyWagesLine>().First()).JobId = Job;
            var context = Tree(records.ToArray());
            var payRun = PayRun();
            // With standard pay excluded, the only hours paid are those in the timesheet list.
            payRun.IncludeStandardPay = false;
            var timesheet = Make<ITimesheetEntryCalculationProjection>(t => { t.EmployeeId = Ben; t.HourlyWagesPayrollCategoryId = Hourly; t.Hours = 5m; t.JobId = Job; });

            new PayRunTemplateService().GetEmployeePaymentTemplates(context, payRun, new List<ITimesheetEntryCalculationProjection> { timesheet });

            var ben = Items<PayRunEmployeeTemplateOperation>(context).Select(o => o.EmployeePaymentTemplate).Single(t => t.EmployeeId == Ben);
            var line = ben.Lines.OfType<IEmployeePaymentTemplateHourlyWagesLine>().First();
            // 5 timesheet hours × $30 = 150. The job allocation holds that same 150, not the 38
            // standard hours' 1140.
            Assert.Equal((150m, (Job, 150m)), (line.Amount.Value, line.JobAllocationList.Select(a => (a.JobId, a.Amount.Value)).Single()));
        }

        /// <summary>
        /// Combines both preference projections into one record, so a single Make instance can be
        /// found under either interface.
        /// </summary>
        public interface IPreferencesRecord : ICompanyPreferencesValidationProjection, ICompanyPreferencesProjection { }

        /// <summary>
        /// Asset and expense accounts are debit-normal, and all other types are credit-normal. Only
        /// expense accounts are treated as profit and loss here.
        /// </summary>
        private static IAccountProjection Account(int id, AccountType type) => Make<IAccountProjection>(a =>
        {
            a.Id = id;
            a.AccountType = type;
            a.IsCredit = type != AccountType.Asset && type != AccountType.Expense;
            a.IsProfitAndLossAccount = type == AccountType.Expense;
            a.OpeningBalance = 0m;
        });

        /// <summary>
        /// Links a default account setting to an account id. Several settings may share one
        /// account, as the equity account does below.
        /// </summary>
        private static IDefaultAccountSettingValidationProjection Linked(DefaultAccountSettingType type, int account) =>
            Make<IDefaultAccountSettingValidationProjection>(a => { a.SettingType = type; a.AccountId = account; });

        /// <summary>The company with the accounts, linked accounts and financial year (2026-27) that pays are posted with.</summary>
        private static List<object> PostingCompany()
        {
            // Accounts are created for every category account (200 + id) and for the expense and
            // clearing accounts. Without them the journals would post to accounts that do not
            // exist.
            var records = Company();
            records.AddRange(new[] { 200 + Salary, 200 + Hourly, 200 + LeavePay, WagesExpense, SuperExpenseAccount }.Select(id => Account(id, AccountType.Expense)));
            records.AddRange(new[] { 200 + Union, 200 + Payg, 200 + SuperGuarantee, ChequeClearing, CashClearing, ElectronicClearing }.Select(id => Account(id, AccountType.Liability)));
            // Account 300 is the equity account that the current and retained earnings links both
            // point to.
            records.Add(Account(300, AccountType.Equity));
            records.Add(Linked(DefaultAccountSettingType.PayrollChequeClearingAccount, ChequeClearing));
            records.Add(Linked(DefaultAccountSettingType.PayrollCashClearingAccount, CashClearing));
            records.Add(Linked(DefaultAccountSettingType.PayrollETransferClearingAccount, ElectronicClearing));
            records.Add(Linked(DefaultAccountSettingType.CurrentEarnings, 300));
            records.Add(Linked(DefaultAccountSettingType.RetainedEarnings, 300));
            // The financial year runs from the seventh month and ends at fiscal month 6.
            // CurrentFiscalYear 2027 matches the payroll settings' CurrentYear.
            records.Add(Make<IAccountingPropertiesValidationProjection>(a =>
            {
                a.ConvertDate = new DateTime(2020, 7, 1);
                a.StartOfFinancialYear = new DateTime(2026, 7, 1);
                a.CurrentFiscalYear = 2027;
                a.LastFiscalMonth = 6;
            }));
            // AutoLogForCheques is set, and the processing test expects contact logs to be saved.
            records.Add(Make<IPreferencesRecord>(a => a.AutoLogForCheques = true));
            return records;
        }

        /// <summary>
        /// Flattens the whole tree depth first. Each parent comes before its own descendants, so
        /// nested operations are found wherever the service queued them.
        /// </summary>
        private static IEnumerable<IBusinessOperation> Ops(Tree<IBusinessOperation> node) =>
            node.Children.SelectMany(a => new[] { a.Item }.Concat(Ops(a)));

        // The six payroll links each have their own key beside the clearing, receivables and tax links.
        [Fact]
        public void CheckPayrollLoaded_needs_all_six_payroll_links()
        {
            // Every required payroll link is added here, all pointed at one account. The check
            // looks at which settings exist, and the one shared account does not affect the
            // result.
            var full = PostingCompany();
            full.AddRange(new[]
            {
                DefaultAccountSettingType.PayrollCash, DefaultAccountSettingType.PayrollExpense, DefaultAccountSettingType.PayrollPayableLiability,
                DefaultAccountSettingType.PAYGWithholdingsPayable, DefaultAccountSettingType.SuperannuationExpense, DefaultAccountSettingType.SuperannuationLiability,
            }.Select(t => Linked(t, WagesExpense)));
            var partial = PostingCompany();
            // Links that sound related (receivables, tax) are not counted as payroll links.
            // SuperannuationLiability alone is not enough.
            partial.AddRange(new[] { DefaultAccountSettingType.Receivables, DefaultAccountSettingType.Tax, DefaultAccountSettingType.SuperannuationLiability }.Select(t => Linked(t, WagesExpense)));

            Assert.Equal(PayrollSetupStatus.NoError, new PayRunService().CheckPayrollLoaded(Tree(full.ToArray())));
            Assert.Equal(PayrollSetupStatus.MissingDefaultPayrollLinkedAccounts, new PayRunService().CheckPayrollLoaded(Tree(partial.ToArray())));
        }

        // Job 3: both pays recorded: their journals, pay events, registers and accruals; Ana's net pay split 80/20 across her bank accounts.
        [Fact]
        public void ProcessEmployeePayments_records_each_pay_with_its_journal_registers_and_accruals()
        {
            var records = PostingCompany();
            // records[0] is Ana's payroll detail, because Company lists it first. Her employee
            // card is reached through it.
            var ana = (IEmployeeProjection)((IEmployeePayrollDetailProjection)records[0]).Employee;
            // The allocation percentages are 80 and 20, so the whole net pay is allocated.
            ana.PayAllocations.Add(1, Make<IEmployeePayAllocationProjection>(a => { a.AllocationType = AllocationType.Percentage; a.AllocationAmount = 80m; a.BankingDetails = New<IBankingDetails>(); }));
            ana.PayAllocations.Add(2, Make<IEmployeePayAllocationProjection>(a => { a.AllocationType = AllocationType.Percentage; a.AllocationAmount = 20m; a.BankingDetails = New<IBankingDetails>(); }));
            var scope = Scope(records.ToArray());
            var payRun = PayRun();
            // Templates are built in their own tree that shares the scope. The tree that
            // processing writes to therefore starts empty.
            var templates = new Tree<IBusinessOperation>(scope);
            new PayRunTemplateService().GetEmployeePaymentTemplates(templates, payRun, new List<ITimesheetEntryCalculationProjection>());
            var service = new EmployeePaymentEventService();
            var pays = Items<PayRunEmployeeTemplateOperation>(templates).Select(o =>
            {
                // The transaction number becomes the journal's event identifier. Employee 11 gives
                // PAY11, which the journal lookup below uses.
                o.EmployeePaymentTemplate.TransactionNumber = "PAY" + o.EmployeePaymentTemplate.EmployeeId;
                return service.GetNewItem(templates, payRun, o.EmployeePaymentTemplate);
            }).ToList();
            var payRunId = Guid.NewGuid();
            // These scoped values are set only after the templates and pays are built, and before
            // ProcessEmployeePayments reads them. The pay events are expected to carry this pay
            // run id.
            scope.SetScopedValue(ScopedValues.PayRunId, payRunId);
            scope.SetScopedValue(ScopedValues.NormalGrossPays, (IDictionary<int, decimal?>)new Dictionary<int, decimal?> { [Ana] = 1000m, [Ben] = 1140m });
            var context = new Tree<IBusinessOperation>(scope);

            // The last argument is passed as true, and later a flag recording that multiple
            // employees were paid is expected.
            service.ProcessEmployeePayments(context, pays, EmployeePaymentFrequency.Weekly, true);

            var ops = Ops(context).ToList();
            // Each pay is saved as its own aggregate, in the order of the pays list.
            Assert.Equal(pays, ops.OfType<SaveAggregateBusinessOperation<ISAPIEmployeePaymentEvent>>().Select(o => o.Instance));
            var anaPay = pays.Single(p => p.CardId == Ana);
            // A direct-credit pay is posted to the electronic clearing account, and the card's
            // names are copied onto the pay.
            Assert.Equal(new object[] { 843m, ElectronicClearing, "Nguyen", "Ana" }, new object[] { anaPay.Amount.Value, anaPay.AccountId, anaPay.CardLastName, anaPay.CardFirstName });
            // 843 × 80% = 674.40 and 843 × 20% = 168.60. The allocations are ordered by key so
            // that they match the 80/20 order.
            Assert.Equal(new[] { 674.40m, 168.60m }, anaPay.EmployeePaymentEventAllocations.OrderBy(a => a.Key).Select(a => a.Value.CalculatedAmount));
            // The leave pay line of Ben's standard pay paid nothing and is dropped.
            Assert.Single(pays.Single(p => p.CardId == Ben).Lines.OfType<IEmployeePaymentEventHourlyWagesLine>());

            var anaJournal = ops.OfType<SaveAggregateBusinessOperation<IJournalTransaction>>().Select(o => o.Instance).Single(j => j.EventIdentifier == "PAY11");
            Assert.Equal(SourceJournalType.NonInterfacingPaymentEvent, anaJournal.JournalType);
            // The journal balances: debits 1000 wages + 120 super expense = 1120, credits 20 + 137
            // + 120 + 843 = 1120. The lines are sorted by account, so their order does not matter.
            Assert.Equal(new[]
            {
                (200 + Salary, 1000m, false), (200 + Union, 20m, true), (200 + Payg, 137m, true),
                (200 + SuperGuarantee, 120m, true), (SuperExpenseAccount, 120m, false), (ElectronicClearing, 843m, true),
            }.OrderBy(a => a.Item1), anaJournal.JournalLines.Select(l => (l.AccountId.Value, l.Amount.Value, l.IsCredit)).OrderBy(a => a.Item1));

            // Every pay event must carry the scoped run id and the Created type.
            Assert.All(ops.OfType<EmployeePayEventBusinessOperation>(), o => Assert.Equal((payRunId, "Created"), (o.EmployeePayEvent.PayrunId, o.EmployeePayEvent.EventType)));
            // October is period 4 of the 2026-27 financial year (registers count from 0).
            Assert.Contains(ops.OfType<EmployeePayrollCategoryRegisterUpdateActivityBusinessOperation>(), o =>
                (o.EmployeePayrollDetailsId, o.PayrollCategoryId, o.PayrollCategoryType, o.FinancialYear, o.Period, o.Activity) == (AnaDetails, Payg, PayrollCategoryType.TaxCategory, 2027, 3, 137m));
            Assert.Contains(ops.OfType<EmployeePayrollCategoryRegisterUpdateActivityBusinessOperation>(), o =>
                (o.EmployeePayrollDetailsId, o.PayrollCategoryId, o.PayrollCategoryType, o.Activity) == (BenDetails, AnnualLeave, PayrollCategoryType.EntitlementCategory, 2.923m));
            // One accrual update is queued for each employee's AnnualLeave line, in the order the
            // pays were processed.
            Assert.Equal(new[] { (AnaDetails, AnnualLeave, 2027), (BenDetails, AnnualLeave, 2027) },
                ops.OfType<EmployeePayrollDetailsEntitlementAccrualUpdateBusinessOperation>().Select(o => (o.EmployeePayrollDetailsId, o.EntitlementPayrollCategoryId, o.PayrollYear)));
            // Two contact-log saves are expected in total.
            Assert.Equal(2, ops.OfType<SaveAggregateBusinessOperation<IContactLog>>().Count());
            // The filter flags are direct children of the context, which is why Items is enough
            // here.
            Assert.Equal(EmployeePaymentFrequency.Weekly, Items<PayRunSaveFilterFlagForPaymentFrequencyBusinessOperation>(context).Single().PaymentFrequency);
            Assert.True(Items<PayRunSaveFilterFlagForMultipleEmployeesBusinessOperation>(context).Single().MultipleEmployees);
        }

        // A pay dated in an earlier payroll year (June 2026, before 2027) queues a zero accrual for each entitlement category it uses.
        [Fact]
        public void A_pay_dated_in_an_earlier_payroll_year_queues_an_accrual_for_its_entitlement_categories()
        {
            // Each pay is dated a year before the payroll settings' CurrentYear.
            var scope = Scope(PostingCompany().ToArray());
            var payRun = PayRun();
            payRun.PaymentDate = new DateTime(2026, 6, 15);
            var templates = new Tree<IBusinessOperation>(scope);
            new PayRunTemplateService().GetEmployeePaymentTemplates(templates, payRun, new List<ITimesheetEntryCalculationProjection>());
            var service = new EmployeePaymentEventService();
            // Only Ben's pay is inserted. It is built from his template exactly as in the
            // processing test.
            var pay = service.GetNewItem(templates, payRun, Items<PayRunEmployeeTemplateOperation>(templates).Single(o => o.EmployeePaymentTemplate.EmployeeId == Ben).EmployeePaymentTemplate);
            var context = new Tree<IBusinessOperation>(scope);

            // InsertItem handles a single pay, with no run-level scoped values set.
            service.InsertItem(context, pay);

            // The accrual is queued for the earlier payroll year with a zero amount, one entry for
            // the single entitlement category used.
            Assert.Equal(new[] { (BenDetails, AnnualLeave, 2026, 0m) },
                Ops(context).OfType<EmployeePayrollDetailsEntitlementAccrualUpdateBusinessOperation>().Select(o => (o.EmployeePayrollDetailsId, o.EntitlementPayrollCategoryId, o.PayrollYear, o.Amount)));
        }

        // Job 6: a super payment posts its journal and marks the liabilities it pays; only a payment (not a reversal) is sent to the super service.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PaySuperannuationEventService_posts_the_payment_and_queues_its_batch(bool reversal)
        {
            const int Bank = 100;
            var records = PostingCompany();
            records.Add(Account(Bank, AccountType.Asset));
            // This sequence gives PayrollPayment event ids: prefix SP, then the number after
            // LastNumber padded to six digits. Since LastNumber is 4, the next id is SP000005.
            records.Add(Make<ISequenceNumberProjection>(a =>
            {
                a.Id = 30;
                a.EventType = (int)IdentifierSequenceEventType.PayrollPayment;
                a.Prefix = "SP";
                a.FormatSpecifier = "D6";
                a.LastNumber = 4;
                a.MaxValue = 999999L;
            }));
            // Record 31 ties a super employee entry to Ana's card. The batch's reference data is
            // expected to be keyed by this id.
            records.Add(Make<IPaySuperEmployeeProjection>(a => { a.Id = 31; a.CardId = Ana; }));
            var scope = Scope(records.ToArray());
            // The execution context is cast to its concrete type so that its configuration can be
            // replaced with the test URL.
            var execution = (VALNEVIK.Huxley.CompanyFile.ExecutionContext)scope.ExecutionContext;
            execution.Configuration = Make<IHuxleyConfigurationSettings>(c => c.LiveSuperApiUrl = "http://127.0.0.1:8080/");
            // The scoped token is expected to be copied onto the queued batch as its access token.
            scope.SetScopedValue(AuthenticationTokenScopeValues.AuthenticationToken, "token");
            scope.SetScopedValue(ScopedValues.ExistingTransactionsKey, Enumerable.Empty<IJournalTransaction>());
            var payment = Make<IPaySuperannuationEvent>(p =>
            {
                p.IsNew = true;
                p.AccountId = Bank;
                p.DateOccurred = new DateTime(2026, 10, 28);
                p.Memo = "October super";
                p.IsReversal = reversal;
                // A reversal refers to the payment event it reverses. A plain payment has none.
                p.ReversalBusinessEventId = reversal ? 40 : (int?)null;
            });
            foreach (var (line, pay, amount) in new[] { (31, 21, 120m), (32, 22, 136.80m) })
            {
                payment.Lines.Add(Make<IPaySuperannuationEventLine>(l => { l.EmployeePaymentEventLineId = line; l.EmployeePaymentEventId = pay; l.AccountId = 200 + SuperGuarantee; l.Amount = Make<IMutableAmount>(a => a.Value = amount); }));
            }

            var context = new Tree<IBusinessOperation>(scope);
            new PaySuperannuationEventService().InsertItem(context, payment);

            var ops = Ops(context).ToList();
            var journal = ops.OfType<SaveAggregateBusinessOperation<IJournalTransaction>>().Single().Instance;
            Assert.Equal((SourceJournalType.PaySuperannuation, "SP000005", "SP000005"), (journal.JournalType, payment.EventId, journal.EventIdentifier));
            // The bank is credited and the super liability debited with the combined 256.80. There
            // is one line each, in that order.
            Assert.Equal(new[] { (Bank, 256.80m, true), (200 + SuperGuarantee, 256.80m, false) }, journal.JournalLines.Select(l => (l.AccountId.Value, l.Amount.Value, l.IsCredit)));
            // The service numbers the payment's lines from 0 in the order they were added.
            Assert.Equal(new[] { 0, 1 }, payment.Lines.Select(l => l.LineNumber));
            // A payment marks each liability line paid, and a reversal marks it unpaid.
            Assert.Equal(new[] { (31, !reversal), (32, !reversal) }, ops.OfType<EmployeePaymentEventLiabilityUpdateBusinessOperation>().Select(o => (o.EmployeePaymentEventLineId, o.IsLiabilityPaid)));
            // Only a payment locks the paid pays, 21 and 22, against editing.
            Assert.Equal(reversal ? new int[0] : new[] { 21, 22 }, ops.OfType<EmployeePaymentEventIsEditableUpdateBusinessOperation>().Select(o => o.EmployeePaymentEventId));
            var batches = ops.OfType<CreateSuperBatchPaymentOperation>().ToList();
            if (reversal)
            {
                Assert.Empty(batches);
                return;
            }

            var batch = Assert.Single(batches);
            // The batch carries the payment itself together with the configured URL, the scoped
            // token and the licence's data file guid.
            Assert.Equal(new object[] { payment, "http://127.0.0.1:8080/", "token", execution.Licence.DataFileGuid },
                         new object[] { batch.PaySuperannuationEvent, batch.ApiUrl, batch.AccessToken, batch.DataFileGuid });
            Assert.Equal(Ana, batch.ReferenceData.PaySuperEmployees[31].CardId);
        }

        // Job 4: a saved draft pay run is loaded back, deleted, and replaced when a new one is saved.
        [Fact]
        public void PayRunDocumentService_loads_deletes_and_replaces_the_saved_draft()
        {
            // The same serializer and Compress steps produce both stored fields, so the service
            // must reverse them in order: Base64, then gunzip, then deserialize.
            var serializer = new JsonSerializer();
            var draft = Make<IPayRunDocument>(d => d.Id = 5);
            var stored = Make<IPayRunDocumentProjection>(p =>
            {
                p.Id = 5;
                p.ActivePayRun = Compress(serializer.Serialize(draft));
                p.ReferenceData = Compress(serializer.Serialize(New<IPayRunReferenceDataContainer>()));
            });
            var context = Tree(stored);
            // The service finds the stored draft through this scoped key rather than by searching
            // the records.
            context.SetScopedValue(PayRunDocumentService.ScopeKeyPayRunDocumentProjection, stored);
            var service = new PayRunDocumentService();

            // The calls run in order: load, then delete, then insert, all against the same
            // context.
            service.LoadPayRunDocument(context);
            service.DeletePayRunDocument(context);
            var saved = service.InsertItem(context, New<IPayRunDocument>());

            var loaded = Items<PayRunDocumentOperation>(context).Single().PayRunDocument;
            Assert.Equal(5, loaded.Id);
            Assert.NotNull(loaded.ReferenceDataContainer);
            // The delete operation is keyed by the stored draft's id, 5.
            Assert.Equal(5, Items<PayRunDocumentDeleteAggregateBusinessOperation>(context).Single().Id);
            // InsertItem returns the node it added, and that node holds the save operation.
            Assert.IsType<SaveAggregateBusinessOperation<IPayRunDocument>>(saved.Item);
            // Saving a new draft also queues, under its own node, the deletion of the existing
            // draft 5.
            Assert.Equal(5, Items<PayRunDocumentDeleteAggregateBusinessOperation>(saved).Single().Id);
        }

        // Job 5: each payroll category is added to the employee as the line its type takes.
        [Fact]
        public void AddPayrollCategories_adds_a_line_of_the_categorys_type_for_each_category()
        {
            var context = Tree(Company().ToArray());

            // The categories are added to Ana's details as deduction, tax and wage lines in the
            // order given, and the operations follow that order.
            new EmployeePayrollDetailsService().AddPayrollCategories(context, AnaDetails, new[] { Salary, Union, Payg });

            Assert.Equal(new[]
            {
                (AnaDetails, Salary, EmployeePayrollDetailsLineTypes.LabourAU),
                (AnaDetails, Union, EmployeePayrollDetailsLineTypes.DirectDeductions),
                (AnaDetails, Payg, EmployeePayrollDetailsLineTypes.LabourOnCostsTaxableValue),
            }, Items<EmployeePayrollDetailLineUpdatePayrollCategoryBusinessOperation>(context).Select(o => (o.EmployeePayrollDetailId, o.PayrollCategoryId, o.LineType)));
        }

        [Fact]
        public void AddPayrollCategories_throws_for_a_category_type_without_a_line_type()
        {
            var context = Tree(Company().ToArray());

            // Hourly is a wage category like Salary but of the hourly wage type. Adding it throws
            // instead of queuing a line.
            Assert.Throws<ArgumentOutOfRangeException>(() => new EmployeePayrollDetailsService().AddPayrollCategories(context, AnaDetails, new[] { Hourly }));
        }

        /// <summary>
        /// Keyed by employee id. The calculators look up an employee's details through this map.
        /// </summary>
        private static IDictionary<int, IEmployeePayrollDetailProjection> DetailsByEmployee() =>
            Company().OfType<IEmployeePayrollDetailProjection>().ToDictionary(d => d.EmployeeId);

        /// <summary>
        /// Builds Ben's template with one Hourly line. wages is the line amount, and hours defaults
        /// to 0 for calculators that do not use hours.
        /// </summary>
        private static IEmployeePaymentTemplate Template(decimal wages, decimal hours = 0m)
        {
            var template = Make<IEmployeePaymentTemplate>(t => t.EmployeeId = Ben);
            template.Lines.Add(Make<IEmployeePaymentTemplateHourlyWagesLine>(l => { l.HourlyWagesPayrollCategoryId = Hourly; l.Amount.Value = wages; l.Hours = hours; }));
            return template;
        }

        // Withholding by the ATO's formula: weekly x = whole dollars + 99c, a·x − b to the dollar;
        // other frequencies through their weekly equivalent; each period of a run taxed alike.
        [Theory]
        [InlineData(FrequencyOfPay.Weekly, 1960, 2, 274)]
        [InlineData(FrequencyOfPay.Fortnightly, 2000, 1, 286)]
        [InlineData(FrequencyOfPay.Monthly, 4333.33, 1, 620)]
        [InlineData(FrequencyOfPay.Quarterly, 13000, 1, 1859)]
        public void Tax_withholds_by_the_scale_of_the_employees_tax_table(FrequencyOfPay frequency, decimal earnings, int periods, decimal expected)
        {
            // Only the pay frequency is set, and only it and the tax table affect the result.
            var details = Make<IEmployeePayrollDetailProjection>(d => d.PayFrequency = frequency);

            // Tax is worked on the Hourly line only. Examples: 2000 a fortnight is 1000 a week,
            // taxed 0.3227 × 1000.99 − 180.0385 = 142.98, rounded to 143, then × 2 = 286. 13000 a
            // quarter is 1000 a week, 143 × 13 = 1859. 4333.33 a month × 3/13 is about 1000 a
            // week, 143 × 13/3 = 619.67, rounded to 620.
            var tax = new Tax(PayRun(periods), null, null, Ids(Hourly), TaxTable(), details, Template(earnings));

            Assert.Equal(expected, tax.CalculateAmount());
        }

        // Deductions: a fixed amount per pay period or a percentage of the associated lines, held to the category's limit.
        [Theory]
        [InlineData(0, 15, 0, PayrollCategoryLimitType.NoLimit, 0, 2, 30)]
        [InlineData(1, 10, 0, PayrollCategoryLimitType.Amount, 50, 1, 50)]
        [InlineData(1, 5, 0, PayrollCategoryLimitType.Percentage, 3, 1, 30)]
        [InlineData(1, 20, 1, PayrollCategoryLimitType.Amount, 450, 1, 150)]
        public void Deduction_is_a_fixed_amount_or_a_percentage_held_to_its_limit(int basis, decimal rate, int limitPeriod, PayrollCategoryLimitType limitType, decimal limit, int periods, decimal expected)
        {
            // Both the amount and the percentage are set from rate, and both limit fields from
            // limit. basis and limitType then decide which of them is used.
            var union = Category(Union, PayrollCategoryType.Deduction, a =>
            {
                a.CalculationBasis = basis;
                a.CalculationAmount = rate;
                a.CalculationPercentage = rate;
                a.AssociatedCalculationPayrollCategoryIds = Ids(Hourly);
                a.LimitType = limitType;
                a.LimitBasisPeriod = limitPeriod;
                a.LimitAmount = limit;
                a.LimitPercentage = limit;
            });
            // $300 was deducted earlier in the payment date's month.
            var history = new Dictionary<ulong, IEmployeePayrollCategoryRegistersProjection>
            {
                [PayrollEngine.Utility.PayrollUtility.CreateEmployeePaymentHistoryKey(BenDetails, Union)] = Make<IEmployeePayrollCategoryRegistersProjection>(r =>
                {
                    for (var month = 0; month < 12; month++)
                    {
                        var amount = month == 3 ? 300m : 0m;
                        r.Registers.Add(Make<IEmployeePayrollCategoryRegisterProjection>(g => g.Amount = amount));
                    }
                }),
            };
            var settings = Make<IPayrollSettingsProjection>(s => s.DefaultSalaryWagesPayrollCategoryId = Salary);
            // The four cases work out as follows. A fixed $15 for each of 2 periods is 30. 10% of
            // 1000 = 100, held to a $50 limit, gives 50. 5% = 50, held to 3% of 1000 = 30, gives
            // 30. 20% = 200, with a $450 monthly limit and $300 already taken this month, leaves
            // 150.
            var deduction = new Deduction(PayRun(periods), settings, DetailsByEmployee(), new Dictionary<int, IPayrollCategoryProjection> { [Union] = union }, history);

            Assert.Equal(expected, deduction.CalculateAmount(Template(1000m), Union));
        }

        // Super guarantee from 1 July 2026 stops at the ATO's annual maximum contributions base ($270,830 for 2026-27).
        [Fact]
        public void SuperannuationExpense_with_the_cap_counts_earnings_up_to_the_maximum_contributions_base()
        {
            // Categories are keyed by id, so the calculator can find SuperGuarantee's 12% rate and
            // its associated wage categories.
            var categories = Categories().ToDictionary(c => c.Id);
            var history = new Dictionary<ulong, IEmployeePayrollCategoryRegistersProjection>
            {
                [PayrollEngine.Utility.PayrollUtility.CreateEmployeePaymentHistoryKey(BenDetails, Hourly)] = Make<IEmployeePayrollCategoryRegistersProjection>(r =>
                    r.Registers.Add(Make<IEmployeePayrollCategoryRegisterProjection>(g => g.Amount = 270000m))),
            };
            // The final true enables the contributions-base cap.
            var super = new SuperannuationExpense(PayRun(), New<IPayrollSettingsProjection>(), DetailsByEmployee(), categories, history, true);

            // Only 270,830 − 270,000 = 830 of the $1,000 still counts, and 12% × 830 = 99.60.
            Assert.Equal(99.60m, super.CalculateAmount(Template(1000m), SuperGuarantee));
        }

        // Leave can accrue fixed hours per pay period, for each period of the run (a percentage of hours worked: job 2).
        [Fact]
        public void Entitlement_accrues_fixed_hours_for_each_pay_period()
        {
            var leave = Category(AnnualLeave, PayrollCategoryType.Entitlement, a =>
            {
                // Basis 0 is a fixed number of hours per period, so the template's 40 hours and
                // $1,200 do not affect the result.
                a.CalculationBasis = 0;
                a.CalculationAmount = 2.923m;
                a.AssociatedCalculationPayrollCategoryIds = Ids(Hourly);
            });
            // The run covers two periods, so the 2.923 fixed hours accrue twice: 5.846.
            var entitlement = new Entitlement(PayRun(2), null, DetailsByEmployee(), new Dictionary<int, IPayrollCategoryProjection> { [AnnualLeave] = leave }, null);

            Assert.Equal(5.846m, entitlement.CalculateHours(Template(1200m, 40m), AnnualLeave));
        }

        // An hourly category pays its own fixed rate, or a multiple of the employee's rate (a salary over the pays of a year and the hours of a pay).
        [Theory]
        [InlineData(HourlyWagesPayRate.FixedRate, 45, EmployeePayBasis.Hourly, 45)]
        [InlineData(HourlyWagesPayRate.RegularRateMultipliedBy, 1.5, EmployeePayBasis.Salary, 39.4737)]
        public void HourlyWageLineCalculation_rate_is_the_fixed_rate_or_a_multiple_of_the_regular_rate(HourlyWagesPayRate payRate, decimal value, EmployeePayBasis payBasis, decimal expected)
        {
            // The fixed rate and the multiplier are both set from value. The category's PayRate
            // decides which one is used.
            var overtime = Category(Hourly, PayrollCategoryType.Wage, a => { a.PayRate = payRate; a.FixedHourlyPayRate = value; a.PayRateMultiplier = value; });
            var details = Make<IEmployeePayrollDetailProjection>(d =>
            {
                d.PayBasis = payBasis;
                d.HourlyRate = 30m;
                d.AnnualSalary = 52000m;
                d.PayFrequency = FrequencyOfPay.Weekly;
                d.WeeklyPayPeriodHours = 38m;
            });

            // Rounded to 4 places for comparison. A salary rate is 52000 ÷ 52 pays ÷ 38 hours =
            // 26.3158, and × 1.5 = 39.4737. A fixed-rate category pays 45 whatever the employee's
            // own 30 hourly rate.
            Assert.Equal(expected, Math.Round(new HourlyWageLineCalculation(overtime, details).CalculateRate().Value, 4));
        }
    }
}
