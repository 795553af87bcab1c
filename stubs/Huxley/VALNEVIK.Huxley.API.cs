// Stand-in for the platform's codes (VALNEVIK.Huxley.API): the validation and exception codes this layer names,
// its data exceptions, the service exception, the live-service, mail-service and Single Touch Payroll exceptions,
// and the blank-text test.
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.API
{
    public enum ValidationCodes
    {
        NotSpecified = 0,
        Success,
        Generic,
        Unknown,
        AccountBankSubTypeCannotChangeTransactionWarning,
        AccountBankSubTypeCannotChangeWarning,
        AccountCannotAddChildLevelUnderHeaderType,
        AccountCannotBeBlank,
        AccountCannotBeDeletedReferencedByBankFeedAccountMapping,
        AccountCannotBeHeader,
        AccountCannotBeParentWarning,
        AccountCanNotChangeTypeofHeaderwithSplit,
        AccountCreditSubTypeCannotChangeWarning,
        AccountCurrencyCannotChangeTransactionWarning,
        AccountDeleteCannotDeleteBankFeedByAccount,
        AccountDeleteCannotDeleteLinkedFormatTemplate,
        AccountDeleteCurrentBalanceValuesMustBeZero,
        AccountDeleteHasLinkedJobBalance,
        AccountDeleteHasLinkedJobBudget,
        AccountDeleteHasLinkedJobRegister,
        AccountDeleteHasNonZeroAccountBudgets,
        AccountDeleteInUsedByCustomeSellingDetails,
        AccountDeleteInUsedByInventory,
        AccountDeleteInUsedByPayrollCategory,
        AccountDeleteInUsedByProfitSplitSetup,
        AccountDeleteRegisterValuesMustBeZero,
        AccountDoesNotExist,
        AccountHasLinkedJournalTransactions,
        AccountHasLinkedSaleOrPurchaseOrders,
        AccountIdentifierMandatoryForNonAlphaNumericIDAccountType,
        AccountingSetupValidation_InvalidFinancialYearMonth,
        AccountIsLinkedAndTypeChangeNotAllowed,
        AccountIsNotACashAccount,
        AccountLinkedToTimeBillingActivity,
        AccountMustBeABankAccount,
        AccountMustBeEquityType,
        AccountOpeningBalanceChangeExceedsNumberOfPossibleAdjustmentPeriods,
        AccountOpeningBalanceCurrentEarningsRuleFailed,
        AccountOpeningBalanceHistoricalBalancingRuleFailed,
        AccountSubtypeChangeFailedDueDefaultAccrual,
        AccountSubtypeChangeFailedDueDefaultBilling,
        AccountSubtypeChangeFailedDueDefaultBillPayment,
        AccountSubtypeChangeFailedDueDefaultInvoicePayment,
        AccountSubtypeChangeFailedDueDefaultInvoicing,
        AccountSubtypeChangeFailedDueDefaultTax,
        AccountSubTypeMustBeSet,
        AccountTypeHeaderChange,
        AccountTypeMustBeSet,
        AlphaAccountNumberMissingWarning,
        AlphaAccountParentMustHaveSameAccountType,
        AlphaAccountsParentMustBeAHeader,
        AmountIsZero,
        AmountMustBeGreaterThanOrEqualToMin,
        AmountMustBeLessThanOrEqualToMax,
        AnEmployeePaymentCannotBeProcessedForZeroAmount,
        ARTaxCodeDoesNotCalculateTax,
        AtoEftCodeBlank,
        AttachmentsSizeExceeded,
        BankingDetailsABAAccountNumberRequired,
        BankingDetailsBankAccountNameRequired,
        BankingDetailsBankNumberRequired,
        BankingDetailsFieldRequired,
        BankNumberFormatIncorrect,
        BankReconciliationChangedError,
        BusinessEvent_OriginalConnectedBusinessEventHasReversalsError,
        BusinessEvent_OriginalReversalBusinessEventHasConnectedEventsError,
        BusinessEventCreditCardSaleCannotBeUndone,
        BusinessEventTypeWithPaymentsMustHaveAssociatedBusinessEvent,
        CannotChangeHeaderAccountDueToCurrentBalance,
        CannotChangeHeaderAccountDueToLinkedJobBalance,
        CannotDeleteBusinessEventReferencedByGeneralAccounting,
        CannotSaveAccountWithNoDefaultTaxCode,
        CannotSaveWithCurrentEarningsAccountRecordIdThatDoesNotExist,
        CannotSaveWithoutCurrentEarningsAccountIsNotEquityAccount,
        CannotSaveWithoutCurrentEarningsAccountRecordId,
        CannotSaveWithoutRetainedEarningsAccountIsNotEquityAccount,
        CannotSaveWithoutRetainedEarningsAccountRecordId,
        CannotSaveWithRetainedEarningsAccountRecordIdThatDoesNotExist,
        CannotSetHeaderWarning,
        CantChangeAccCurrencyForLinkedAccWarning,
        CantChangeAccCurrencyForTaxWarning,
        CardDoesNotExist,
        CardIsNotActive,
        CardNotActive,
        CardNotFound,
        CashPaymentEvent_AccountExists_Error,
        CashPaymentEvent_AccountIsPostable_Error,
        CashPaymentEvent_CardExists_Error,
        CashPaymentEventCustomerCardAccountValidationMustBeDebitAccount_Error,
        CashPaymentEventMustHaveAccount_Error,
        CashPaymentEventPersonalCardAccountValidationMustBePersonalCashAccount_Error,
        CategoryIdentifierAlreadyExists,
        CategoryIdRequired,
        CommonMustBeGreaterThanZero,
        CompanyDefaultFormAlreadyExists,
        CustomerCardCannotBeDebited,
        DateBeforeLastFinYearOrAfterCurrentFinYear,
        DateBeforeLastOrCurrFinYear,
        DateBeforePreviousFinYear,
        DateInPastAndFinancialYear,
        DateNotFutureAndNotInNextPayrollYearAU,
        DateNotInNextPayrollYearAU,
        DateNotInThePayrollYear,
        DeductionLineDeductionPayrollCategoryMustExist,
        DefaultAccountsCannotBeDeleted,
        DictionaryIsAccountTypeForThisIdFormat,
        DuplicateChequeNumber,
        DuplicateTransactionNumbers,
        ElectronicCashPaymentEventLinesError,
        ElectronicPaymentEventMissingPaymentAllocation,
        EmailFormatIncorrect,
        EmployeePaymentEventLinePayrollCategoryMustBeSuper,
        EmployeePaymentEventLinePayrollCategoryMustExist,
        EmployeePaymentEventMissingJobAllocationInEmployeePaymentEvent,
        EmployeePaymentTemplateFinancialLinesWithJobMustBeDetail,
        EmployeePaymentTemplateLineAmountAboveLimit,
        EmployeePaymentTemplateLineHaveUniquePayrollCategoryId,
        EmployeeTemplateETPAmountPositive,
        EmployeeTemplateETPCodeRequired,
        EmployeeTerminated,
        EmployeeWithCurrentFinancialPeriodNotFound,
        EmploymentTerminationPaymentTotalCantBeNegative,
        EntityIdMustExist,
        ExceedsMaxLength,
        ExportSuperannuationEventsEmployeeCardIndentifierMustNotBeLongerThanTwoHundredAndForty,
        ExportSuperannuationEventsEmployeeCountryMustMatch,
        ExportSuperannuationEventsEmployeeEmailMustNotBeLongerThanTwoHundredAndForty,
        ExportSuperannuationEventsEmployeeEmailMustNotBeShorterThanFour,
        ExportSuperannuationEventsEmployeeFirstNameMustNotBeLongerThanForty,
        ExportSuperannuationEventsEmployeeIsTooYoung,
        ExportSuperannuationEventsEmployeeLastNameMustNotBeLongerThanForty,
        ExportSuperannuationEventsEmployeeMustExist,
        ExportSuperannuationEventsEmployeeMustHaveCountry,
        ExportSuperannuationEventsEmployeeMustHaveDateOfBirth,
        ExportSuperannuationEventsEmployeeMustHaveFirstName,
        ExportSuperannuationEventsEmployeeMustHaveLastName,
        ExportSuperannuationEventsEmployeeMustHavePhoneNumber,
        ExportSuperannuationEventsEmployeeMustHavePostCode,
        ExportSuperannuationEventsEmployeeMustHaveState,
        ExportSuperannuationEventsEmployeeMustHaveStreetAddress,
        ExportSuperannuationEventsEmployeeMustHaveSuburb,
        ExportSuperannuationEventsEmployeePhoneNumberMustNotBeLongerThanTwoHundredAndForty,
        ExportSuperannuationEventsEmployeePhoneNumberMustNotBeShorterThanFour,
        ExportSuperannuationEventsEmployeePostCodeMustBeValid,
        ExportSuperannuationEventsEmployeeStateMustBeValid,
        ExportSuperannuationEventsEmployeeStreetAddressMustNotBeBlank,
        ExportSuperannuationEventsEmployeeSuburbMustNotBeLongerThanTwoHundredAndForty,
        ExportSuperannuationEventsEmployeeTaxFileNumberMustBeTenDigits,
        ExportSuperannuationEventsFundMustNotBeSelfManaged,
        FieldAmountExceedsMoneyFormat,
        FieldIsMandatory,
        FinanceLine_AmountButNoAccount,
        FinanceLine_PayableCardLinkAccountUsed,
        FinanceLine_ReceivableCardLinkAccountUsed,
        FinanceTransactionMustHavePostableAccount,
        ForexTransactionNonZeroTaxCodeError,
        General_InvalidDateMonth,
        HeaderBudgetAmount,
        HourlyWagesLinesWithLinkedEntitlementsHaveEntitlementsAssigned,
        InvalidAccountIdForDictionaryAccount,
        InvalidAccountNumberFormatWarning,
        InvalidCurrencySettingWarning,
        InvalidDateValue,
        InvalidElectronicPaymentAccount,
        InvalidNumberOfLineTaxCodeTypeLCT,
        InvalidReferenceAccountNotFound,
        InvalidTaxCodeForTransaction,
        InventoryPool_OpenInventoryPoolTypeWarning,
        Investment_FundTypeCannotBeChanged,
        IPaySuperannuationEventLineAccountNotExist,
        JalviBex_DateInFuture,
        JalviBex_EmployeePaymentEventJobNotFound,
        JalviBex_EmployeePaymentEventLineListContainsSamePayrollCategory,
        JalviBex_EmployeePaymentEventPayPeriodEndAfterStart,
        JalviBex_EmployeePaymentTemplateJobNotFound,
        JalviBex_EmployeePaymentTemplateLineHourlyWagesWithEntitlementHasNoEntitlementAssigned,
        JalviBex_EmployeePaymentTemplateLinePayrollCategoryDoesNotExist,
        JalviBex_PayPeriodEndAfterStart,
        JalviBex_PropertyEntityNotFound,
        JalviBex_PropertyInvalid,
        JalviBex_PropertyValueBeforeConversionMonth,
        JalviBex_PropertyValueInCurrentPayrollYear,
        JalviBex_PropertyValueIsInLockedPeriod,
        JALVIBEX_RealtimeSuperAtLeastOneLinesRequired,
        JalviBex_SuperannuationFundDescriptionAlreadyExists,
        JobCannotBeBlank,
        JobCannotBeHeader,
        JobDoesNotExist,
        JournalLinesMustBalanceCredit,
        LastRolloverDateMustBeEmpty,
        LeadingWhitespace,
        LockDateDeletionNotPermitted,
        MinimumEmployeePaymentEventAllocationAmountBelowZero,
        MinimumEmployeePaymentEventAllocationReversalAmountAboveZero,
        MinimumEmployeePaymentEventAllocationReversalAmountBelowZero,
        MissingForeignKey,
        NetAmountCannotBeZero,
        OpeningBalance_EntryFeeVoucherIssuesMustBeConfirmedOrVoid,
        OpeningBalance_SeedVoucherIssuesMustBeConfirmedOrVoid,
        P_TMC_AccountHeaderIsUsedOnAnItem,
        P_TMC_AccountHeaderIsUsedOnDocumentTemplate,
        P_TMC_AccountHeaderIsUsedOnTaxCode,
        P_TMC_AccountHeaderIsUsedOnTransactions,
        P_TMC_AccountIdentifierMustBeUnique,
        P_TMC_AccountIsVisibleCanNotBeChanged,
        P_TMC_AccountIsVisibleLinkedToCityCouncil,
        P_TMC_AccountLevelGreaterThanMax,
        P_TMC_AccountTypeCannotBeStatistical,
        P_TMC_CannotChangeHeaderToDPE,
        P_TMC_HeaderCantBeLinkedToPayrollCategory,
        P_TMC_HeaderIsLinkedToCustomer,
        P_TMC_HeaderIsLinkedToJobBudget,
        P_TMC_HeaderIsLinkedToTimeBillingActivity,
        P_TMC_UnableToVerifyIfAccountVisibilityCanBeUpdated,
        P_TMC_UserCannotCreateSystemLevelAccount,
        P_TMC_UserCannotDecreaseParentAccountLowerThanFirstLevel,
        P_TMC_Validation_ValueOutOfPrecision,
        ParentAccountMustSpecifyDictionaryParentIfAlphaNumericPreferenceIsOn,
        PaymentMethodIdIsValid,
        PayRunTaxTableDataWasNotCorrect,
        PaySuperDateInFutureError,
        PaySuperEventLineEmployeeAddressMissingError,
        PaySuperEventLineEmployeeCardIdentifierMaxLengthRule,
        PaySuperEventLineEmployeeCardMustMatchStatusOnLiveSuper,
        PaySuperEventLineEmployeeCountryMustMatchRule,
        PaySuperEventLineEmployeeEmailMaxLengthRule,
        PaySuperEventLineEmployeeEmailMinLengthRule,
        PaySuperEventLineEmployeeFirstNameMaxLengthError,
        PaySuperEventLineEmployeeHasNoCountryError,
        PaySuperEventLineEmployeeHasNoDateOfBirthError,
        PaySuperEventLineEmployeeHasNoEmailError,
        PaySuperEventLineEmployeeHasNoFirstNameError,
        PaySuperEventLineEmployeeHasNoLastNameError,
        PaySuperEventLineEmployeeHasNoPhoneNumberError,
        PaySuperEventLineEmployeeHasNoPostCodeError,
        PaySuperEventLineEmployeeHasNoStateError,
        PaySuperEventLineEmployeeHasNoStreetAddressError,
        PaySuperEventLineEmployeeHasNoSuburbError,
        PaySuperEventLineEmployeeHasNoTaxFileNumberError,
        PaySuperEventLineEmployeeIsTooYoungError,
        PaySuperEventLineEmployeeLastNameMaxLengthError,
        PaySuperEventLineEmployeePaymentEventLineMustMatchStatusOnLiveSuper,
        PaySuperEventLineEmployeePhoneNumberMaxLengthRule,
        PaySuperEventLineEmployeePhoneNumberMinLengthRule,
        PaySuperEventLineEmployeePostCodeMustBeValidRule,
        PaySuperEventLineEmployeeStateMustBeValidRule,
        PaySuperEventLineEmployeeStreetAddressMaxLengthRule,
        PaySuperEventLineEmployeeSuburbMaxLengthRule,
        PaySuperEventLineEmployeeTaxFileNumberRegularExpressionRule,
        PaySuperEventLineLineAmountsMustSumToPositiveAmount,
        PaySuperIsMissingAccount,
        PaySuperSpendMoneyAccountDoesNotExist,
        PaySuperSpendMoneyAccountIsNotACashAccount,
        PeriodIsClosedAndPreferenceForChangeTransactionsIsNotSet,
        PersonalCardCannotBeDebited,
        PostEventFailsBecauseOfLockedYear,
        ProfitSplitAllocationAccountHasTransactions,
        ProfitSplitAllocationCurrentAccountCannotBeChanged,
        ProfitSplitAllocationCurrentAccountWithOpeningBalance,
        ProfitSplitAllocationsCannotBeEmpty,
        ProfitSplitAllocationsPercentageSumTo100,
        ProfitSplitAllocationTypeMustBePercentage,
        ProfitSplitAllocationTypePercentageOnlyError,
        ProfitSplitAllocationValue_MustBeGreaterThanOrEqualTo_Minimum,
        ProfitSplitUniqueAccountsWithinAllocation,
        RolloverReversalMustBeEmpty,
        RootLevelAccountNotHeader,
        RuleCodeDateOccurredBeforeFYPreviousAccessEntitlementConflict,
        RuleCodeDateOccurredBeforeFYPreviousNoAccessEntitlementWarning,
        RuleCodeEmployeePaymentTemplateLumpSumETotalAmountMinimumLimitWarning,
        ServiceSalesSelectIncomeAccount,
        ServiceSalesTransactionInvalidJob,
        SetupMessageBodyRequired,
        SpendMoneyMustBeToAAccountOrHaveALine,
        STP_READINESS_CHECK_EMPLOYER_ERROR,
        StringLengthIsValid,
        StringMustBeUpperCase,
        StringRegularExpressionMatch,
        StringRequired,
        SuperannuationDeductionBeforeTaxLineSuperannuationDeductionBeforeTaxPayrollCategoryMustExist,
        SuperannuationEventLineValidationFailure,
        SuperFundBsbInvalid,
        SuperFundNotLinkedToLiveSuper,
        SupplierIsLinkedToPurchasesNoUpdate,
        SystemAccountNotAllowRelation,
        TaxablePaymentsAppliedToNonSupplier,
        TaxablePaymentsMustHaveCardSet,
        TaxCodeCannotBeMixed,
        TaxCodeComponentCannotHaveNonPostableAccount,
        TaxCodeHasLinkedAccount,
        TaxCodeMissing,
        TaxCodeMustBeRegistrationReportable,
        TaxCodeTaxCodeIsCollectedInvalid,
        TaxCodeTaxCodeIsNotCollectedAndHasNoPaidBehaviour,
        TaxCodeTaxCodeMustExist,
        TaxLineTaxPayrollCategoryMustExist,
        TaxTransaction_PostableComponentMissingAccountOnSave,
        TfaSuperannuationFundMustBeLiveSuperFund,
        TrailingWhitespace,
        TransactionLinesCreditDebitRequired,
        TransactionLinesHaveMultipleThresholdTax,
        TransactionLinesZero,
        TransactionNoJobAssigned,
        TransferMoneyConnectedTransferNotFound,
        ValidationReceiptSpendMoneyAccountNonNegative,
        ValidationReceiptSpendMoneyAccountNotInvalid,
        ValidationReceiptSpendMoneyTransactionCardNonNegative,
        ValueCannotBeGreaterThanMaximumValue,
        ValueCannotBeLessThanMinimumValue,
        ValueDoesNotMatchRegularExpression,
        WagesLineHourlyWagesPayrollCategoryMustExist,
        Weighted_Earnings_Forbidden_Cant_Calculate,
        AccountMustBePostable,
        CustomerHasSales,
        DatetimeInvalid,
        DecimalValueCannotBeZero,
        EmployeePaymentEventTotalPercentageInvalid,
        EmployeePaymentTemplateElectronicPaymentMustHaveOneEAllocation,
        EmployeePaymentTemplateMustHaveOneLine,
        EmployeePaymentTemplateTotalPercentageInvalid,
        EmployeePaymentTemplateTransactionWithoutJobAssigned,
        EndDateOnOrAfterStartDate,
        EndDateRequiredWhenStartDateProvided,
        EventDateBeforeConversionMonth,
        EventDateInALockedPeriod,
        EventDateIs13PeriodChanged,
        EventDateIsNotInConversionPeriod,
        MaximumPercentageAmount,
        StringMustBeAtLeastMinLengthCharacters,

        // Codes the payroll line containers also pass by number; each is named after the code the
        // sibling containers pass in the same place.
        SuperannuationDeductionAfterTaxLineSuperannuationDeductionAfterTaxPayrollCategoryMustExist = 4845,
        SuperannuationExpenseLineSuperannuationExpensePayrollCategoryMustExist = 4847,
        EntitlementLineEntitlementPayrollCategoryMustExist = 4850,
        ExpenseLineExpensePayrollCategoryMustExist = 4851,
        LinePayrollCategoryMustExist = 4854,
        WagesLineAccountMustBePostable = 4876,
        WagesLineAccountMustExistInCompany = 4877,
    }

    public enum ExceptionCodes
    {
        BusinessLogicException,
        RecordNotFound,
        PayDirectOnlineServiceBadRequest,
        PayDirectOnlineServiceOtherHTTPStatusCodes,
        PayDirectOnlineServiceGeneralException,
        UnknownDigitalSignature,
        InvalidVerificationCode,
        MaxInvalidVerificationCode,
        MPoweredServicesAuthFailed,
        MPoweredServicesDuplicateAuthorisation,
        MPoweredServicesErrorInBackendVerificationCode,
        MPoweredServicesExceededAttemptLimit,
        MPoweredServicesExceededPaymentLimit,
        MPoweredServicesExpiredSmsCode,
        MPoweredServicesGeneralException,
        MPoweredServicesIncorrectSmsCode,
        MPoweredServicesInvalidAuthorisation,
        MPoweredServicesInvalidAuthoriser,
        MPoweredServicesInvalidBatch,
        MPoweredServicesMobileNumberNotVerified,
        MPoweredServicesNoSuccessfulStpLodgementsFound,
        MPoweredServicesNotAuthoriser,
        MPoweredServicesNotCreator,
        MPoweredServicesRedirectionEncountered,
        MPoweredServicesSerializationError,
        MPoweredServicesSmsFailed,
        MPoweredServicesUnexpectedException,
        MPoweredServicesValidationError,
        EmailFailedToSend,
        EmailInvalidConfiguration,
        EmailWithSeveralAttemptsFailed,
        FailedToConfigureCloudStorageQueue,
        CloudStorageQueueGenericException,
        CloudStorageQueueAccessException,
        CloudStorageBlobAccessException,
        GetSentEmailLogFailed,
        GetSentEmailLogFailedCannotFindEmail,
        GetSentEmailLogFailedUnknown,
        GetOnlineInvoiceFailedCannotFindInvoice,
        AccountNotSetOnTransaction,
        BusinessEventNotCreatedForTransaction,
        DefaultAccountNotSet,
        EntityNotFound,
        ItemNotFound,
        ValueCanNotBeIdentified,
        AccountRequired,
        JalviBexBusinessLayerNull,
        HuxleyCoreDataNullException,
        STPServiceRequestErrorException,
        STPServiceAuthorisationErrorException,
        STPServicePropertyException,
        STPServiceUnknownException,
        STP_READINESS_CHECK_INVOCATION_EXCEPTION,
        STP_READINESS_CHECK_InvalidOperationException,
    }

    /// <summary>A value an exception message names.</summary>
    public class ExceptionParameter
    {
    }

    /// <summary>The journal (source of entry) a journal transaction belongs to.</summary>
    public enum SourceJournalType
    {
        GeneralJournal,
        CashExpense,
        CashReceipt,
        Sale,
        Purchases,
        SupplierInvoice,
        SupplierPayment,
        NonInterfacingPaymentEvent,
        PaySuperannuation,
    }

    /// <summary>A fault in the data a request works on, with the code that names it.</summary>
    public class HuxleyDataException : Exception
    {
        public HuxleyDataException(ExceptionCodes code, string message, object data = null)
            : base(message)
        {
            Code = code;
        }

        public HuxleyDataException(ExceptionCodes code)
            : this(code, code.ToString())
        {
        }

        public ExceptionCodes Code { get; }
    }

    /// <summary>A fault in what a request asks the application to do, with the code that names it.</summary>
    public class HuxleyApplicationException : Exception
    {
        public HuxleyApplicationException(ExceptionCodes code, string message = null)
            : base(message ?? code.ToString())
        {
            Code = code;
        }

        public HuxleyApplicationException(string message)
            : base(message)
        {
        }

        public ExceptionCodes Code { get; }
    }

    public class HuxleyDataNotFoundException : Exception
    {
        public HuxleyDataNotFoundException(string message)
            : base(message)
        {
        }
    }

    /// <summary>A failed call to the direct-payment service, with the registration status known before it.</summary>
    public class HuxleyPayDirectOnlineServiceException : Exception
    {
        public HuxleyPayDirectOnlineServiceException(ExceptionCodes code, string message, int currentRegistrationStatus)
            : base(message)
        {
            Code = code;
            CurrentRegistrationStatus = currentRegistrationStatus;
        }

        public ExceptionCodes Code { get; }

        public int CurrentRegistrationStatus { get; }
    }

    /// <summary>A service refused a request; <see cref="ExceptionCode"/> says why.</summary>
    public class HuxleyServiceException : System.Exception
    {
        public HuxleyServiceException(ExceptionCodes exceptionCode, string message) : base(message)
        {
            ExceptionCode = exceptionCode;
        }

        public ExceptionCodes ExceptionCode { get; }
    }

    /// <summary>A failed call to the Single Touch Payroll gateway: the code that names the failure and the answer's detail.</summary>
    public class HuxleySingleTouchPayrollServiceException : Exception
    {
        public HuxleySingleTouchPayrollServiceException(ExceptionCodes code, Exception innerException, string message, string detail = null)
            : base(message, innerException)
        {
            Code = code;
            Detail = detail;
        }

        public ExceptionCodes Code { get; }

        public string Detail { get; }
    }

    /// <summary>A failed Single Touch Payroll readiness check: the code that names the failure and the answer's detail.</summary>
    public class HuxleySingleTouchPayrollReadinessCheckServiceException : Exception
    {
        public HuxleySingleTouchPayrollReadinessCheckServiceException(ExceptionCodes code, Exception innerException, string message, string detail = null)
            : base(message, innerException)
        {
            Code = code;
            Detail = detail;
        }

        public ExceptionCodes Code { get; }

        public string Detail { get; }
    }

    public static class StringExtensions
    {
        /// <summary>Whether the text is null, empty or white space only.</summary>
        public static bool IsBlank(this string value) => string.IsNullOrWhiteSpace(value);
    }

    /// <summary>A failed call to the super clearing service, with the code that names the failure.</summary>
    public class HuxleyMPoweredServicesException : Exception
    {
        public HuxleyMPoweredServicesException(ExceptionCodes code, Exception innerException, string message)
            : base(message, innerException)
        {
            Code = code;
        }

        public ExceptionCodes Code { get; }
    }

    /// <summary>Validation failures found outside the rules (e.g. by an outside service), as results.</summary>
    public class HuxleyValidationException : Exception
    {
        public HuxleyValidationException(IEnumerable<IValidationResult> validationResults, string message)
            : base(message)
        {
            ValidationResults = validationResults.ToList();
        }

        public IList<IValidationResult> ValidationResults { get; }
    }

    /// <summary>A failure of an online (live) service: e-mail, queues.</summary>
    public class HuxleyLiveServicesException : Exception
    {
        public HuxleyLiveServicesException(ExceptionCodes code, Exception innerException)
            : this(code, code.ToString(), innerException)
        {
        }

        public HuxleyLiveServicesException(ExceptionCodes code, string message)
            : this(code, message, null)
        {
        }

        public HuxleyLiveServicesException(ExceptionCodes code, string message, Exception innerException)
            : base(message, innerException)
        {
            Code = code;
        }

        public ExceptionCodes Code { get; }
    }

    /// <summary>A failed call to the mail/document service.</summary>
    public class HuxleyPopeyeServiceException : Exception
    {
        public HuxleyPopeyeServiceException(ExceptionCodes code, string message)
            : base(message)
        {
            Code = code;
        }

        public ExceptionCodes Code { get; }
    }
}
