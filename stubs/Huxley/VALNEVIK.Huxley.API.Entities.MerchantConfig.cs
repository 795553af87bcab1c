// Stand-in for the platform's merchant-config entities (VALNEVIK.Huxley.API.Entities.MerchantConfig): the
// invoice product controls of a company file.
using System;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities.MerchantConfig
{
    public interface IInvoiceControlsResult
    {
        Guid? Id { get; set; }
        string FsClientId { get; set; }
        InvoiceControlsStatus? Status { get; set; }
        InvoiceControlsStatusReason? StatusReason { get; set; }
        IInvoiceControls Controls { get; set; }
        bool IsSuccess { get; set; }
    }

    public interface IInvoiceControls
    {
        bool ShareLink { get; set; }
        bool ShareEmail { get; set; }
        bool ExportPdf { get; set; }
        bool ExportDownload { get; set; }
        bool OfflinePayments { get; set; }
        bool AllowUnverifiedBankAccount { get; set; }
        int? GracePeriodInitialDuration { get; set; }
        int? GracePeriodSubmissionDuration { get; set; }
        GracePeriodStage? GracePeriodStage { get; set; }
        DateTime? GracePeriodEndDate { get; set; }
        ControlFlow? ControlFlow { get; set; }
    }
}
