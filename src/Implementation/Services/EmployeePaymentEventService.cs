/*
 * Turns employee pay run payments into business operations on a context tree and into journal
 * transactions. ProcessEmployeePayments calls InsertItems, which numbers the batch, trims and
 * date-fills each event's lines, inserts it, and attaches a pay event record under the node that
 * insert returns. OnInsertEvent extends the base insert with name, contact log, payroll category
 * register, entitlement accrual and carry-over, statement text and timesheet updates. GetNewItem
 * builds an event from a payment template and pay run, and CreateJournalTransaction posts the
 * event and its lines. Instance state is a lazily built clearing account map and a flag raised
 * whenever a pay event gets a process date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.Utilities.Collections;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.JalviBex.API.Implementation;
using VALNEVIK.Huxley.Core;


namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Per-instance state, the cached clearing account map and the process date flag, lives for the
    /// lifetime of the service object, so one instance reused across pay runs keeps both.
    /// </summary>
    public class EmployeePaymentEventService : BaseTransferEventService<ISAPIEmployeePaymentEvent>, IEmployeePaymentEventService
    {
        #region Fields

        /// <summary>
        /// Raised by CreateEmployeePayEvent whenever it writes a ProcessDate; nothing in this class
        /// lowers it again, so once true it stays true for this instance.
        /// </summary>
        bool _checkIfEmployeePayEventProcessDateIsSetForTest;
        /// <summary>
        /// Null until the first GetDefaultAccountSetting call, then filled once with the three
        /// payroll clearing accounts and reused; later changes to the default account settings are
        /// not seen by this instance.
        /// </summary>
        IDictionary<PaymentMethodEmployee, int?> _defaultAccountSettings;

        #endregion

        #region Properties

        /// <summary>
        /// Read-only view of the process date flag for derived classes.
        /// </summary>
        protected bool CheckIfEmployeePayEventProcessDateIsSetForTest { get { return _checkIfEmployeePayEventProcessDateIsSetForTest; } }
        #endregion

        /// <summary>
        /// Returns the same context it was given, with the inserted events followed by the filter
        /// flag operations added as children, so the flags come after every event in child order.
        /// </summary>
        public Tree<IBusinessOperation> ProcessEmployeePayments(Tree<IBusinessOperation> context, IEnumerable<ISAPIEmployeePaymentEvent> employeePaymentEvents,
            EmployeePaymentFrequency paymentFrequency, bool multipleEmployees)
        {

            // Inserting runs first so numbering, line clean-up and pay event creation happen
            // before any flag operation is added.
            InsertItems(context, employeePaymentEvents);

            // Ad hoc runs save no payment frequency flag; every other frequency adds one operation
            // carrying that frequency.
            if (paymentFrequency != EmployeePaymentFrequency.AdHoc)
            {
                context.AddChild(new PayRunSaveFilterFlagForPaymentFrequencyBusinessOperation(paymentFrequency));
            }
            // The multiple-employees flag is added on every call, whether true or false.
            context.AddChild(new PayRunSaveFilterFlagForMultipleEmployeesBusinessOperation(multipleEmployees));

            return context;
        }

        /// <summary>
        /// When we're inserting an event we need to add in extra fields, 
        /// which are derived from the event itself
        /// </summary>
        /// <param name="context"></param>
        /// <param name="eventToInsert"></param>
        protected override void OnInsertEvent(Tree<IBusinessOperation> context, ISAPIEmployeePaymentEvent eventToInsert)
        {
            // The base insert runs before any of the payroll-specific steps below, which all add
            // their operations after whatever the base adds.
            base.OnInsertEvent(context, eventToInsert);
            // Skipped silently when the event has no card id, whereas the register and accrual
            // steps after it throw in that case.
            AddName(context, eventToInsert);
            AddContactLogForEveryCheque(context, eventToInsert);
            // Passing false adds register activity rather than reversing it; the method adds
            // temporary zero-hour entitlement lines and removes them before returning, so the
            // accrual step after it sees the original lines.
            UpdateEmployeePayrollCategoryHistory(context, eventToInsert, false);
            // Throws ArgumentException when the event has no card id.
            UpdateEmployeePayrollDetailsEntitlementAccruals(context, eventToInsert);
            // Works only on the event's own allocations and adds no operation to the context.
            UpdateStatementText(eventToInsert);
            UpdateTimesheetsAndActivitySlips(context, eventToInsert);
            // A new PayRunDocumentService is created for each inserted event.
            DeletePayRunDocument(context);
        }

        /// <summary>
        /// Only forwards to the base class; behaviour is unchanged.
        /// </summary>
        protected override void ProcessLineCollection(ISAPIEmployeePaymentEvent accountingEvent)
        {
            base.ProcessLineCollection(accountingEvent);
        }


        /// <summary>
        /// Copies the employee's name onto the event from the payroll details entry for its card
        /// id; an event without a card id is left untouched.
        /// </summary>
        void AddName(Tree<IBusinessOperation> context, ISAPIEmployeePaymentEvent eventToInsert)
        {
            if (eventToInsert.CardId.HasValue)
            {
                // The lookup assumes every card id on an event has a payroll details entry.
                var employeeDetails = context.GetEmployeePayrollDetailsByEmployeeId()[eventToInsert.CardId.Value];
                // Individuals get Name as last name and Name2 as first name; any other card gets
                // only the company name, and the person name fields are not cleared.
                if (employeeDetails.Employee.IsIndividual)
                {
                    eventToInsert.CardLastName = employeeDetails.Employee.Name;
                    eventToInsert.CardFirstName = employeeDetails.Employee.Name2;
                }
                else
                {
                    eventToInsert.CardCompanyName = employeeDetails.Employee.CompanyName;
                }         
            }
        }

        /// <summary>
        /// Inserts all payroll category history items for any payroll category referenced by the payment event
        /// </summary>
        /// <param name="context"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public override Tree<IBusinessOperation> InsertItems(Tree<IBusinessOperation> context, IEnumerable<ISAPIEmployeePaymentEvent> items)       
        {
            // Materialised once because the list is walked twice, by the numbering step and by the
            // insert loop, and both must see the same event objects.
            var employeePaymentEvents = items.ToListWithCheck();

            // Identifiers are assigned for the whole batch before any event is inserted.
            UpdateEventIdIfNull(context, employeePaymentEvents);

            // Read once so every pay event created in this call carries the same creation date.
            var payRunProcessingTimeStamp = DateUtility.NowForServices();
            // The pay run id, adjustment flag and normal gross pays come from scoped values and
            // are shared by every event in the batch.
            var payRunId = context.GetScopedValue<ScopedValues, Guid>(ScopedValues.PayRunId);
            var isAdjustement = context.GetScopedValue<ScopedValues, bool>(ScopedValues.IsAdjustment);
            // Keyed by card id; each event below must have a card id and an entry here, or the
            // lookup fails.
            var normalGrossPays = context.GetScopedValue<ScopedValues, IDictionary<int, decimal?>>(ScopedValues.NormalGrossPays); 

            foreach (var paymentEvent in employeePaymentEvents)
            {
                // Clean-up happens before InsertItem so the inserted event, its register updates
                // and its journal lines see only the remaining lines with their filled-in dates.
                RemoveInvalidLines(paymentEvent);
                UpdateDatesOnHourlyWagesLines(paymentEvent);

                var result = InsertItem(context, paymentEvent);
                // CardId.Value throws InvalidOperationException when the event has no card id.
                var normalGrossPay = normalGrossPays[paymentEvent.CardId.Value];
                // The pay event is attached under the node returned by InsertItem, not directly
                // under the root context.
                CreateEmployeePayEvent(result, payRunProcessingTimeStamp, payRunId, isAdjustement, normalGrossPay);
            }

            return context;
        }

        /// <summary>
        /// Builds one pay event record with event type "Created" and the given run, date,
        /// adjustment flag and normal gross pay, and adds it as a child of the given node.
        /// </summary>
        protected void CreateEmployeePayEvent(Tree<IBusinessOperation> context, DateTime creationDate, Guid payrunId, bool isAdjustment, decimal? normalGrossPay)
        {
            // Both flags are read from the node passed in, which for InsertItems is the node
            // returned by the event insert.
            var testMode = context.GetScopedValue<ScopedValues, bool>(ScopedValues.IsTestMode);
            var isStpPhase2 = context.GetIsStpPhase2();
            var employeePayEvent = JalviBexDynamicType<IEmployeePayEvent>.NewInstance();
            employeePayEvent.PayrunId = payrunId;
            employeePayEvent.CreationDate = creationDate;
            employeePayEvent.EventType = "Created";
            employeePayEvent.IsAdjustment = isAdjustment;
            employeePayEvent.FinalPayNormalGrossPay = normalGrossPay;

            //Deal with is test and hybrid caller
            if (!testMode || !isStpPhase2) {
                employeePayEvent.ProcessDate = creationDate;
                _checkIfEmployeePayEventProcessDateIsSetForTest = true;
            }

            context.AddChild(new EmployeePayEventBusinessOperation(employeePayEvent));
        }

        /// <summary>
        /// Only lines with non-zero hours, negative included, are touched, and only their missing
        /// dates are filled, so a line with its own start date keeps it.
        /// </summary>
        private static void UpdateDatesOnHourlyWagesLines(IEmployeePaymentEvent paymentEvent)
        {
            foreach(var option in paymentEvent.Lines.OfType<IEmployeePaymentEventFinancialAndHourlyLine>().Where(a=> a.Hours != 0))
            {
                if(!option.StartDate.HasValue)
                {
                    // A missing start defaults to the event's pay period start, and a missing end
                    // to the pay period end.
                    option.StartDate = paymentEvent.PayPeriodStart;
                }
                
                if(!option.EndDate.HasValue)
                {
                    option.EndDate = paymentEvent.PayPeriodEnd;
                }
            }
        }

        /// <summary>
        /// Removes lines that carry nothing: a financial line without hours goes when its amount is
        /// zero, a financial-and-hourly line only when both hours and amount are zero, and an
        /// entitlement line when its hours are zero.
        /// </summary>
        private static void RemoveInvalidLines(IEmployeePaymentEvent paymentEvent)
        {
            // Example: a wage line with 8 hours and amount 0 is kept, while a deduction line with
            // amount 0 is removed.
            var invalidLines = paymentEvent.Lines.OfType<IEmployeePaymentEventFinancialLine>()
                .Select(financialLine => new { financialLine, wageLine = financialLine as IEmployeePaymentEventFinancialAndHourlyLine })
                .Where(a => a.wageLine == null ? a.financialLine.Amount.Value == decimal.Zero : a.wageLine.Hours == decimal.Zero && a.wageLine.Amount.Value == decimal.Zero)
                .Select(l=> l.financialLine)
                .ToList();

            invalidLines.ForEach(l => paymentEvent.Lines.Remove(l));

            // Entitlement lines are judged by hours alone, so any line with zero hours is removed
            // regardless of other fields.
            var invalidWageEntitlementLines = paymentEvent.Lines.OfType<IEmployeePaymentEventEntitlementLine>()
                .Where(l => l.Hours == decimal.Zero)
                .Select(l => l)
                .ToList();

            invalidWageEntitlementLines.ForEach(l => paymentEvent.Lines.Remove(l));
        }

        /// <summary>
        /// Adds entitlement accrual update operations for each entitlement category the event
        /// touches in its payroll year, then adds carry-over updates for later years when the event
        /// is back-dated.
        /// </summary>
        void UpdateEmployeePayrollDetailsEntitlementAccruals(Tree<IBusinessOperation> context, IEmployeePaymentEvent accountingEvent)
        {
            if (!accountingEvent.CardId.HasValue)
            {
                throw new ArgumentException("IEmployeePaymentEvent.CardId cannot be null.");
            }

            // The pay's payroll year comes from DateOccurred, and the current year from payroll
            // settings, or from today when there are no settings.
            var payrunYear = DateUtility.GetPayrollYear(accountingEvent.DateOccurred);
            var currentYear = CurrentPayrollYear(context);
            var employeePayrollDetailsId = GetEmployeePayrollDetailsId(context, accountingEvent);

            // Entitlement line hours per category, and hourly wage hours per linked entitlement
            // category, each as a category id to hours map.
            var entitlementsPaid = GetEntitlementsFromAccountingEvent(accountingEvent, typeof(IEmployeePaymentEventEntitlementLine));
            var hoursWorked = GetEntitlementsFromAccountingEvent(accountingEvent, typeof(IEmployeePaymentEventHourlyWagesLine));
            // A category appearing in either map is included once.
            var entitlementPayrollCategories = entitlementsPaid.Keys.Union(hoursWorked.Keys).Distinct();

            // For the current or a later payroll year every touched category gets a zero-amount
            // accrual update for that year.
            if (payrunYear >= currentYear)
            {
                entitlementPayrollCategories.ForEach(t => CheckAndAddAccrual(context, employeePayrollDetailsId, t, payrunYear));
            }
            else
            {
                // For an earlier year, the employee's existing accrual records are gathered to
                // find the earliest recorded year.
                var existingEntitlementAccruals = context.GetEmployeePayrollDetailsEntitlementAccrual()
                    .Select(x => x.Value)
                    .Where(accE => accE.EmployeePayrollDetailsId == employeePayrollDetailsId);

                // Earliest payroll year among existing records, or 0 when the employee has none.
                var balanceAdjustmentYear = existingEntitlementAccruals
                    .OrderBy(x => x.PayrollYear)
                    .Select(x => x.PayrollYear)
                    .FirstOrDefault();

                // Every category this pay touches starts at zero, as in the current-year branch.
                var entitlementPayrollCategoriesAndBalanceAdjustments = entitlementPayrollCategories
                    .ToDictionary(x => x, x => decimal.Zero);

                // Only a pay older than every recorded year is seeded from carry-over. Example:
                // pay year 2020, earliest record 2022 with category 5 carry-over 12 gives a 2020
                // update of 12 for category 5, and categories only in 2022 are added too; a pay
                // year of 2022 or later, or no records, keeps every amount at zero.
                if (balanceAdjustmentYear != default && payrunYear < balanceAdjustmentYear)
                {
                    existingEntitlementAccruals.Where(x => x.PayrollYear == balanceAdjustmentYear).ForEach(balanceAdjustment =>
                    {
                        if (entitlementPayrollCategoriesAndBalanceAdjustments.ContainsKey(balanceAdjustment.EntitlementPayrollCategoryId))
                        {
                            entitlementPayrollCategoriesAndBalanceAdjustments[balanceAdjustment.EntitlementPayrollCategoryId] = balanceAdjustment.CarryOver;
                        }
                        else
                        {
                            entitlementPayrollCategoriesAndBalanceAdjustments.Add(balanceAdjustment.EntitlementPayrollCategoryId, balanceAdjustment.CarryOver);
                        }
                    });
                }

                // One accrual update per entry, for the pay's payroll year, with the seeded or
                // zero amount.
                entitlementPayrollCategoriesAndBalanceAdjustments.ForEach(entitlement => CheckAndAddAccrual(context, employeePayrollDetailsId, entitlement.Key, payrunYear, entitlement.Value));
            }

                // Category id mapped to its end-of-year carry-over setting, taken from every
                // payroll category in the context.
                var activeIdsAndCarryoverFlags = context.GetPayrollCategories()
                .ToDictionary(x => x.Key, x => x.Value.EndYearCarryOverEntitlement);

                // Only categories whose setting is explicitly true take part in carry-over; null
                // and false are both left out.
                var carriedOverEntitlementIds = activeIdsAndCarryoverFlags.Where(x => x.Value.HasValue && x.Value.Value).Select(x => x.Key).ToList();
                var validEntitlementsPaid = entitlementsPaid.Where(x => carriedOverEntitlementIds.Contains(x.Key)).KVPsToDictionaryCombineDuplicated();
                var validHoursWorked = hoursWorked.Where(x => carriedOverEntitlementIds.Contains(x.Key)).KVPsToDictionaryCombineDuplicated();
                // Entitlement-line hours go in as the first map and linked hourly-wage hours as
                // the second, which ComputeCarryOverUpdates subtracts; for current or later years
                // it returns nothing, so only back-dated pays add these updates.
                ComputeCarryOverUpdates(validEntitlementsPaid, validHoursWorked, employeePayrollDetailsId, payrunYear, currentYear).ForEach(entitlement => context.AddChild(entitlement));
        }

        /// <summary>
        /// Returns one accrual update per category per year from the year after the pay up to and
        /// including the current payroll year, each carrying the first map's hours minus the
        /// second's.
        /// </summary>
        public IEnumerable<EmployeePayrollDetailsEntitlementAccrualUpdateBusinessOperation> ComputeCarryOverUpdates(Dictionary<int, decimal> accruedEntitlements, Dictionary<int, decimal> paidEntitlements, int employeePayrollDetailsId, int payrunYear, int currentPayrollYear)
        {
            var result = new List<EmployeePayrollDetailsEntitlementAccrualUpdateBusinessOperation>();

            // Pays in the current or a later payroll year produce an empty list.
            if (payrunYear >= currentPayrollYear)
            {
                //No carryovers should be recalculated
                return result;
            }


            // Null maps are treated as empty, so both null gives no updates.
            accruedEntitlements = accruedEntitlements ?? new Dictionary<int, decimal>();
            paidEntitlements = paidEntitlements ?? new Dictionary<int, decimal>();

            //(Entitlements Awarded - (Hours This Year - Lifo Entitlements Hours))        

            //This calculation will result in a delta value as shown below
            //(Entitlements Awarded - Hours This Year) - (Lifo Entitlements Hours) = (Entitlements Awarded - Hours This Year - Lifo Entitlements Hours)

            //Combine the dictionaries to get our Delta values, this is our exact accrual for the current financial year
            var deltaEntitlements = accruedEntitlements;

            //Subtract the back pay values to get the delta, this will become the carry over amount for the rest of the financial years
            paidEntitlements.ForEach(e => deltaEntitlements[e.Key] = deltaEntitlements.ContainsKey(e.Key) ? deltaEntitlements[e.Key] - e.Value : -e.Value);

            //Now we have a dictionary of entitlements that we need to carry over for the rest of the years

            //Loop through the carry over Entitlements and insert adjustments

            //For each item in the new dictionary, carry over into the rest of the years since the financial year
            deltaEntitlements.ForEach(delta =>
            {
                // Example: pay year 2021, current year 2023 gives updates for 2022 and 2023, so
                // two categories produce four operations.
                for (int year = payrunYear + 1; year <= currentPayrollYear; year++)
                {
                    var entitlementAccrualUpdate = new EmployeePayrollDetailsEntitlementAccrualUpdateBusinessOperation(employeePayrollDetailsId, delta.Key, year, delta.Value);
                    result.Add(entitlementAccrualUpdate);
                }
            });

            return result;
        }

        /// <summary>
        /// Builds a category id to hours map from the event's entitlement lines or its hourly wage
        /// lines, depending on filterType; any other type yields an empty map.
        /// </summary>
        public static Dictionary<int, decimal> GetEntitlementsFromAccountingEvent(IEmployeePaymentEvent accountingEvent, Type filterType)
        {            
            List<KeyValuePair<int, decimal>> entitlementPayrollCategories = new List<KeyValuePair<int, decimal>>();

            if (filterType == typeof(IEmployeePaymentEventEntitlementLine))
            {
                // Entitlement lines are keyed by their own entitlement category.
                entitlementPayrollCategories = accountingEvent.Lines.OfType<IEmployeePaymentEventEntitlementLine>()
                        .Select(line => new KeyValuePair<int, decimal>(line.EntitlementPayrollCategoryId, line.Hours))
                        .ToList();
            }
            else if (filterType == typeof(IEmployeePaymentEventHourlyWagesLine))
            {
                // Hourly wage lines are keyed by their linked entitlement category, and lines with
                // no linked category are left out.
                entitlementPayrollCategories = accountingEvent.Lines.OfType<IEmployeePaymentEventHourlyWagesLine>().Filter(line =>
                        {
                            if (line != null)
                            {
                                var l = line;
                                return l.EntitlementPayrollCategoryId != null;
                            }

                            return false;
                        })
                        .Select(line => line)
                        .Select(line => new KeyValuePair<int, decimal>(line.EntitlementPayrollCategoryId.Value, line.Hours))
                        .ToList();
            }

            // Repeated category ids are merged into one key by the combining helper before the map
            // is returned.
            var entitlementPayrollCategoryAndHours = entitlementPayrollCategories.KVPsToDictionaryCombineDuplicated();            return entitlementPayrollCategoryAndHours;
        }

        /// <summary>
        /// Payroll settings decide the current payroll year when present.
        /// </summary>
        static int CurrentPayrollYear(IScopedDictionary context)
        {
            var payrollSettings = context.GetPayrollSettings();
            if (payrollSettings == null) // settings can be null when there are no wage rates in the system. The BL should still function when there are 0 entered wage rates.
            {
                // Falls back to the payroll year containing today's service date.
                return DateUtility.GetPayrollYear(DateUtility.TodayForServices());
            }

            return payrollSettings.CurrentYear;
        }


        /// <summary>
        /// Adds one accrual update operation for the given year without examining existing records;
        /// amount defaults to zero.
        /// </summary>
        private static void CheckAndAddAccrual(Tree<IBusinessOperation> context, int employeePayrollDetailsId, int entitlementPayrollCategory, int currentPayrollYear, decimal amount = 0)
        {
            var entitlementAccrual = new EmployeePayrollDetailsEntitlementAccrualUpdateBusinessOperation
                (employeePayrollDetailsId, entitlementPayrollCategory, currentPayrollYear, amount);
            context.AddChild(entitlementAccrual);
        }

        /// <summary>
        /// Updates the 'StatementText' fields with the 'Detail1' that 
        /// a payment event came from
        /// </summary>
        /// <param name="accountingEvent">Employee payment event</param>
        private static void UpdateStatementText(ISAPIEmployeePaymentEvent accountingEvent)
        {            
            // Allocations are taken in key order so the first one, by key, supplies the shared
            // statement text.
            List<IEmployeePaymentEventAllocation> allocations = accountingEvent.EmployeePaymentEventAllocations.OrderBy(key => key.Key).Select(t=> t.Value).ToList();            
            var allocation = allocations.FirstOrDefault();

            if(allocation != null)
            {
                // The first allocation's Detail1 is used when set; otherwise a localised text
                // built from the event's short date.
                var statementText = string.IsNullOrEmpty(allocation.BankingDetails.Detail1) ? string.Format(Languages.EmployeePaymentEventService_StatementDateText, accountingEvent.DateOccurred.ToShortDateString()) : allocation.BankingDetails.Detail1;

                foreach (var bankingDetail in allocations.Select(t => t.BankingDetails))
                {
                    // Only empty Detail1 values are filled. Example: keys 1 and 2 with "Pay" and
                    // "" give "Pay" to both; "" and "Bonus" give the date text to key 1 and leave
                    // "Bonus".
                    bankingDetail.Detail1 = string.IsNullOrEmpty(bankingDetail.Detail1) ? statementText : bankingDetail.Detail1;
                }
            }
        }

        /// <summary>
        /// Updates the hours paid on timesheet entries and activity slips
        /// after impact
        /// </summary>
        /// <param name="context"></param>
        /// <param name="eventToInsert"></param>
        private static void UpdateTimesheetsAndActivitySlips(Tree<IBusinessOperation> context, ISAPIEmployeePaymentEvent eventToInsert)
        {
            // Each time allocation may add a timesheet update, an activity slip update, or both,
            // each with the same hours paid.
            foreach (var item in eventToInsert.TimeAllocationData)
            {
                if (item.TimeSheetId.HasValue)
                {
                    context.AddChild(new TimesheetEntryUpdateHoursPaidBusinessOperation(item.TimeSheetId.Value, item.HoursPaid));
                }
                if (item.ActivitySlipId.HasValue)
                {
                    context.AddChild(new ActivitySlipEntryUpdateHoursPaidBusinessOperation(item.ActivitySlipId.Value, item.HoursPaid));
                }
            }
        }

        /// <summary>
        /// A new PayRunDocumentService is created per call and given the context.
        /// </summary>
        private static void DeletePayRunDocument(Tree<IBusinessOperation> context)
        {
            var payRunDocumentService = new PayRunDocumentService();
            payRunDocumentService.DeletePayRunDocument(context);

        }

        /// <summary>
        /// Adds a payroll category register activity update for every line of the event in its
        /// financial period, negated when itemDeleted is true.
        /// </summary>
        void UpdateEmployeePayrollCategoryHistory(Tree<IBusinessOperation> context, IEmployeePaymentEvent item, bool itemDeleted)
        {
            if (item == null)
            {
                throw new ArgumentException("eventToInsert cannot be null");
            }

            var financialYear = 0;
            var periodNum = 0;
            // Payroll year of the event date, passed to the financial year and period calculation
            // along with its other fixed arguments.
            var dateTaxYear = (short)DateUtility.GetPayrollYear(item.DateOccurred);
            DateUtility.GetFinancialYearAndPeriod(item.DateOccurred, false, 6, dateTaxYear, out financialYear, out periodNum);

            // Categories already covered by an entitlement line on the event.
            var entitlementsInEvent = item.Lines.OfType<IEmployeePaymentEventEntitlementLine>()
                .Select(line => new { line, entitlementPayrollCategoryId = line.EntitlementPayrollCategoryId }).Select(a => a.entitlementPayrollCategoryId);

            // Entitlement categories linked from hourly wage lines, skipping lines with no linked
            // category.
            var hourlyWagesEntitlements = item.Lines.OfType<IEmployeePaymentEventHourlyWagesLine>()
                .Select(line => new { line, entitlementPayrollCategory = line.EntitlementPayrollCategoryId })
                .Filter(a => a.entitlementPayrollCategory != null)
                .Select(a => a.entitlementPayrollCategory.Value);

            // Except returns distinct ids, so each linked category that has no entitlement line
            // appears once here.
            var extraLifoCategories = hourlyWagesEntitlements.Except(entitlementsInEvent).ToList();

            // A zero-hour entitlement line is added for each such category so it also goes through
            // the register loop below.
            foreach (var categoryId in extraLifoCategories)
            {
                var entitlementPaid = GetNewItem<ISAPIEmployeePaymentEventEntitlementLine>();
                entitlementPaid.EntitlementPayrollCategoryId = categoryId;
                entitlementPaid.Hours = decimal.Zero;
                item.Lines.Add(entitlementPaid);
            }
            
            if (!item.CardId.HasValue)
            {
                throw new AggregateException("Event has no employee card id");
            }

            // The register is keyed by the payroll details id for the event's card, not by the
            // card id itself.
            var employeePayrollDetailsId = context.GetEmployeePayrollDetailsByEmployeeId()[item.CardId.Value].Id;

            // Each line, including the temporary ones, becomes one register update for period
            // periodNum - 1 of the financial year.
            foreach (var line in item.Lines.Select(line => PayrollCategoryActivity.CreateFrom(line, line.LineActivity(item))))
            {
                if (itemDeleted)
                {
                    // A deletion posts the negated activity so it cancels the earlier insert for
                    // the same line.
                    context.AddChild(new EmployeePayrollCategoryRegisterUpdateActivityBusinessOperation(employeePayrollDetailsId, line.PayrollCategoryId, 
                        line.PayrollCategoryType, financialYear, periodNum-1, -line.Activity));
                }
                else
                {
                    context.AddChild(new EmployeePayrollCategoryRegisterUpdateActivityBusinessOperation(employeePayrollDetailsId, line.PayrollCategoryId, 
                        line.PayrollCategoryType, financialYear, periodNum-1, line.Activity));
                }
            }

            // The temporary lines are removed afterwards, so the event leaves this method with the
            // lines it came in with.
            foreach (var lineEntitlement in extraLifoCategories)
            {
                var id = lineEntitlement; //So we get a copy at runtime
                // Exactly one match is expected, since the loop above added one line per distinct
                // id and none existed before.
                var entitlementLine = item.Lines.OfType<IEmployeePaymentEventEntitlementLine>().SingleOrDefault(l => l.EntitlementPayrollCategoryId == id);

                if (entitlementLine != null)
                {
                    item.Lines.Remove(entitlementLine);
                }
            }
        }

        /// <summary>
        /// Maps the event's card id to the employee payroll details id, throwing when the event or
        /// its card id is missing.
        /// </summary>
        private int GetEmployeePayrollDetailsId(Tree<IBusinessOperation> context, IEmployeePaymentEvent eventToInsert)
        {
            if (eventToInsert == null)
            {
                throw new ArgumentException("EventToInsert cannot be null");
            }

            if (!eventToInsert.CardId.HasValue)
            {
                throw new AggregateException("Event has no employee card id");
            }

            var employeePayrollDetailsId = context.GetEmployeePayrollDetailsByEmployeeId()[eventToInsert.CardId.Value].Id;
            return employeePayrollDetailsId;
        }
       
        /// <summary>
        /// Returns a new event built from the lines, time allocations and settings of the given payment template
        /// </summary>
        /// <param name="context"></param>
        /// <param name="paymentTemplate">The payment template to create the event from</param>
        /// <returns></returns>
        private ISAPIEmployeePaymentEvent GetNewItem(Tree<IBusinessOperation> context, IEmployeePaymentTemplate paymentTemplate)
        {
            // The account is the default clearing account for the template's payment method, or
            // null for any method other than cheque, cash and electronic; the event id comes from
            // the template's transaction number.
            var employeePaymentEvent = new VALNEVIK.JalviBex.API.Implementation.EmployeePaymentEvent
            {
                AccountId = GetDefaultAccountSetting(context, paymentTemplate),
                EventId = paymentTemplate.TransactionNumber,
                CardId = paymentTemplate.EmployeeId,
                CategoryId = paymentTemplate.CategoryId,
                Memo = paymentTemplate.Memo,
                PaymentMethod = paymentTemplate.PaymentMethod,
                ChequeAlreadyPrinted = paymentTemplate.ChequeAlreadyPrinted,
                DeliveryIntention = paymentTemplate.DeliveryStatus,
                Address = paymentTemplate.Address,
                EtpReason = paymentTemplate.EtpReason
            };

            // The template's time allocation entries are added to the event as the same objects.
            foreach (var payRunTimeAllocationData in paymentTemplate.TimeAllocationData)
            {
                employeePaymentEvent.TimeAllocationData.Add(payRunTimeAllocationData);
            }

            // Each call adds the template lines of one type, converted by the matching GetNewLine
            // overload, so lines appear in the event grouped by type in this call order.
            ConvertTemplateLines<IEmployeePaymentEventLine, IEmployeePaymentTemplateLine>(paymentTemplate, employeePaymentEvent, GetNewLine);
            ConvertTemplateLines<IEmployeePaymentEventHourlyWagesLine, IEmployeePaymentTemplateHourlyWagesLine>(paymentTemplate, employeePaymentEvent, GetNewLine);
            ConvertTemplateLines<IEmployeePaymentEventDeductionLine, IEmployeePaymentTemplateDeductionLine>(paymentTemplate, employeePaymentEvent, GetNewLine);
            ConvertTemplateLines<IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine, IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>(paymentTemplate, employeePaymentEvent, GetNewLine);
            ConvertTemplateLines<IEmployeePaymentEventSuperannuationDeductionAfterTaxLine, IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>(paymentTemplate, employeePaymentEvent, GetNewLine);
            ConvertTemplateLines<IEmployeePaymentEventTaxLine, IEmployeePaymentTemplateTaxLine>(paymentTemplate, employeePaymentEvent, GetNewLine);
            ConvertTemplateLines<IEmployeePaymentEventEntitlementLine, IEmployeePaymentTemplateEntitlementLine>(paymentTemplate, employeePaymentEvent, GetNewLine);
            ConvertTemplateLines<IEmployeePaymentEventExpenseLine, IEmployeePaymentTemplateExpenseLine>(paymentTemplate, employeePaymentEvent, GetNewLine);
            ConvertTemplateLines<IEmployeePaymentEventSuperannuationExpenseLine, IEmployeePaymentTemplateSuperannuationExpenseLine>(paymentTemplate, employeePaymentEvent, GetNewLine);

            return employeePaymentEvent;
        }

        private static void ConvertTemplateLines<TEventLineType, TEventTemplateLineType>(IEmployeePaymentTemplate template, IEmployeePaymentEvent paymentEvent, Func<TEventTemplateLineType, TEventLineType> map)
            where TEventLineType :  IEmployeePaymentEventLineBase
            where TEventTemplateLineType : IEmployeePaymentTemplateLineBase
        {
            // Converted lines are appended in the template's order within each type.
            template.Lines.OfType<TEventTemplateLineType>().ForEach(t => paymentEvent.Lines.Add(map.Invoke(t)));
        }
        
        /// <summary>
        /// Completes a template-built event with the pay run's dates and period count, a new UID,
        /// and its own allocations with calculated amounts.
        /// </summary>
        public ISAPIEmployeePaymentEvent GetNewItem(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            var employeePaymentEvent = GetNewItem(context, employeePaymentTemplate);

            employeePaymentEvent.DateOccurred = payRun.PaymentDate;
            employeePaymentEvent.PayPeriodStart = payRun.PayPeriodStart;
            employeePaymentEvent.PayPeriodEnd = payRun.PayPeriodEnd;
            // Example: a standard period of 1 plus 2 leave-in-advance periods gives 3 pay periods.
            employeePaymentEvent.NumberOfPayPeriods = payRun.StandardPayPeriod + payRun.LeaveInAdvancePeriod;
            employeePaymentEvent.UID = Guid.NewGuid();

            // Allocations keep the template's keys, and amounts are calculated only when there is
            // at least one allocation.
            if (employeePaymentTemplate.EmployeePaymentTemplateAllocations.Count > 0)
            {
                foreach (var t in employeePaymentTemplate.EmployeePaymentTemplateAllocations)
                {
                    var allocation = t.Value;
                    var employeePaymentEventAllocation = GetNewEmployeePaymentEventAllocation(allocation.AllocationAmount, allocation.AllocationType, allocation.BankingDetails);

                    employeePaymentEvent.EmployeePaymentEventAllocations.Add(t.Key, employeePaymentEventAllocation);
                }
                // The template's calculated net amount is what the allocations share.
                CalculateAmountsForEmployeePaymentAllocations(employeePaymentEvent, employeePaymentTemplate.CalculatedNetAmount());
            }

            return employeePaymentEvent;
        }

        /// <summary>
        /// Splits the net amount across allocations in key order. Allocations without banking
        /// details are skipped but still counted, so position alone decides which one is last.
        /// </summary>
        private static void CalculateAmountsForEmployeePaymentAllocations(IEmployeePaymentEvent employeePaymentEvent, decimal netAmount)
        {
            decimal runningAmount = netAmount;
            var count = 0;
            foreach (var t in employeePaymentEvent.EmployeePaymentEventAllocations.OrderBy(key => key.Key))
            {
                count++;
                var allocation = t.Value;
                if (allocation?.BankingDetails != null)
                {
                    decimal amount;
                    if (count == employeePaymentEvent.EmployeePaymentEventAllocations.Count)
                    {
                        // The last allocation takes whatever is left, so rounding differences land
                        // there.
                        amount = runningAmount;
                    }
                    else if (allocation.AllocationType == AllocationType.Percentage)
                    {
                        // A percentage applies to the whole net amount, not to what is left,
                        // rounded to two places.
                        amount = RoundingUtility.Round((netAmount / 100 * allocation.AllocationAmount), 2);
                    }
                    else
                    {
                        // A fixed amount is capped at what is left. Example: net 1000, 20% gives
                        // 200, then a fixed 900 is capped to 800.
                        amount = allocation.AllocationAmount;
                        if (amount > runningAmount)
                        {
                            amount = runningAmount;
                        }
                    }
                    allocation.CalculatedAmount = amount;
                    // Only positive amounts reduce what is left.
                    if (amount > decimal.Zero)
                    {
                        runningAmount -= amount;
                    }

                }
                // Once nothing is left the loop stops, and later allocations keep their previous
                // calculated amount. Example: net 1000, 30% then fixed 100 then last gives 300,
                // 100, 600.
                if (runningAmount == decimal.Zero) break;
            }
        }

        /// <summary>
        /// Returns the clearing account for the template's payment method from the instance cache,
        /// building the cache on the first call.
        /// </summary>
        private int? GetDefaultAccountSetting(Tree<IBusinessOperation> context, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            if (_defaultAccountSettings == null)
            {
                _defaultAccountSettings = new Dictionary<PaymentMethodEmployee, int?>();

                // Each lookup assumes the default account settings contain all three payroll
                // clearing entries.
                var chequeClearingAccountId = context.GetDefaultAccountSettings()[DefaultAccountSettingType.PayrollChequeClearingAccount].AccountId;
                _defaultAccountSettings.Add(PaymentMethodEmployee.Cheque, chequeClearingAccountId);

                var cashClearingAccountId = context.GetDefaultAccountSettings()[DefaultAccountSettingType.PayrollCashClearingAccount].AccountId;
                _defaultAccountSettings.Add(PaymentMethodEmployee.Cash, cashClearingAccountId);

                var eTransferClearingAccountId = context.GetDefaultAccountSettings()[DefaultAccountSettingType.PayrollETransferClearingAccount].AccountId;
                _defaultAccountSettings.Add(PaymentMethodEmployee.Electronically, eTransferClearingAccountId);
            }

            int? clearingAccountId;
            // Payment methods other than cheque, cash and electronic have no entry and get null.
            if (!_defaultAccountSettings.TryGetValue(employeePaymentTemplate.PaymentMethod, out clearingAccountId))
            {
                return null;
            }

            return clearingAccountId;

        }

        /// <summary>
        /// Builds a new event line from a template line, copying account, amount value and payroll
        /// category, and rebuilding job allocations as new event objects.
        /// </summary>
        private IEmployeePaymentEventLine GetNewLine(IEmployeePaymentTemplateLine templateLine)
        {
            var tLineToInsert = GetNewItem<ISAPIEmployeePaymentEventLine>();
            tLineToInsert.AccountId = templateLine.AccountId;
            // Only the amount's value is copied into the new line's own amount object.
            tLineToInsert.Amount.Value = templateLine.Amount.Value;
            tLineToInsert.PayrollCategoryId = templateLine.PayrollCategoryId;
            ConvertTemplateLineJobAllocationToEventLineJobAllocation(templateLine.JobAllocationList, tLineToInsert.JobAllocationList);
            return tLineToInsert;
        }

        private IEmployeePaymentEventTaxLine GetNewLine(IEmployeePaymentTemplateTaxLine templateLine)
        {
            var tLineToInsert = GetNewItem<ISAPIEmployeePaymentEventTaxLine>();
            tLineToInsert.AccountId = templateLine.AccountId;
            tLineToInsert.Amount.Value = templateLine.Amount.Value;
            tLineToInsert.TaxPayrollCategoryId = templateLine.TaxPayrollCategoryId;
            ConvertTemplateLineJobAllocationToEventLineJobAllocation(templateLine.JobAllocationList, tLineToInsert.JobAllocationList);
            return tLineToInsert;
        }

        /// <summary>
        /// Entitlement lines carry hours and dates only, with no account, amount or job
        /// allocations.
        /// </summary>
        private IEmployeePaymentEventEntitlementLine GetNewLine(IEmployeePaymentTemplateEntitlementLine templateLine)
        {
            var tLineToInsert = GetNewItem<ISAPIEmployeePaymentEventEntitlementLine>();
            tLineToInsert.Hours = templateLine.Hours;
            tLineToInsert.StartDate = templateLine.StartDate;
            tLineToInsert.EndDate = templateLine.EndDate;
            tLineToInsert.EntitlementPayrollCategoryId = templateLine.EntitlementPayrollCategoryId;
            return tLineToInsert;
        }

        private IEmployeePaymentEventDeductionLine GetNewLine(IEmployeePaymentTemplateDeductionLine templateLine)
        {
            var tLineToInsert = GetNewItem<ISAPIEmployeePaymentEventDeductionLine>();
            tLineToInsert.AccountId = templateLine.AccountId;
            tLineToInsert.Amount.Value = templateLine.Amount.Value;
            tLineToInsert.DeductionPayrollCategoryId = templateLine.DeductionPayrollCategoryId;
            ConvertTemplateLineJobAllocationToEventLineJobAllocation(templateLine.JobAllocationList, tLineToInsert.JobAllocationList);
            return tLineToInsert;
        }

        private IEmployeePaymentEventExpenseLine GetNewLine(IEmployeePaymentTemplateExpenseLine templateLine)
        {
            var tLineToInsert = GetNewItem<ISAPIEmployeePaymentEventExpenseLine>();
            tLineToInsert.AccountId = templateLine.AccountId;
            tLineToInsert.Amount.Value = templateLine.Amount.Value;
            tLineToInsert.ExpensePayrollCategoryId = templateLine.ExpensePayrollCategoryId;
            tLineToInsert.ExpenseAccountId = templateLine.ExpenseAccountId;
            ConvertTemplateLineJobAllocationToEventLineJobAllocation(templateLine.JobAllocationList, tLineToInsert.JobAllocationList);
            return tLineToInsert;
        }

        /// <summary>
        /// Hourly wage lines keep both their wage category and any linked entitlement category,
        /// which the accrual and register steps read later.
        /// </summary>
        private IEmployeePaymentEventHourlyWagesLine GetNewLine(IEmployeePaymentTemplateHourlyWagesLine templateLine)
        {
            var tLineToInsert = GetNewItem<ISAPIEmployeePaymentEventHourlyWagesLine>();
            tLineToInsert.AccountId = templateLine.AccountId;
            tLineToInsert.Amount.Value = templateLine.Amount.Value;
            tLineToInsert.Hours = templateLine.Hours;
            tLineToInsert.StartDate = templateLine.StartDate;
            tLineToInsert.EndDate = templateLine.EndDate;
            tLineToInsert.HourlyWagesPayrollCategoryId = templateLine.HourlyWagesPayrollCategoryId;
            tLineToInsert.EntitlementPayrollCategoryId = templateLine.EntitlementPayrollCategoryId;
            tLineToInsert.Notes = templateLine.Notes;
            ConvertTemplateLineJobAllocationToEventLineJobAllocation(templateLine.JobAllocationList, tLineToInsert.JobAllocationList);
            return tLineToInsert;
        }

        private IEmployeePaymentEventSuperannuationDeductionAfterTaxLine GetNewLine(IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine templateLine)
        {
            var tLineToInsert = GetNewItem<ISAPIEmployeePaymentEventSuperannuationDeductionAfterTaxLine>();
            tLineToInsert.AccountId = templateLine.AccountId;
            tLineToInsert.Amount.Value = templateLine.Amount.Value;
            tLineToInsert.SuperannuationDeductionAfterTaxPayrollCategoryId = templateLine.SuperannuationDeductionAfterTaxPayrollCategoryId;
            ConvertTemplateLineJobAllocationToEventLineJobAllocation(templateLine.JobAllocationList, tLineToInsert.JobAllocationList);
            return tLineToInsert;
        }

        private IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine GetNewLine(IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine templateLine)
        {
            var tLineToInsert = GetNewItem<ISAPIEmployeePaymentEventSuperannuationDeductionBeforeTaxLine>();
            tLineToInsert.AccountId = templateLine.AccountId;
            tLineToInsert.Amount.Value = templateLine.Amount.Value;
            tLineToInsert.SuperannuationDeductionBeforeTaxPayrollCategoryId = templateLine.SuperannuationDeductionBeforeTaxPayrollCategoryId;
            ConvertTemplateLineJobAllocationToEventLineJobAllocation(templateLine.JobAllocationList, tLineToInsert.JobAllocationList);
            return tLineToInsert;
        }

        private IEmployeePaymentEventSuperannuationExpenseLine GetNewLine(IEmployeePaymentTemplateSuperannuationExpenseLine templateLine)
        {
            var tLineToInsert = GetNewItem<ISAPIEmployeePaymentEventSuperannuationExpenseLine>();
            tLineToInsert.AccountId = templateLine.AccountId;
            tLineToInsert.Amount.Value = templateLine.Amount.Value;
            tLineToInsert.ExpenseAccountId = templateLine.ExpenseAccountId;
            tLineToInsert.SuperannuationExpensePayrollCategoryId = templateLine.SuperannuationExpensePayrollCategoryId;
            ConvertTemplateLineJobAllocationToEventLineJobAllocation(templateLine.JobAllocationList, tLineToInsert.JobAllocationList);
            return tLineToInsert;
        }

        /// <summary>
        /// A null template list leaves the event list unchanged; every other allocation is added as
        /// a new, not reimbursed, event allocation.
        /// </summary>
        private void ConvertTemplateLineJobAllocationToEventLineJobAllocation(IEnumerable<IEmployeePaymentTemplateFinancialLineJobAllocation> templateJobList, ICollection<IEmployeePaymentEventFinancialLineJobAllocation> eventJobList)
        {
            if (templateJobList == null)
            {
                return;
            }

            foreach (var jobAllocation in templateJobList)
            {
                eventJobList.Add(GetNewEmployeePaymentEventLineJobAllocation(jobAllocation.JobId, jobAllocation.Amount.Value, isReimbursed: false));
            }
        }

        /// <summary>
        /// Creates a new event job allocation with the given job, amount and reimbursed flag.
        /// </summary>
        private ISAPIEmployeePaymentEventFinancialLineJobAllocation GetNewEmployeePaymentEventLineJobAllocation(int jobId, decimal amount, bool isReimbursed)
        {
            var allocationToInsert = JalviBexDynamicType<ISAPIEmployeePaymentEventFinancialLineJobAllocation>.NewInstance();
            allocationToInsert.JobId = jobId;
            allocationToInsert.Amount.Value = amount;
            allocationToInsert.IsReimbursed = isReimbursed;
            return allocationToInsert;
        }

        /// <summary>
        /// Builds an event allocation with the template's amount and type, whose banking details
        /// come from CloneFactory.Copy.
        /// </summary>
        private IEmployeePaymentEventAllocation GetNewEmployeePaymentEventAllocation(decimal amount, AllocationType allocationType,
            IBankingDetails bankingDetails)
        {
            var allocationToInsert = GetNewItem<ISAPIEmployeePaymentEventAllocation>();
            allocationToInsert.AllocationAmount = amount;
            allocationToInsert.AllocationType = allocationType;
            allocationToInsert.BankingDetails = GetNewBankingDetails(bankingDetails);
            return allocationToInsert;
        }

        private static IBankingDetails GetNewBankingDetails(IBankingDetails bankingDetails)
        {
            return CloneFactory.Copy<IBankingDetails, IBankingDetails, IBankingDetails>(bankingDetails);
        }

        /// <summary>
        /// Public entry point for building the journal transaction of an event.
        /// </summary>
        public IJournalTransaction GetJournalTransaction(Tree<IBusinessOperation> context, ISAPIEmployeePaymentEvent accountingEvent)
        {
            return CreateJournalTransaction(context, accountingEvent);
        }

        protected override IJournalTransaction CreateJournalTransaction(Tree<IBusinessOperation> context, ISAPIEmployeePaymentEvent accountingEvent)
        {
            // The transaction is created with the non-interfacing payment event source type, then
            // given the event id and memo.
            var journalTransaction = CreateNewJournalTransaction(context, accountingEvent, SourceJournalType.NonInterfacingPaymentEvent);

            journalTransaction.EventIdentifier = accountingEvent.EventId;
            journalTransaction.Description = accountingEvent.Memo;

            // A zero or positive event amount credits the event's account and a negative one
            // debits it, each by the absolute value. Example: 500 gives a 500 credit, -50 a 50
            // debit.
            bool isCredit = accountingEvent.Amount.Value >= 0;
            // With no account on the event, only the line journal lines are posted.
            if (accountingEvent.AccountId != null)
            {
                int accountId = accountingEvent.AccountId.Value;
                decimal amount = Math.Abs(accountingEvent.Amount.Value);
                IJournalLine journalLine = JournalServiceInstance.GetNewJournalLine(accountId, amount, isCredit, null, accountingEvent.Memo, 0);
                JournalServiceInstance.ConsolidateLineIntoTransaction(journalTransaction, journalLine, true);
            }

            // Every financial line contributes its own journal lines, consolidated into the
            // transaction after the event's line.
            var journalLines = CreateEmployeePaymentEventLineJournalLines(accountingEvent.Lines);
            
            JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, journalLines, true);

            return journalTransaction;
        }

        /// <summary>
        /// Collects the journal lines of every financial line, consolidated into one list.
        /// </summary>
        private IEnumerable<IJournalLine> CreateEmployeePaymentEventLineJournalLines(IEnumerable<IEmployeePaymentEventLineBase> lines)
        {
            var journalLines = new List<IJournalLine>();
            // The dynamic cast picks the CreateJournalLines overload matching each line's runtime
            // type; a line type matching no overload, or several equally, fails at run time.
            var createdJournalLines = lines.OfType<IEmployeePaymentEventFinancialLine>().Select(line => CreateJournalLines((dynamic)line));
            foreach (var createdLines in createdJournalLines)
            {
                JournalServiceInstance.ConsolidateLinesIntoJournalLines(journalLines, createdLines);
            }

            return journalLines;
        }

        /// <summary>
        /// Creates a journal line for a single 'Expense' line, where the line has no jobs allocated to it
        /// </summary>
        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventSuperannuationExpenseLine line)
        {
            // The first pass posts to the expense account with jobs, positive amounts as debits;
            // the second posts the same amount to the line's account without jobs, positive as
            // credit. Example: 100 with a 60 job allocation gives debits of 60 and 40 and one
            // credit of 100.
            foreach(var x in CreateJournalLinesForFinancialLine(line, expenseAccount: line.ExpenseAccountId))
            {
                yield return x;
            }

            foreach (var y in CreateJournalLinesForFinancialLine(line, creditPositiveAmounts: true, ignoreJobs: true))
            {
                yield return y;
            }
        }

        /// <summary>
        /// Creates a journal line for a single 'Expense' line, where the line has no jobs allocated to it
        /// </summary>
        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventExpenseLine line)
        {
            // Same two-sided posting as the superannuation expense line: expense account debit,
            // line account credit.
            foreach (var x in CreateJournalLinesForFinancialLine(line, expenseAccount: line.ExpenseAccountId))
            {
                yield return x;
            }

            foreach (var y in CreateJournalLinesForFinancialLine(line, creditPositiveAmounts: true, ignoreJobs: true))
            {
                yield return y;
            }
        }

        /// <summary>
        /// Entitlement lines carry hours only and produce no journal lines.
        /// </summary>
        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventEntitlementLine line)
        {
            return Enumerable.Empty<IJournalLine>();
        }

        /// <summary>
        /// Posts one journal line per non-zero job allocation, then a job-less line for whatever
        /// part of the line amount the allocations do not cover.
        /// </summary>
        private IEnumerable<IJournalLine> CreateJournalLinesForFinancialLine(IEmployeePaymentEventFinancialLine financeLine, bool creditPositiveAmounts = false, bool ignoreJobs = false, int? expenseAccount = null)
        {
            IList<IJournalLine> journalLines = new List<IJournalLine>();

            decimal lineAmount = financeLine.Amount.Value;
            decimal tallyAmount = default(decimal);
            // An expense account, when given, replaces the line's own account for every line
            // posted here.
            var accountId = expenseAccount != null ? expenseAccount.Value : financeLine.AccountId;

            if (!ignoreJobs)
            {
                foreach (IEmployeePaymentEventFinancialLineJobAllocation jobAllocation in financeLine.JobAllocationList)
                {
                    // Zero allocations produce no journal line and add nothing to the tally.
                    if (jobAllocation.Amount.Value == decimal.Zero) { continue; }

                    bool isCredit = GetIsCredit(jobAllocation.Amount.Value, creditPositiveAmounts);
                    decimal amount = Math.Abs(jobAllocation.Amount.Value);

                    journalLines.Add(
                        CreateNewJournalLine(accountId, 
                            jobAllocation.JobId, 
                            "", 
                            amount, 
                            isCredit,
                            0, 
                            null)
                        );

                    tallyAmount += jobAllocation.Amount.Value;
                }
            }

            // Example: amount 100 with allocations 30 and 50 gives lines of 30, 50 and a remainder
            // of 20; allocations totalling 120 give a remainder of -20, posted on the opposite
            // side.
            if (lineAmount != tallyAmount)
            {
                decimal remainderAmount = lineAmount - tallyAmount;
                bool isCredit = GetIsCredit(remainderAmount, creditPositiveAmounts);
                decimal amount = Math.Abs(remainderAmount);

                journalLines.Add(
                    CreateNewJournalLine(accountId, 
                        null, 
                        "",                         
                        amount, 
                        isCredit, 
                        0, 
                        null)
                    );
            }

            return journalLines;
        }

        /// <summary>
        /// With creditPositiveAmounts a zero or positive amount is a credit; without it only a
        /// negative amount is a credit.
        /// </summary>
        private static bool GetIsCredit(decimal allocationAmount, bool creditPositiveAmounts)
        {
            return creditPositiveAmounts ? allocationAmount >= 0 : allocationAmount < 0;
        }
         /// <summary>
        /// Creates a journal line for a single 'Financial' line, where the line has no jobs allocated to it
        /// </summary>
        /// <param name="financeLine">The 'Financial' line</param>
        /// <returns></returns>
        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventLine financeLine)
        {
            // Plain financial lines post positive amounts as debits, with job allocations.
            return CreateJournalLinesForFinancialLine(financeLine);        
        }

        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventHourlyWagesLine hourlyWagesLine)
        {
            // Hourly wage lines post like plain financial lines, positive as debits.
            return CreateJournalLinesForFinancialLine(hourlyWagesLine);        
        }

         /// <summary>
        /// Creates a journal line for a single 'Deduction' line, where the line has no jobs allocated to it,
        /// the amounts are credited instead of debited
        /// </summary>
        /// <param name="deductionLine">The 'Deduction' line</param>
        /// <returns></returns>
        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventDeductionLine deductionLine)
        {
            return CreateJournalLinesForFinancialLine(deductionLine, creditPositiveAmounts: true);     
        }

        /// <summary>
        /// Creates a journal line for a single 'SuperannuationDeductionBeforeTax' line, where the line has no jobs allocated to it
        /// </summary>
        /// <param name="superDeductionBeforeTaxLine">The 'SuperannuationDeductionBeforeTax' line</param>
        /// <returns></returns>
        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine superDeductionBeforeTaxLine)
        {
            // Superannuation deductions before tax post positive amounts as credits, like other
            // deductions.
            return CreateJournalLinesForFinancialLine(superDeductionBeforeTaxLine, creditPositiveAmounts: true); ;
        }

        /// <summary>
        /// Creates a journal line for a single 'SuperannuationDeductionAfterTax' line, where the line has no jobs allocated to it
        /// </summary>
        /// <param name="superDeductionAfterTaxLine">The 'SuperannuationDeductionAfterTax' line</param>
        /// <returns></returns>
        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventSuperannuationDeductionAfterTaxLine superDeductionAfterTaxLine)
        {
            // Superannuation deductions after tax post positive amounts as credits.
            return CreateJournalLinesForFinancialLine(superDeductionAfterTaxLine, creditPositiveAmounts: true);
        }

        /// <summary>
        /// Creates a journal line for a single 'Tax' line, where the line has no jobs allocated to it,
        /// the amounts are credited instead of debited
        /// </summary>
        /// <param name="taxLine">The 'Tax' line</param>
        /// <returns></returns>
        private IEnumerable<IJournalLine> CreateJournalLines(IEmployeePaymentEventTaxLine taxLine)
        {
            return CreateJournalLinesForFinancialLine(taxLine, creditPositiveAmounts: true);       
        }

        /// <summary>
        /// Adds a contact log through the event's extension method only when it has a card id.
        /// </summary>
        private static void AddContactLogForEveryCheque(Tree<IBusinessOperation> context, ISAPIEmployeePaymentEvent accountingEvent)
        {
            if (!accountingEvent.CardId.HasValue)
                return;
            
            accountingEvent.AddContactLog(context);
        }

        /// <summary>
        /// Delegates identifier numbering for the whole batch to a new
        /// AccountIdentifierSequenceService.
        /// </summary>
        private void UpdateEventIdIfNull(Tree<IBusinessOperation> context, IEnumerable<IEmployeePaymentEvent> items)
        {
            var identifierSequence = new AccountIdentifierSequenceService();
            identifierSequence.UpdateChequeNumbers(context, items);
        }
    }
}
