// The start: does the host's part (a company file, a scope over it) and runs the program's own
// validators and services on input it makes, printing what comes back.
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Security.Licensing;
using VALNEVIK.Huxley.API.SingleTouchPayroll;
using VALNEVIK.Huxley.CompanyFile;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.Utilities.Http;
using VALNEVIK.JalviBex.API.Implementation;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PaymentValidation;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.Popeye;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Validators;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Stubs.WebServices;

// Creates the category through JalviBexDynamicType instead of a concrete class and sets only Id
// and Identifier; callers pass id 1 for the stored category and id 0 for each one that is
// validated or inserted.
static ISAPICategory Category(int id, string identifier)
{
    var category = JalviBexDynamicType<ISAPICategory>.NewInstance();
    category.Id = id;
    category.Identifier = identifier;
    return category;
}

// Walks the tree depth first and indents each level two spaces more than its parent, so a child's
// position shows which operation it sits under; a node whose Item is null prints as "(root)".
static void Print(Tree<IBusinessOperation> node, string indent = "  ")
{
    Console.WriteLine($"{indent}{node.Item?.GetType().Name ?? "(root)"}");
    foreach (var child in node.Children)
    {
        Print(child, indent + "  ");
    }
}

// The company file holds one category, "RET" with id 1, and the validator and service read it
// through the scope built next.
var companyFile = new InMemoryCompanyFile().Add(Category(1, "RET"));
var scope = new ScopedDictionary(new ExecutionContext { CompanyFile = companyFile });

// Each identifier is validated as a new category: one already in the file, one with a leading
// space, and one that is not stored.
foreach (var identifier in new[] { "RET", " WHS", "WHS" })
{
    Console.WriteLine($"Validate category '{identifier}':");
    // A fresh validator runs for each identifier, and every result prints its property and code;
    // an identifier with no results prints only its heading.
    foreach (var result in new CategoryValidator().Validate(scope, Category(0, identifier)))
    {
        Console.WriteLine($"  {result.PropertyName}: {result.Code}");
    }
}

// Print lists whatever operations InsertItem added under this root.
var root = new Tree<IBusinessOperation>(scope);
new CategoryService().InsertItem(root, Category(0, "WHS"));
Console.WriteLine("Insert category 'WHS':");
Print(root);

// Online payments, a payment-information check, super clearing, the mail service and the STP readiness check,
// against the loopback stand-in of the outside services.
using (var services = new LoopbackWebServices())
{
    // Each service address points at the loopback services, so every call below is answered inside
    // this process.
    var settings = JalviBexDynamicType<IHuxleyConfigurationSettings>.NewInstance();
    settings.MerchantConfigServiceApiUrl = services.MerchantConfigUrl;
    settings.MerchantConfigServiceResourceId = LoopbackWebServices.MerchantConfigResource;
    settings.IdamConfigurationSettings = JalviBexDynamicType<IIdamConfigurationSettings>.NewInstance();
    settings.IdamConfigurationSettings.AuthorizationServerHost = services.SignInUrl;
    // The C# literal "\\\\b" is the JSON text \\b, which JSON reads as the regex \b; the pattern
    // therefore matches a word of 6 to 10 digits, such as the 8-digit 12345678 in the content
    // checked below.
    settings.PaymentInformationIdentificationRules = "[{\"IsEnabled\":true,\"TargetType\":\"AccountNumber\",\"RegexPattern\":\"\\\\b\\\\d{6,10}\\\\b\"}]";
    settings.PopeyeApiDeveloperKey = LoopbackWebServices.PopeyeApiDeveloperKey;
    settings.PopeyeApiUrl = services.PopeyeUrl;
    var licence = JalviBexDynamicType<ICompanyFileLicence>.NewInstance();
    licence.ProductProfile = JalviBexDynamicType<IProductProfile>.NewInstance();
    var context = new ExecutionContext { CompanyFile = companyFile, Configuration = settings, Licence = licence };
    // The file id is new on each run, and the merchant account is stored under it so the lookup
    // for this file finds a verified, active account.
    var file = Guid.NewGuid();
    services.MerchantAccounts[file] = new MerchantAccount { ApplicationStatus = "VERIFIED", ProductStatus = "ACTIVE", HasOipEligibility = true };

    // The result is cast to the concrete operation; if the service returned another operation
    // type, the cast would throw InvalidCastException.
    var onlinePayments = (GetMerchantConfigBusinessOperation)new MerchantConfigService(context).GetOnlinePaymentSettings(new OnlinePaymentSettingsRequestBusinessOperation(file, "SN-1"));
    Console.WriteLine($"Online payments of file {file}: {onlinePayments.Result.OnlinePaymentsRegistrationStatus}");

    var content = new PaymentValidationItem { ValidationContent = "Please pay into account 12345678." };
    // The settings carry the identification rules that the check applies to the item's content.
    var check = (PaymentValidationResultBusinessOperation)new PaymentValidationService().ProcessRequest(new PaymentValidationRequestBusinessOperation(settings, new List<PaymentValidationItem> { content }, file, "Invoices", "Send"));
    Console.WriteLine($"Payment information in '{content.ValidationContent}': {check.Status}");

    var superClearing = new MSuperService(services.SuperClearingUrl, new Version(2024, 3, 0, 1));
    Console.WriteLine($"Super clearing service: {superClearing.GetSuperServiceAvailabilityStatus().LiveSuperServiceAvailabilityStatus}");

    var credential = new PopeyeEmailService().GetFileUploadCredential(context, file);
    Console.WriteLine($"Attachment upload credential of file {file}: bucket {credential.Bucket}, path {credential.Path}");

    // The payload comes from a file with no employees and no payroll categories; the request times
    // out after 10 seconds.
    var readiness = new SingleTouchPayrollReadinessCheckService().ExecuteReadinessCheck(new HttpRequestSetting { Url = services.StpReadinessCheckUrl, TimeoutSeconds = 10 },
        new StpReadinessCheckPayloadBuilder().Build(new StpReadinessCheckBusinessOperation
        {
            CompanyFileId = file, EmployeePayrollDetails = new Dictionary<int, IEmployeePayrollDetailProjection>(), PayrollCategories = new Dictionary<int, IPayrollCategoryProjection>()
        }));
    // Each result's first parameter is cast to StpReadinessCheckEmployerErrorParams and the
    // messages are joined with "; "; with no results nothing follows the colon.
    Console.WriteLine($"STP readiness check of file {file}: {string.Join("; ", readiness.Select(a => ((StpReadinessCheckEmployerErrorParams)a.Parameters[0]).Message))}");
}
