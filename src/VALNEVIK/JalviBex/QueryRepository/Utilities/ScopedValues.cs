/*
 * Names the keys for values kept in a request's scoped dictionary, which the extension methods
 * read and write through GetScopedValue and SetScopedValue.
 */
namespace VALNEVIK.JalviBex.QueryRepository.Utilities
{
    /// <summary>
    /// Keys of the values cached in a request's scoped dictionary.
    /// </summary>
    public enum ScopedValues
    {
        /// <summary>
        /// Members take implicit numbers from 0 in declaration order, so inserting one renumbers
        /// every member after it.
        /// </summary>
        AccountSummaryRegister,
        AllEmploymentClassificationsWithEntityFrameworkProjection,
        AllPAndLRegisterSummaryByAccountId,
        BankFeedFullTransactionsFromDb,
        BankFeedTransactionProjections,
        BfCreationRuleProjections,
        BuildCompanyPreferencesMap,
        CardById,
        CarriedCategory,
        ClearLinesProjectionCache,
        CompanyDefaultForms,
        CurrentDefaultLocation,
        CustomListValueProjection,
        ExistingTransactionsKey,
        InventoryPools,
        IsAdjustment,
        IsAutoSendingZeroPayRun,
        IsReadyForReconciliationFromEventEnabled,
        IsTestMode,
        Job,
        JournalTransactions,
        NormalGrossPays,
        PayRun,
        PayRunBuilderContext_PayRunEvent,
        PayRunId,
        PaySuperEmployeeSummaryProjections,
        /// <summary>
        /// The non-generic GetScopedValue overload gives a loader to this key alone.
        /// </summary>
        PaymentMethods,
        PayrollCategory,
        RelatedJobIdTransactionIdsDelete,
        SkipDeleteRegisterValuesOfHeaderAccountsRule,
    }
}
