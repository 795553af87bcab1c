using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.JalviBex.Projections;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;

namespace VALNEVIK.JalviBex.QueryRepository.Utilities
{
    /// <summary>
    /// Reads of the company file through a request's scoped dictionary.
    /// </summary>
    public static class ScopedDictionaryExtensions
    {
        public static IExecutionContext GetExecutionContext(this IScopedDictionary context)
        {
            return context.ExecutionContext;
        }

        /// <summary>
        /// Every record of the company file that can be read as <typeparamref name="T"/>.
        /// </summary>
        public static IEnumerable<T> Query<T>(this IScopedDictionary context)
        {
            return context.GetExecutionContext().CompanyFile.Query<T>();
        }

        public static T GetById<T>(this IScopedDictionary context, int? id) where T : class, IProjection
        {
            return id.HasValue ? context.Query<T>().FirstOrDefault(a => a.Id == id.Value) : null;
        }

        public static T GetAccountById<T>(this IScopedDictionary context, int? id) where T : class, IProjection
        {
            return context.GetById<T>(id);
        }

        public static T GetCardById<T>(this IScopedDictionary context, int? id) where T : class, IProjection
        {
            return context.GetById<T>(id);
        }

        public static T GetPayrollCategoryById<T>(this IScopedDictionary context, int? id) where T : class, IProjection
        {
            return context.GetById<T>(id);
        }

        /// <summary>
        /// Every payroll category by id, read once per scope (<see cref="ScopedValues.PayrollCategory"/>).
        /// </summary>
        public static IDictionary<int, IPayrollCategoryProjection> GetPayrollCategories(this IScopedDictionary context)
        {
            return context.GetScopedValue<ScopedValues, IDictionary<int, IPayrollCategoryProjection>>(ScopedValues.PayrollCategory, true, null,
                () => context.Query<IPayrollCategoryProjection>().ToDictionary(a => a.Id));
        }

        public static T GetPayrollSettings<T>(this IScopedDictionary context) where T : class
        {
            return context.Query<T>().FirstOrDefault();
        }

        public static IPayrollSettingsProjection GetPayrollSettings(this IScopedDictionary context)
        {
            return context.GetPayrollSettings<IPayrollSettingsProjection>();
        }

        /// <summary>
        /// The employees' payroll details by the employee's card id.
        /// </summary>
        public static IDictionary<int, T> GetEmployeePayrollDetailsByEmployeeId<T>(this IScopedDictionary context) where T : class, IEmployeePayrollDetailValidationProjection
        {
            return context.Query<T>().ToDictionary(a => a.EmployeeId);
        }

        public static IDictionary<int, IEmployeePayrollDetailProjection> GetEmployeePayrollDetailsByEmployeeId(this IScopedDictionary context)
        {
            return context.Query<IEmployeePayrollDetailProjection>().ToDictionary(a => a.EmployeeId);
        }

        /// <summary>
        /// The employees' payroll details by their own id.
        /// </summary>
        public static IDictionary<int, IEmployeePayrollDetailProjection> GetEmployeePayrollDetails(this IScopedDictionary context)
        {
            return context.Query<IEmployeePayrollDetailProjection>().ToDictionary(a => a.Id);
        }

        /// <summary>
        /// The values of the three custom lists by id, read once per scope (<see cref="ScopedValues.CustomListValueProjection"/>).
        /// </summary>
        public static IDictionary<int, ICustomListValueProjection> GetCustomListValues(this IScopedDictionary context)
        {
            return context.GetScopedValue<ScopedValues, IDictionary<int, ICustomListValueProjection>>(ScopedValues.CustomListValueProjection, true, null,
                () => context.Query<ICustomListValueProjection>().ToDictionary(a => a.Id));
        }

        public static IDictionary<int, IEmployeeTagMappingProjection> GetEmployeeTagMappings(this IScopedDictionary context)
        {
            return context.Query<IEmployeeTagMappingProjection>().ToDictionary(a => a.Id);
        }

        /// <summary>
        /// The employees' entitlement hours of each payroll year, by id.
        /// </summary>
        public static IDictionary<int, IEmployeePayrollDetailsEntitlementAccrualProjection> GetEmployeePayrollDetailsEntitlementAccrual(this IScopedDictionary context)
        {
            return context.Query<IEmployeePayrollDetailsEntitlementAccrualProjection>().ToDictionary(a => a.Id);
        }

        /// <summary>
        /// Whether super is worked out only on earnings up to the ATO's annual maximum contributions base.
        /// </summary>
        public static bool GetIsSuperContributionsCapEnabled(this IScopedDictionary context)
        {
            return context.GetPayrollSettings()?.IsSuperContributionsCapEnabled == true;
        }

        /// <summary>
        /// The saved draft pay run, if there is one.
        /// </summary>
        public static IPayRunDocumentProjection GetPayRunDocument(this IScopedDictionary context)
        {
            return context.Query<IPayRunDocumentProjection>().FirstOrDefault();
        }

        public static IList<IEmployeePayrollCategoryRegistersProjection> GetEmployeePayrollCategoryRegisters(this IScopedDictionary context)
        {
            return context.Query<IEmployeePayrollCategoryRegistersProjection>().ToList();
        }

        /// <summary>
        /// The account a template's pay is paid from: the payroll clearing account of its payment
        /// method, when one is set.
        /// </summary>
        public static int? GetAccountIdForEmployeePaymentTemplate(this IScopedDictionary context, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            DefaultAccountSettingType settingType;
            switch (employeePaymentTemplate.PaymentMethod)
            {
                case PaymentMethodEmployee.Cash:
                    settingType = DefaultAccountSettingType.PayrollCashClearingAccount;
                    break;
                case PaymentMethodEmployee.Cheque:
                    settingType = DefaultAccountSettingType.PayrollChequeClearingAccount;
                    break;
                case PaymentMethodEmployee.EFT:
                    settingType = DefaultAccountSettingType.PayrollETransferClearingAccount;
                    break;
                default:
                    return null;
            }

            return context.GetDefaultAccountSettingByType<IDefaultAccountSettingProjection>(settingType)?.AccountId;
        }

        /// <summary>
        /// The pay run being built, held in the scope (<see cref="ScopedValues.PayRun"/>).
        /// </summary>
        public static IPayRun GetPayRun(this IScopedDictionary context)
        {
            return context.GetScopedValue<ScopedValues, IPayRun>(ScopedValues.PayRun);
        }

        /// <summary>
        /// Whether the scope is an automatic zero pay run (<see cref="ScopedValues.IsAutoSendingZeroPayRun"/>), which
        /// also pays inactive and terminated employees.
        /// </summary>
        public static bool IsAutoSendingZeroPayRun(this IScopedDictionary context)
        {
            return context.GetScopedValue(ScopedValues.IsAutoSendingZeroPayRun, false);
        }

        public static bool GetIsStpRegistered(this IScopedDictionary context)
        {
            return context.GetCompanyPreferences<ICompanyPreferencesProjection>()?.IsStpRegistered == true;
        }

        public static bool GetIsStpPhase2(this IScopedDictionary context)
        {
            return context.GetCompanyPreferences<ICompanyPreferencesProjection>()?.IsStpPhase2 == true;
        }

        /// <summary>
        /// Every <typeparamref name="TProjection"/> by id, read once per scope under <paramref name="scopedValue"/>.
        /// </summary>
        public static IDictionary<TKey, TValue> GetAll<TKey, TProjection, TValue>(this IScopedDictionary context, ScopedValues scopedValue)
            where TProjection : class, IProjection, TValue
        {
            return context.GetScopedValue<ScopedValues, IDictionary<TKey, TValue>>(scopedValue, true, null,
                () => context.Query<TProjection>().ToDictionary(a => (TKey)(object)a.Id, a => (TValue)a));
        }

        public static T GetCategoryById<T>(this IScopedDictionary context, int? id) where T : class, IProjection
        {
            return context.GetById<T>(id);
        }

        public static T GetJobById<T>(this IScopedDictionary context, int? id) where T : class, IProjection
        {
            return context.GetById<T>(id);
        }

        public static T GetTaxCodeById<T>(this IScopedDictionary context, int? id) where T : class, IProjection
        {
            return context.GetById<T>(id);
        }

        public static IDictionary<int, ITaxTableProjection> GetTaxTables(this IScopedDictionary context)
        {
            return context.Query<ITaxTableProjection>().ToDictionary(a => a.Id);
        }

        public static IDictionary<int, ITaxTableDataProjection> GetTaxTablesData(this IScopedDictionary context)
        {
            return context.Query<ITaxTableDataProjection>().ToDictionary(a => a.Id);
        }

        /// <summary>
        /// The records kept in the scope under <paramref name="key"/>; the payment methods are read from
        /// the company file on first use.
        /// </summary>
        public static IEnumerable<IProjection> GetScopedValue(this IScopedDictionary context, ScopedValues key)
        {
            Func<IEnumerable<IProjection>> load = null;
            if (key == ScopedValues.PaymentMethods)
            {
                load = () => context.Query<IPaymentMethodProjection>().ToList();
            }

            return context.GetScopedValue(key, false, null, load);
        }

        public static T GetCompanyPreferences<T>(this IScopedDictionary context) where T : class
        {
            return context.Query<T>().FirstOrDefault();
        }

        public static ICompanyPreferencesValidationProjection GetCompanyPreferences(this IScopedDictionary context)
        {
            return context.GetCompanyPreferences<ICompanyPreferencesValidationProjection>();
        }

        public static T GetAccountingProperties<T>(this IScopedDictionary context) where T : class
        {
            return context.Query<T>().FirstOrDefault();
        }

        public static IAccountingPropertiesValidationProjection GetAccountingProperties(this IScopedDictionary context)
        {
            return context.GetAccountingProperties<IAccountingPropertiesValidationProjection>();
        }

        public static IDictionary<int, ITaxCodeProjection> GetTaxCodes(this IScopedDictionary context)
        {
            return context.Query<ITaxCodeProjection>().ToDictionary(a => a.Id);
        }

        public static T GetDefaultAccountSettingByType<T>(this IScopedDictionary context, DefaultAccountSettingType settingType) where T : class, IDefaultAccountSettingProjection
        {
            return context.Query<T>().FirstOrDefault(a => a.SettingType == settingType);
        }

        /// <summary>
        /// The default-account settings that name the account.
        /// </summary>
        public static IEnumerable<IDefaultAccountSettingProjection> GetDefaultAccountSettingsById(this IScopedDictionary context, int accountId)
        {
            return context.Query<IDefaultAccountSettingProjection>().Where(a => a.AccountId == accountId);
        }

        public static bool IsDefaultAccountSetting(this IScopedDictionary context, int accountId)
        {
            return context.GetDefaultAccountSettingsById(accountId).Any();
        }

        public static IEnumerable<ILoginRoleEntitlementProjection> GetCurrentLoginRoleEntitlement(this IScopedDictionary context)
        {
            return context.Query<ILoginRoleEntitlementProjection>();
        }

        public static IDictionary<int, IAccountProjection> GetAccounts(this IScopedDictionary context)
        {
            return context.Query<IAccountProjection>().ToDictionary(a => a.Id);
        }

        /// <summary>
        /// The region the company file is set up for (stored in it as a <see cref="ComplianceRegion"/> record).
        /// </summary>
        public static ComplianceRegion GetComplianceRegion(this IScopedDictionary context)
        {
            return context.Query<ComplianceRegion>().FirstOrDefault();
        }

        /// <summary>
        /// The product edition the company file is licensed for (stored in it as a <see cref="ProductCode"/> record).
        /// </summary>
        public static ProductCode GetComplianceProductCode(this IScopedDictionary context)
        {
            return context.Query<ProductCode>().FirstOrDefault();
        }

        public static T GetCurrentUserPreferences<T>(this IScopedDictionary context) where T : class
        {
            return context.Query<T>().FirstOrDefault();
        }

        public static IUserPreferencesProjection GetCurrentUserPreferences(this IScopedDictionary context)
        {
            return context.GetCurrentUserPreferences<IUserPreferencesProjection>();
        }

        /// <summary>
        /// The time where the user is.
        /// </summary>
        public static DateTime GetClientTime(this IScopedDictionary context)
        {
            return DateUtility.NowForClient();
        }

        public static IEnumerable<IInventoryPoolProjection> GetInventoryPoolsByType(this IScopedDictionary context, InventoryPoolType poolType)
        {
            return context.Query<IInventoryPoolProjection>().Where(a => a.PoolType == poolType);
        }

        /// <summary>
        /// The super liability line with the given employee payment event line id.
        /// </summary>
        public static T GetSuperSummariesByLineId<T>(this IScopedDictionary context, int lineId) where T : class, IProjection
        {
            return context.GetById<T>(lineId);
        }

        /// <summary>
        /// The employees behind the super liability lines, keyed by employee payment event line id.
        /// </summary>
        public static IDictionary<int, IPaySuperEmployeeProjection> GetPaySuperEmployeeProjection(this IScopedDictionary context)
        {
            return context.Query<IPaySuperEmployeeProjection>().ToDictionary(a => a.Id);
        }

        public static IPaySuperEmployeeProjection GetPaySuperEmployeeProjectionById(this IScopedDictionary context, int lineId)
        {
            return context.GetById<IPaySuperEmployeeProjection>(lineId);
        }

        public static IAccountBalance GetAccountBalanceByAccountId(this IScopedDictionary context, int accountId)
        {
            return context.Query<IAccountBalance>().FirstOrDefault(a => a.AccountId == accountId);
        }

        public static IEnumerable<IAccountRegister> GetAccountRegistersOfAccount(this IScopedDictionary context)
        {
            return context.Query<IAccountRegister>();
        }

        public static IDictionary<DefaultAccountSettingType, IDefaultAccountSettingProjection> GetDefaultAccountSettings(this IScopedDictionary context)
        {
            return context.Query<IDefaultAccountSettingProjection>().ToDictionary(a => a.SettingType);
        }

        public static IDictionary<int, ISequenceNumberProjection> GetAccountIdentifierSequences(this IScopedDictionary context)
        {
            return context.Query<ISequenceNumberProjection>().ToDictionary(a => a.Id);
        }

        /// <summary>
        /// The event ids (cheque numbers) already used, by account id.
        /// </summary>
        public static IDictionary<int, IAllocatedAccountIdentifierSequenceNumberProjection> GetAllocatedAccountIdentifierSequenceNumbers(this IScopedDictionary context)
        {
            return context.Query<IAllocatedAccountIdentifierSequenceNumberProjection>().ToDictionary(a => a.AccountId);
        }

        public static ICompanySettingsProjection GetCompanySettings(this IScopedDictionary context)
        {
            return context.Query<ICompanySettingsProjection>().FirstOrDefault();
        }

        /// <summary>
        /// Registers the company preferences under <see cref="ScopedValues.BuildCompanyPreferencesMap"/>,
        /// read from the company file when first taken from the scope.
        /// </summary>
        public static void BuildCompanyPreferencesMap(this IScopedDictionary context)
        {
            context.SetScopedValue(ScopedValues.BuildCompanyPreferencesMap,
                new Lazy<ICompanyPreferencesProjection>(() => context.GetCompanyPreferences<ICompanyPreferencesProjection>()));
        }

        /// <summary>
        /// The send-e-mail profile that the company's default e-mail sender id names.
        /// </summary>
        public static ICompanySendEmailProfileProjection GetCompanySendEmailProfileByDefaultEmailSenderId(this IScopedDictionary context, int defaultEmailSenderId)
        {
            return context.GetById<ICompanySendEmailProfileProjection>(defaultEmailSenderId);
        }

        public static IDictionary<int, IJobProjection> GetJobs(this IScopedDictionary context)
        {
            return context.Query<IJobProjection>().ToDictionary(a => a.Id);
        }

        public static IDictionary<int, IItemProjection> GetItems(this IScopedDictionary context)
        {
            return context.Query<IItemProjection>().ToDictionary(a => a.Id);
        }

        /// <summary>
        /// The items kept in stock, by item id.
        /// </summary>
        public static IDictionary<int, IInventoryItemProjection> GetInventoryItems(this IScopedDictionary context)
        {
            return context.Query<IInventoryItemProjection>().ToDictionary(a => a.ItemId);
        }

        /// <summary>
        /// The inventory pools by id, as the entities the inventory services draw down, read once per
        /// scope (<see cref="ScopedValues.InventoryPools"/>).
        /// </summary>
        public static IDictionary<int, ISAPIInventoryPool> GetInventoryPools(this IScopedDictionary context)
        {
            return context.GetScopedValue<ScopedValues, IDictionary<int, ISAPIInventoryPool>>(ScopedValues.InventoryPools, true, null,
                () => context.Query<IInventoryPoolProjection>().ToDictionary(a => a.Id, InventoryPoolService.Map));
        }

        /// <summary>
        /// The date a payment settles a voucher on: today.
        /// </summary>
        public static DateTime GetPaymentSettlementDate(this IScopedDictionary context)
        {
            return DateUtility.TodayForServices();
        }

        /// <summary>
        /// The schedules of the recurring transactions, by the template they are made from.
        /// </summary>
        public static IDictionary<int, IEnumerable<IScheduleProjection>> GetScheduleDictionary(this IScopedDictionary context)
        {
            return context.Query<IScheduleProjection>().GroupBy(a => a.TemplateId)
                .ToDictionary(a => a.Key, a => (IEnumerable<IScheduleProjection>)a.ToList());
        }

        /// <summary>
        /// Every approval (bank-feed transaction matched to a journal line), with its journal line.
        /// </summary>
        public static IEnumerable<ISAPIBankFeedJournalLine> GetAllBankFeedJournalLinesAndRelatedTables(this IScopedDictionary context)
        {
            return context.Query<ISAPIBankFeedJournalLine>();
        }

        public static IDictionary<int, IProfitSplit> GetProfitSplits(this IScopedDictionary context)
        {
            return context.Query<IProfitSplit>().ToDictionary(a => a.Id);
        }

        /// <summary>
        /// The latest profit split (of the latest financial year), which a new year copies; null when
        /// the company has none.
        /// </summary>
        public static IProfitSplit GetCurrentProfitSplit(this IScopedDictionary context)
        {
            return context.Query<IProfitSplit>().OrderBy(a => a.FiscalYear).ThenBy(a => a.LastFiscalMonth).LastOrDefault();
        }

        /// <summary>
        /// The general journals the system posted when financial years were started (the year-end
        /// adjustments and profit distributions).
        /// </summary>
        public static IEnumerable<ISAPIGeneralAccountingEvent> GetSanfySystemTransactions(this IScopedDictionary context)
        {
            return context.Query<ISAPIGeneralAccountingEvent>().Where(a => a.IsSystem);
        }

        /// <summary>
        /// The first day of the financial year before the current one, as the last but one start of a
        /// new financial year recorded it (its year-end adjustment is dated that day); null when the
        /// company file has none.
        /// </summary>
        public static DateTime? GetPreviousSanfyDate(this IScopedDictionary context)
        {
            var startOfFinancialYear = context.GetAccountingProperties().StartOfFinancialYear;
            return context.GetSanfySystemTransactions()
                .Where(a => a.Memo == "End of Year Adjustment" && a.DateOccurred < startOfFinancialYear)
                .Select(a => (DateTime?)a.DateOccurred)
                .Max();
        }
    }
}
