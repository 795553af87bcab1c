/*
 * Checks the text of each item in a payment validation request for payment information and reports
 * one reason for each item where the rules find a match. ProcessRequest returns Pass when at least
 * one reason is found, Fail when none is, and Error with the exception message if anything throws.
 * For every item it also builds analysis records, one per transaction or one for the whole item,
 * and writes each as a JSON debug line under an operation id shared by the whole request. The
 * rules helper is state shared across calls: if none is injected, the first item with content
 * builds it from that request's configuration, and later requests reuse it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.API.Implementation;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums.OnlinePayments;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.ApplicationServices.Container.API;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using Newtonsoft.Json;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PaymentValidation
{
    /// <summary>
    /// Service for validating payment information in AR invoices, emails, and templates.
    /// Detects payment indicators to identify invoices containing payment information.
    /// </summary>
    public class PaymentValidationService : IPaymentValidationService
    {
        /// <summary>
        /// Falls back to the class logger when none is injected, so logging calls never need a null
        /// check.
        /// </summary>
        private readonly ILogger _logger;
                
        /// <summary>
        /// Not readonly because DetectPaymentInformation assigns it on first use; once it is set,
        /// the rules in later requests' configurations are not read.
        /// </summary>
        private IPaymentInformationIdentificationRulesHelper _paymentInformationIdentificationRulesHelper;

        /// <summary>
        /// Uses the default logger and leaves the rules helper to be built lazily from the first
        /// request's configuration.
        /// </summary>
        public PaymentValidationService()
            : this(null, null) { }

        public PaymentValidationService(
            ILogger logger,
            IPaymentInformationIdentificationRulesHelper paymentInformationIdentificationRulesHelper)
        {
            _logger = logger ?? LogManager.GetCurrentClassLogger();
            _paymentInformationIdentificationRulesHelper = paymentInformationIdentificationRulesHelper;
        }

        /// <summary>
        /// Processes the payment validation request and returns the validation result.
        /// </summary>
        /// <param name="businessOperation">The payment validation request business operation</param>
        /// <returns>Payment validation result business operation</returns>
        public IBusinessOperation ProcessRequest(PaymentValidationRequestBusinessOperation businessOperation)
        {
            // Any exception during detection, record building or logging is turned into an Error
            // result instead of reaching the caller.
            try
            {
                var paymentReasons = this.ProcessValidationItems(businessOperation);

                // Pass here means payment information was found. For example, with three items of
                // which one matches, there is one reason and the status is Pass; with no match
                // anywhere it is Fail.
                return new PaymentValidationResultBusinessOperation(
                    paymentReasons.IsNotEmpty() ? PaymentIdentificationStatus.Pass : PaymentIdentificationStatus.Fail,
                    paymentReasons);
            }
            catch (Exception ex)
            {
                _logger.ErrorException(
                    $"Error in payment validation for company: {businessOperation.CompanyUid}",
                    ex);
                // The Error result carries an empty reason list, so callers cannot tell which
                // items matched before the failure.
                return new PaymentValidationResultBusinessOperation(
                    PaymentIdentificationStatus.Error,
                    new List<IPaymentIdentificationReason>(),
                    $"Payment validation failed: {ex.Message}");
            }
        }

        private List<IPaymentIdentificationReason> ProcessValidationItems(
            PaymentValidationRequestBusinessOperation businessOperation)
        {
            // A fresh GUID per request lets all debug records from one call be grouped together.
            var operationId = Guid.NewGuid().ToString();
            var configuration = businessOperation.Configuration;
            var items = businessOperation.ValidationItems;
            var paymentReasons = new List<IPaymentIdentificationReason>();

            // A null or empty item list returns no reasons, which ProcessRequest reports as Fail.
            if (items is null or not { Count: > 0 })
            {
                return paymentReasons;
            }

            foreach (var item in items)
            {
                // Items with empty content still pass through here and produce analysis records
                // with no matches.
                var (results, paymentReason) = this.AnalyzeItemForPaymentInfo(item, configuration);

                if (paymentReason is not null)
                {
                    paymentReasons.Add(paymentReason);
                    _logger.Debug(
                        $"Payment detected in {item.ResourceType} from {item.ResourceId}");
                }

                // Build all analysis records and serialize each as a debug line
                foreach (var analysisData in BuildAnalysisRecords(businessOperation, operationId, item, results))
                {
                    var json = JsonConvert.SerializeObject(analysisData);
                    _logger.Debug("Analysis records for payment information identification: " + json);
                }
            }

            return paymentReasons;
        }

        private (List<PaymentInformationIdentificationResult> Results, IPaymentIdentificationReason PaymentReason)
            AnalyzeItemForPaymentInfo(PaymentValidationItem item, IHuxleyConfigurationSettings configuration)
        {
            // Skipping empty content also means the rules helper is not built for such an item.
            if (string.IsNullOrEmpty(item.ValidationContent))
            {
                return (new List<PaymentInformationIdentificationResult>(), null);
            }

            var results = this.DetectPaymentInformation(item.ValidationContent, configuration);
            // An item gets at most one reason, however many rule matches its content has.
            var paymentReason = results.IsNotEmpty() ? this.CreatePaymentReason(item) : null;
            return (results, paymentReason);
        }

        private IEnumerable<AnalysisData> BuildAnalysisRecords(
            PaymentValidationRequestBusinessOperation businessOperation,
            string operationId,
            PaymentValidationItem item,
            List<PaymentInformationIdentificationResult> results)
        {
            // For template content, the logged text is the XML element around each matched value,
            // deduplicated and joined with commas; with no matches this gives an empty string.
            // Other resource types log their full content.
            var processedContent = item.ResourceType == PaymentResourceType.TemplateContent
                ? string.Join(",",
                      results
                          .Select(r => XmlExtractor.ExtractElementByContent(item.ValidationContent, r.MatchedValue))
                          .Distinct())
                : item.ValidationContent;

            // Build match list once — shared across all AnalysisData records
            var matchList = results
                .Select(r => new MatchResult
                {
                    Rule = r.TargetType.ToString(),
                    MatchedValue = r.MatchedValue,
                })
                .ToList();

            // With transaction details there is one record per transaction carrying the invoice
            // fields; three transactions give three records that share the same match list.
            if (item.TransactionDetails?.Any() == true)
            {
                foreach (var transaction in item.TransactionDetails)
                {
                    yield return new AnalysisData
                    {
                        OperationId = operationId,
                        CompanyFileGuid = businessOperation.CompanyUid?.ToString(),
                        ProductType = businessOperation.Source.ToString(),
                        OperationType = businessOperation.Operation,
                        ResourceId = item.ResourceId,
                        InvoiceId = transaction.InvoiceId.ToString(),
                        PaymentInformationLocation = item.ResourceType.ToString(),
                        ValidationContent = processedContent,
                        HasPaymentInformation = results.IsNotEmpty(),
                        Amount = transaction.Amount,
                        TotalAmount = transaction.TotalAmount,
                        InvoiceNumber = transaction.InvoiceNumber,
                        ResourceName = item.ResourceName,
                        CustomerType = transaction.CustomerType,
                        InvoiceStatus = transaction.InvoiceStatus,
                        Matches = matchList,
                    };
                }
                // Ends here so the item-level record below is not also emitted.
                yield break;
            }

            // Without transaction details, a single record is written for the item, with no
            // invoice fields.
            yield return new AnalysisData
            {
                OperationId = operationId,
                CompanyFileGuid = businessOperation.CompanyUid?.ToString(),
                ProductType = businessOperation.Source.ToString(),
                OperationType = businessOperation.Operation,
                ResourceId = item.ResourceId,
                PaymentInformationLocation = item.ResourceType.ToString(),
                ValidationContent = processedContent,
                HasPaymentInformation = results.IsNotEmpty(),
                ResourceName = item.ResourceName,
                Matches = matchList,
            };
        }

        private List<PaymentInformationIdentificationResult> DetectPaymentInformation(
            string content, IHuxleyConfigurationSettings configuration)
        {
            // The helper is built from the configuration of the first request whose item has
            // content, and is then kept for all later calls.
            if (_paymentInformationIdentificationRulesHelper is null)
            {
                _paymentInformationIdentificationRulesHelper = new PaymentInformationIdentificationRulesHelper(
                    configuration.PaymentInformationIdentificationRules,
                    configuration.PaymentInformationIgnoreRules);
            }

            // An empty list means no payment information was found in the content.
            return _paymentInformationIdentificationRulesHelper.IdentifyPaymentInformation(content);
        }

        private IPaymentIdentificationReason CreatePaymentReason(PaymentValidationItem item)
        {
            var message = this.GeneratePaymentMessage(item);
            // The reason object is created through the dynamic type factory and filled with the
            // item's resource type, id and message.
            var reasonObj = JalviBexDynamicType<IPaymentIdentificationReason>.NewInstance();
            reasonObj.ResourceType = item.ResourceType;
            reasonObj.ResourceId = item.ResourceId;
            reasonObj.Message = message;
            return reasonObj;
        }

        private string GeneratePaymentMessage(PaymentValidationItem item)
        {
            // Resource types without their own message get the generic text.
            return item.ResourceType switch
            {
                PaymentResourceType.InvoiceComment => "There is payment information in invoice comment.",
                PaymentResourceType.EmailContent => "There is payment information in email content.",
                PaymentResourceType.TemplateContent => "There is payment information in template content.",
                _ => "Payment information detected",
            };
        }
    }
}
