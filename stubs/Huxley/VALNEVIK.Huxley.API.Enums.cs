// Stand-in for the platform's enums (VALNEVIK.Huxley.API.Enums). The invoice-control enums come from the
// merchant-config service's answers; this code names none of their members.
namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The kind of event an identifier sequence numbers. General journals and the system's general
    /// accounting events share one sequence.
    /// </summary>
    public enum IdentifierSequenceEventType
    {
        GeneralJournal = 1,
        GeneralAccountingEvent = GeneralJournal,
        ClientPayment = 2,
        ClientReceipt = 3,
        CashReceipt = 4,
        Sale = 5,
        MiscSale = 6,
        ServiceSale = 7,
        Purchases = 8,
        PurchasesForExpense = 9,
        PayrollPayment = 10,
    }

    /// <summary>Where a cash transaction was entered.</summary>
    public enum TransactionSourceOption
    {
        NotSpecified,
        JalviBex,
    }

    public enum BusinessEventOfType
    {
        Purchase,
        Sale,
        Accrual,
    }

    public enum BusinessEventTemplateType
    {
        CashPayment_Refund,
        CashPayment_Standard,
        CashReceipt_Refund,
        CashReceipt_Standard,
        JournalTransaction,
        JournalTransactionForeign,
    }

    public enum PurchaseOrderLineTemplateType
    {
        Purchase_Changing,
        Purchase_FinalCancellation,
        Purchase_New,
        Purchase_PartialCancellation,
        Purchase_PartialFinal,
        Purchase_PartialReceivingNoInvoice,
    }

    public enum PurchaseQuoteLineTemplateType
    {
        Purchase_Changing,
        Purchase_Expired,
        Purchase_FinalCancellation,
        Purchase_New,
        Purchase_PartialCancellation,
        Purchase_PartialFinal,
    }

    public enum SaleOrderLineTemplateType
    {
        OpeningBalance_SaleOrder,
        Sale_Changing,
        Sale_FinalCancellation,
        Sale_New,
        Sale_PartialCancellation,
        Sale_PartialFinal,
        Sale_PartialShippingNoInvoice,
    }

    public enum SaleQuoteLineTemplateType
    {
        Sale_Changing,
        Sale_Expired,
        Sale_FinalCancellation,
        Sale_New,
        Sale_PartialCancellation,
        Sale_PartialReceiving,
        Sale_PartialShipping,
    }

    public enum InvoiceControlsStatus
    {
    }

    public enum InvoiceControlsStatusReason
    {
    }

    public enum GracePeriodStage
    {
    }

    public enum ControlFlow
    {
    }

    public enum PayDirectRegistrationStatus
    {
        Unregistered,
        RegisteredButNoBankInformationProvided
    }

    /// <summary>The kind of event a business-event line belongs to (stored as its number).</summary>
    public enum BusinessEventLineTypes
    {
        Spend,
        CashReceipt,
        CashPayment,
        Sale,
        Purchase,
        GeneralAccounting,
        BuildItem,
        InventoryAdjustment,
        ReceivePayment,
        PayRefundLine,
        PayBillLine,
        ReceiveRefundLine,
        TransferMoneyLine,
    }

    /// <summary>The live service whose status is asked for.</summary>
    public enum ServiceRegistrationForService
    {
        SuperChange,
        Stp,
    }

    public enum LiveSuperServiceAvailabilityStatus
    {
        Unavailable,
        RegistrationOnly,
        FullyAvailable,
    }

    public enum LiveSuperServiceRegisterStatus
    {
        InProgress,
        Registered,
        NotRegistered,
    }

    /// <summary>How a payroll category is reported to the ATO through Single Touch Payroll.</summary>
    public enum STPCategory
    {
        /// <summary>Not reported (the default).</summary>
        NOT_REPORTABLE,
        ETP_INTERNATIONAL,
        ETP_INTERNATIONAL_UNMATCHED,
        ETP_OTHER,
        US_LUMP_SUM_E,
        /// <summary>Unused leave paid on a genuine redundancy, invalidity or early retirement (lump sum A, type R).</summary>
        LUMP_SUM_A_R,
        /// <summary>The tax-free part of a genuine redundancy payment (lump sum D).</summary>
        LUMP_SUM_D,
        /// <summary>Unused leave paid on termination (paid leave, type U).</summary>
        PAID_LEAVE_U,
        /// <summary>The earnings super guarantee is worked out on (a synthetic item of the pay event).</summary>
        QualifyingEarnings,
    }
}
