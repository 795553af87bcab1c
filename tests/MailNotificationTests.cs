/*
 * Tests the mail and notification paths end to end against local services: storage queues and
 * blobs served by Azurite, a service bus queue, and a loopback HTTP server answering for the
 * Popeye mail service. MailServices is a class fixture shared by every test in
 * MailNotificationTests. It starts Azurite lazily on the first queue name requested, posts e-mails
 * to the mail service, and tears both down on dispose. Queue tests push notifications and invoice
 * e-mails through the program's services and read the raw JSON back. Popeye tests first send an
 * invoice and then read logs, links and credentials for it, or inject HTTP failures through the
 * server's outage table to check exception codes. The last tests check only the operation trees
 * built for linked documents and the lookup of a send-email profile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Microsoft.WindowsAzure.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ApplicationServices.Container;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Notification;
using VALNEVIK.Huxley.API.Entities.SendEmail;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.CompanyFile;
using VALNEVIK.Huxley.Utilities.AzureQueue;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using VALNEVIK.JalviBex.API.Container.Services;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.AuditNotifications;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.BusinessObjectServices;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.Notification;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.Popeye;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SmartBills;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SmartInvoices;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.BusinessOperations.Services;
using VALNEVIK.JalviBex.BusinessOperations.SmartBills;
using VALNEVIK.Popeye.SDK;
using VALNEVIK.Popeye.SDK.Contracts;
using VALNEVIK.Popeye.SDK.Services;
using VALNEVIK.Stubs.WebServices;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;
using LogLevel = VALNEVIK.Huxley.VersionIndependent.Utilities.Logging.LogLevel;
using ContainerEmailMessage = VALNEVIK.Huxley.ApplicationServices.Container.API.IEmailMessage;
using IEmailContainer = VALNEVIK.Huxley.ApplicationServices.Container.API.IEmailContainer;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>
    /// The host's outside services for the mail tests: Azurite (from npm, started here unless already
    /// listening) for the storage queue, and the loopback web-service stand-in for the mail service.
    /// </summary>
    public sealed class MailServices : IDisposable
    {
        public const string StorageConnectionString = "UseDevelopmentStorage=true";

        /// <summary>
        /// Lazy, so Azurite starts at most once and only when a test asks for a queue; a null value
        /// means an instance already running was found and is left alone.
        /// </summary>
        private readonly Lazy<Process> _azurite = new Lazy<Process>(StartAzurite);

        public MailServices()
        {
            // Points the program's Popeye settings at the loopback server and its developer key;
            // the WebServices initializer runs before this body, so its URL is already available.
            Settings = New<IHuxleyConfigurationSettings>();
            Settings.PopeyeApiDeveloperKey = LoopbackWebServices.PopeyeApiDeveloperKey;
            Settings.PopeyeApiUrl = WebServices.PopeyeUrl;
        }

        public LoopbackWebServices WebServices { get; } = new LoopbackWebServices();

        public IHuxleyConfigurationSettings Settings { get; }

        /// <summary>A new queue name (also its blob container's), once Azurite is up.</summary>
        public string NewQueueName()
        {
            // Reading the lazy value blocks until both emulator ports accept connections.
            _ = _azurite.Value;
            // The N format gives 32 lowercase hex digits with no hyphens, so the name is 37
            // characters of lowercase letters, digits and one hyphen, which fits the naming rules
            // for both storage queues and blob containers.
            return "mail-" + Guid.NewGuid().ToString("N");
        }

        /// <summary>Sends an e-mail to the mail service, as the program's sending side does.</summary>
        public void Send(EmailRequest request)
        {
            using (var client = new HttpClient())
            {
                // The path is appended directly, so the configured URL must carry its own trailing
                // slash, as the online invoice test also assumes.
                var message = new HttpRequestMessage(HttpMethod.Post, Settings.PopeyeApiUrl + "emails")
                {
                    Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json")
                };
                message.Headers.Add(PopeyeClient.ApiKeyHeader, LoopbackWebServices.PopeyeApiDeveloperKey);
                // A non-success status fails the calling test here, before any later read depends
                // on the e-mail having arrived.
                Assert.True(client.Send(message).IsSuccessStatusCode);
            }
        }

        public void Dispose()
        {
            // The HTTP server goes first; only a process this fixture started is killed, together
            // with its child processes, so an Azurite started outside the tests keeps running.
            WebServices.Dispose();
            if (_azurite.IsValueCreated && _azurite.Value != null)
            {
                _azurite.Value.Kill(true);
            }
        }

        private static Process StartAzurite()
        {
            // If something already listens on both the blob and queue ports it is reused, and
            // nothing is started.
            if (Listening(10000) && Listening(10001))
            {
                return null;
            }

            var root = AppContext.BaseDirectory;
            // Walks up from the test output folder to the folder holding the solution file, where
            // the local npm install is kept.
            while (!File.Exists(Path.Combine(root, "JalviBex.sln")))
            {
                // The trailing separator is trimmed because GetDirectoryName of a path ending in a
                // separator returns that same directory, which would loop forever.
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }

            var prefix = Path.Combine(root, ".azurite");
            var azurite = Path.Combine(prefix, "node_modules", ".bin", "azurite");
            // npm runs only when the local binary is missing, so later runs reuse the installed
            // package.
            if (!File.Exists(azurite))
            {
                Run("npm", $"install --prefix \"{prefix}\" --no-audit --no-fund azurite@3.37.0");
            }

            // Started without waiting: in-memory persistence leaves nothing on disk, every service
            // binds to loopback, and the API version check is skipped so requests are not rejected
            // for their version.
            var process = Run(azurite, "--silent --disableTelemetry --inMemoryPersistence --skipApiVersionCheck --blobHost 127.0.0.1 --queueHost 127.0.0.1 --tableHost 127.0.0.1", false);
            var started = Stopwatch.StartNew();
            // Polls every 200 ms until both ports accept connections, failing after 60 seconds or
            // as soon as the process has exited.
            while (!(Listening(10000) && Listening(10001)))
            {
                Assert.True(started.Elapsed < TimeSpan.FromSeconds(60) && !process.HasExited, "Azurite did not start");
                System.Threading.Thread.Sleep(200);
            }

            return process;
        }

        private static Process Run(string file, string arguments, bool wait = true)
        {
            // Output and error are redirected and drained asynchronously below, so the child
            // process cannot stall on a full pipe.
            var start = new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Path.GetTempPath() };
            var process = Process.Start(start);
            process.OutputDataReceived += (_, _) => { };
            process.ErrorDataReceived += (_, _) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Only install steps wait, and they must exit with code 0 or the fixture, and with it
            // the test, fails.
            if (wait)
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }

            return process;
        }

        /// <summary>
        /// A completed TCP connect to loopback counts as the port being served; any socket error,
        /// such as a refused connection, counts as not listening.
        /// </summary>
        private static bool Listening(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// xUnit creates one MailServices for the whole class and disposes it after the last test, so
    /// the emulator and HTTP server are shared; tests stay apart by using fresh queue names and
    /// company file ids.
    /// </summary>
    public class MailNotificationTests : IClassFixture<MailServices>
    {
        /// <summary>
        /// One company file id for the class, used where a test reads only its own queue or tree
        /// and never searches the mail service by company file.
        /// </summary>
        private static readonly Guid FileGuid = Guid.NewGuid();
        private readonly MailServices _services;

        public MailNotificationTests(MailServices services)
        {
            _services = services;
        }

        private static IEmailMessageTo To(string name, string email)
        {
            var to = New<IEmailMessageTo>();
            to.ToName = name;
            to.ToEmail = email;
            return to;
        }

        /// <summary>
        /// The attachment bytes are only the name's text; a key name adds a storage reference whose
        /// upload password is pw- plus the key, which the invoice e-mail test reads back.
        /// </summary>
        private static IEmailMessageContent Attachment(string name, AttachmentContentType type, string keyName = null)
        {
            var content = New<IEmailMessageContent>();
            content.Attachment = New<IEmailAttachment>();
            content.Attachment.Name = name;
            content.Attachment.ContentType = type;
            content.Attachment.Content = Encoding.UTF8.GetBytes("%PDF " + name);
            if (keyName != null)
            {
                content.Attachment.S3AttachmentReference = New<IS3AttachmentReference>();
                content.Attachment.S3AttachmentReference.Filename = name;
                content.Attachment.S3AttachmentReference.KeyName = keyName;
                content.Attachment.S3AttachmentReference.UploadPassword = "pw-" + keyName;
                content.Attachment.S3AttachmentReference.MimeType = "application/pdf";
            }

            return content;
        }

        /// <summary>
        /// Fills in the fixed sender, single recipient, subject and body that the assertions
        /// compare against; it is generic so both the business-layer and the container e-mail
        /// interfaces can be built.
        /// </summary>
        private static T Email<T>(params IEmailMessageContent[] content) where T : class, IEmailMessage
        {
            var email = New<T>();
            email.FromName = "Bay Bikes";
            email.FromEmail = "accounts@baybikes.example";
            email.To.Add(To("Ann Lee", "ann@example.com"));
            email.Subject = "Invoice INV-0042";
            email.MessageBody = "Please find your invoice attached.";
            content.ToList().ForEach(email.Content.Add);
            return email;
        }

        /// <summary>
        /// Each detail gets new Uid and customer ids, link delivery, item layout and the payment
        /// footer; the e-mail or the SMS may be null.
        /// </summary>
        private static INotificationDetails Detail(EmailResourceType type, IEmailMessage email, ISmsMessage sms = null)
        {
            var detail = New<INotificationDetails>();
            detail.CompanyName = "Bay Bikes";
            detail.EmailMessage = email;
            detail.SmsMessage = sms;
            detail.Uid = Guid.NewGuid();
            detail.CustomerId = Guid.NewGuid();
            detail.ResourceType = type;
            detail.DocumentNumber = "INV-0042";
            detail.ContentDelivery = ContentDelivery.Link;
            detail.LayoutType = LayoutType.Item;
            detail.AppendPaymentDetailsFooter = true;
            return detail;
        }

        /// <summary>
        /// Runs only the JSON building, with no queue involved, and returns the first entry of
        /// Messages.
        /// </summary>
        private static JObject Message(params INotificationDetails[] details) =>
            (JObject)JObject.Parse(NotificationService.CreateEmailJsonRequest(Guid.NewGuid(), new NotificationRequestBusinessOperation(FileGuid, details.ToList())))["Messages"][0];

        [Fact]
        public void Queue_an_invoice_notification_with_cc_sms_and_attachment_and_read_it_back()
        {
            var email = Email<IEmailMessage>(Attachment("INV-0042.pdf", AttachmentContentType.PDF, "files/inv-0042"));
            email.CcToEmail.Add(To("Bob", "bob@example.com"));
            // The address here is only a space; the read-back finds a single CC entry, so such
            // recipients are dropped from the queued message.
            email.CcToEmail.Add(To("Nobody", " "));
            var sms = New<ISmsMessage>();
            sms.FromName = "BayBikes";
            var smsTo = New<ISmsMessageTo>();
            smsTo.ToName = "Ann";
            smsTo.ToPhoneNumber = "0400111222";
            smsTo.Content = "Invoice INV-0042 is ready";
            sms.To.Add(smsTo);
            var queue = new CloudStorageQueue(_services.NewQueueName(), MailServices.StorageConnectionString);
            var request = new NotificationRequestBusinessOperation(FileGuid, new List<INotificationDetails> { Detail(EmailResourceType.Invoice, email, sms) });

            // After enqueuing, AddBusinessOperation hands back the same request object it was
            // given.
            Assert.Same(request, new NotificationService(queue).AddBusinessOperation(request));

            // Another instance on the same queue reads it, and the message is then gone from the queue.
            var json = JObject.Parse(new CloudStorageQueue(queue.QueueName, MailServices.StorageConnectionString).DequeueMessage());
            // Reading the count through the raw storage client shows that the dequeue above also
            // deleted the message, leaving zero.
            var raw = CloudStorageAccount.Parse(MailServices.StorageConnectionString).CreateCloudQueueClient().GetQueueReference(queue.QueueName);
            raw.FetchAttributes();
            Assert.Equal(0, raw.ApproximateMessageCount);
            Assert.NotEqual(Guid.Empty, (Guid)json["RequestId"]);
            var message = json["Messages"].Single();
            Assert.Equal(FileGuid.ToString(), (string)message["CompanyFileId"]);
            Assert.Equal("ann@example.com", (string)message["To"].Single()["Email"]);
            Assert.Equal("bob@example.com", (string)message["CC"].Single()["Email"]);
            Assert.Equal("accounts@baybikes.example", (string)message["From"]["Email"]);
            // Enum values are written by name, not by number.
            Assert.Equal(new[] { "Invoice", "Link", "Item" }, new[] { "ResourceType", "ContentDelivery", "LayoutType" }.Select(a => (string)message[a]));
            Assert.True((bool)message["AppendPaymentDetailsFooter"]);
            // The attachment travels as its storage reference, found here by its key name.
            Assert.Equal("files/inv-0042", (string)message["S3Attachments"].Single()["KeyName"]);
            Assert.Equal("0400111222", (string)message["SmsMessages"]["To"].Single()["ToPhoneNumber"]);
        }

        [Theory]
        [InlineData(EmailResourceType.InvoiceReminder, true)]
        [InlineData(EmailResourceType.SummaryReminder, true)]
        [InlineData(EmailResourceType.Invoice, false)]
        [InlineData(EmailResourceType.Quote, false)]
        public void Reminders_carry_only_the_customer_subject_and_body(EmailResourceType type, bool reminder)
        {
            var detail = Detail(type, Email<IEmailMessage>());
            var message = Message(detail);

            Assert.Equal("Invoice INV-0042", (string)message["EmailSubject"]);
            // For the two reminder types the customer id is included and recipient, sender and
            // company name are left out; for invoice and quote it is the reverse, while the
            // subject is kept in all four cases.
            Assert.Equal(reminder ? detail.CustomerId.ToString() : null, (string)message["CustomerId"]);
            Assert.Equal(!reminder, message.ContainsKey("To") && message.ContainsKey("From") && message.ContainsKey("CompanyName"));
        }

        [Fact]
        public void An_sms_only_notification_has_no_recipients_attachments_or_cc()
        {
            // A null e-mail, with an SMS that has no recipients.
            var message = Message(Detail(EmailResourceType.Invoice, null, New<ISmsMessage>()));

            // Without an e-mail there are no To, attachment or subject keys, yet From and CC are
            // still written empty, and SMS recipients come out as an empty array.
            Assert.False(message.ContainsKey("To") || message.ContainsKey("S3Attachments") || message.ContainsKey("EmailSubject"));
            Assert.Empty(message["From"]);
            Assert.Empty(message["CC"]);
            Assert.Empty(message["SmsMessages"]["To"]);
        }

        [Fact]
        public void Missing_queue_settings_fail_at_send_with_each_services_code()
        {
            // Construction and sending both run inside the lambda; an empty queue name surfaces as
            // a send failure whose inner exception carries the configuration code.
            var notification = Assert.Throws<HuxleyLiveServicesException>(() => new NotificationService("", MailServices.StorageConnectionString)
                .AddBusinessOperation(new NotificationRequestBusinessOperation(FileGuid, new List<INotificationDetails>())));
            Assert.Equal(ExceptionCodes.EmailFailedToSend, notification.Code);
            Assert.Equal(ExceptionCodes.EmailInvalidConfiguration, Assert.IsType<HuxleyLiveServicesException>(notification.InnerException).Code);

            // A null connection string in the invoice service gives a different outer code,
            // several failed attempts, wrapping the queue setup failure.
            var invoice = Assert.Throws<HuxleyLiveServicesException>(() => new EmailInvoiceService("invoices", null)
                .AddBusinessOperation(new EmailRequestBusinessOperation("Bay Bikes", FileGuid, new List<IEmailDetails>(), null)));
            Assert.Equal(ExceptionCodes.EmailWithSeveralAttemptsFailed, invoice.Code);
            Assert.Equal(ExceptionCodes.FailedToConfigureCloudStorageQueue, Assert.IsType<HuxleyLiveServicesException>(invoice.InnerException).Code);
        }

        [Fact]
        public void Queue_an_invoice_email_as_a_blob_named_by_the_queue_message()
        {
            // The same name serves as the queue and as the blob container that holds the message
            // body.
            var queueName = _services.NewQueueName();
            var details = New<IEmailDetails>();
            details.EmailMessage = Email<IEmailMessage>(Attachment("INV-0042.pdf", AttachmentContentType.PDF, "files/inv-0042"));
            details.Uid = Guid.NewGuid();
            details.ResourceType = EmailResourceType.Invoice;
            details.ContentDelivery = ContentDelivery.AttachmentAndLink;
            var request = new EmailRequestBusinessOperation("Bay Bikes", FileGuid, new List<IEmailDetails> { details }, new Dictionary<string, string> { ["Theme"] = "Dark" });

            new EmailInvoiceService(queueName, MailServices.StorageConnectionString).AddBusinessOperation(request);

            var account = CloudStorageAccount.Parse(MailServices.StorageConnectionString);
            // The queue message is only read, not deleted; its Id names the blob whose text is the
            // full request JSON.
            var id = (string)JObject.Parse(account.CreateCloudQueueClient().GetQueueReference(queueName).GetMessage().AsString)["Id"];
            var message = JObject.Parse(account.CreateCloudBlobClient().GetContainerReference(queueName).GetBlockBlobReference(id).DownloadText())["Messages"].Single();
            Assert.Equal("Bay Bikes", (string)message["CompanyName"]);
            Assert.Equal(details.Uid.ToString(), (string)message["Uid"]);
            Assert.Equal("AttachmentAndLink", (string)message["ContentDelivery"]);
            // Extra e-mail properties given to the request appear under EmailProperties of each
            // message.
            Assert.Equal("Dark", (string)message["EmailProperties"]["Theme"]);
            Assert.Equal("pw-files/inv-0042", (string)message["S3Attachments"].Single()["UploadPassword"]);
        }

        [Fact]
        public void Queue_an_audit_notification_on_the_configured_service_bus_queue()
        {
            var settings = New<IHuxleyConfigurationSettings>();
            settings.AuditNotificationServiceBusQueueName = "audit-" + Guid.NewGuid().ToString("N");
            // A fresh queue name on a local service bus endpoint, so no message from an earlier
            // run is read.
            settings.AuditNotificationServiceBusQueueConnectionString = "Endpoint=sb://127.0.0.1/";

            new AuditNotificationQueueService(settings).EnqueueMessage("{\"Entity\":\"Invoice\",\"Id\":42}");

            var queue = new ServiceBusQueueProvider(settings.AuditNotificationServiceBusQueueName, settings.AuditNotificationServiceBusQueueConnectionString);
            Assert.Equal("{\"Entity\":\"Invoice\",\"Id\":42}", queue.DequeueMessage());
            // A second dequeue returns null, so exactly one message was enqueued.
            Assert.Null(queue.DequeueMessage());
        }

        /// <summary>Sends an invoice e-mail of the company file through the mail service and returns its invoice id.</summary>
        private Guid SendInvoice(Guid companyFile, params IEmailMessageTo[] extraRecipients)
        {
            var container = New<IEmailContainer>();
            // Two attachments without storage keys: the mapper gives the PDF a MIME type and
            // leaves the text file's null, as asserted next.
            container.EmailMessage = Email<ContainerEmailMessage>(Attachment("INV-0042.pdf", AttachmentContentType.PDF), Attachment("notes.txt", AttachmentContentType.Text));
            extraRecipients.ToList().ForEach(container.EmailMessage.To.Add);
            // Mapping picks the generic template and records the company file id as the company
            // uid.
            var request = new PopeyeEmailMapper().Map(new SendEmailRequestBusinessOperation(container, companyFile));
            Assert.Equal(new[] { "application/pdf", null }, request.Attachments.Select(a => a.Mime));
            Assert.Equal(("generic", companyFile.ToString()), (request.Body.Template.Name, request.Body.MetaData.Company.Uid));

            var invoice = Guid.NewGuid();
            // Document metadata is set after mapping, with a fresh invoice id; the log, online
            // invoice and pay bill reads later key on it and on the document number.
            request.Body.MetaData.Document = new Document { DocumentType = ResourceType.Invoice, DocumentNumber = "INV-0042", DocumentUid = invoice.ToString() };
            _services.Send(request);
            return invoice;
        }

        /// <summary>
        /// A window in minutes relative to now: Period(-5, 5) covers ten minutes around the send,
        /// and Period(5, 10) lies wholly in the future.
        /// </summary>
        private ISentEmailLogContainer Period(int fromMinutes, int toMinutes)
        {
            var period = New<ISentEmailLogContainer>();
            period.FromUtcDateTime = DateTime.UtcNow.AddMinutes(fromMinutes);
            period.ToUtcDateTime = DateTime.UtcNow.AddMinutes(toMinutes);
            return period;
        }

        private GetOnlineInvoiceBusinessOperation OnlineInvoice(Guid companyFile, Guid invoice)
        {
            var container = New<IOnlineInvoiceContainer>();
            container.InvoiceGuid = invoice;
            return new GetOnlineInvoiceBusinessOperation(_services.Settings, companyFile, container);
        }

        private GetPayBillOnlineDataBusinessOperation PayBill(string document)
        {
            var container = New<IPayBillOnlineDataContainer>();
            container.DocumentId = document;
            return new GetPayBillOnlineDataBusinessOperation(_services.Settings, container);
        }

        [Fact]
        public void Read_the_sent_email_log_from_the_mail_service()
        {
            // A fresh company file id keeps other tests' e-mails out of this log, which is why
            // Single holds on the shared server.
            var companyFile = Guid.NewGuid();
            // An extra recipient with an empty address is sent along.
            var invoice = SendInvoice(companyFile, To("No address", ""));
            var service = new PopeyeEmailService();

            var log = Assert.IsType<GetEmailLogViaPopeyeBusinessOperation>(service.GetSentEmailsLog(new GetSentEmailsLogBusinessOperation(_services.Settings, companyFile, Period(-5, 5))));

            var sent = Assert.Single(log.Result.SentEmailLogProjections);
            Assert.Equal(("Invoice INV-0042", EmailResourceType.Invoice, invoice, "INV-0042"), (sent.Subject, sent.EmailType, sent.Uid, sent.EventIdentifier));
            // Both recipients are listed, the empty one included, but delivery status comes back
            // only for the valid address.
            Assert.Equal(new[] { "ann@example.com", "" }, sent.Recipients.Select(a => a.Email));
            Assert.Equal("ann@example.com:Delivered", string.Join(",", sent.DeliveryInfos.Select(a => a.Email + ":" + a.Status)));
            Assert.StartsWith(_services.Settings.PopeyeApiUrl, sent.ViewUrl);
            Assert.False(sent.IsDrillDownEnable);
            // A window that starts five minutes ahead finds nothing, showing that the log is
            // filtered by send time.
            Assert.Empty(((GetEmailLogViaPopeyeBusinessOperation)service.GetSentEmailsLog(new GetSentEmailsLogBusinessOperation(_services.Settings, companyFile, Period(5, 10)))).Result.SentEmailLogProjections);
        }

        [Fact]
        public void Read_an_online_invoice_link_and_pay_bill_online_data_of_a_sent_invoice()
        {
            var companyFile = Guid.NewGuid();
            var invoice = SendInvoice(companyFile);
            var service = new PopeyeEmailService();

            var link = Assert.IsType<GetOnlineInvoiceViaPopeyeResultBusinessOperation>(service.GetOnlineInvoice(OnlineInvoice(companyFile, invoice)));
            // The pay bill data is looked up with the invoice id's string as the document id.
            var payBill = Assert.IsType<GetPayBillOnlineDataViaPopeyeResultBusinessOperation>(service.GetPayBillOnlineData(PayBill(invoice.ToString())));

            // The private link is the API URL plus invoices/ and the invoice id; the pay URL then
            // appends /pay to that link.
            Assert.Equal($"{_services.Settings.PopeyeApiUrl}invoices/{invoice}", link.Result.PrivateUrl);
            Assert.Equal(("Pay now", link.Result.PrivateUrl + "/pay", "Invoice INV-0042"), (payBill.Result.Label, payBill.Result.Url, payBill.Result.MessageTitle));
            Assert.Contains("Bay Bikes", payBill.Result.MessageContent);
        }

        [Fact]
        public void Get_a_file_upload_credential_for_the_company_file()
        {
            var companyFile = Guid.NewGuid();
            var context = new ExecutionContext { Configuration = _services.Settings };

            var credential = new PopeyeEmailService().GetFileUploadCredential(context, companyFile);

            Assert.Contains(companyFile.ToString(), credential.Path);
            // Every credential part must be filled in, and the expiry must lie after now.
            Assert.All(new[] { credential.AccessKeyId, credential.SecretAccessKey, credential.SessionToken, credential.UploadPassword, credential.Bucket }, a => Assert.False(string.IsNullOrEmpty(a)));
            Assert.True(credential.Expires > DateTime.UtcNow);
        }

        [Theory]
        [InlineData("log", 0, ExceptionCodes.GetSentEmailLogFailedCannotFindEmail)]
        [InlineData("log", 500, ExceptionCodes.GetSentEmailLogFailed)]
        [InlineData("invoice", 0, ExceptionCodes.GetOnlineInvoiceFailedCannotFindInvoice)]
        [InlineData("invoice", 500, ExceptionCodes.GetSentEmailLogFailed)]
        [InlineData("credential", 500, ExceptionCodes.GetSentEmailLogFailedUnknown)]
        public void Mail_service_failures_become_coded_exceptions(string call, int outage, ExceptionCodes expected)
        {
            var companyFile = Guid.NewGuid();
            var invoice = Guid.NewGuid();
            // Outage 0 adds no entry: the random ids were never sent, so the service answers as
            // not found. Any other status is stored under both ids, so whichever id a call carries
            // hits the failure, and fresh ids keep it from reaching other tests.
            if (outage != 0)
            {
                _services.WebServices.PopeyeOutages[companyFile.ToString()] = outage;
                _services.WebServices.PopeyeOutages[invoice.ToString()] = outage;
            }

            var service = new PopeyeEmailService();
            // Any call name other than log or invoice selects the credential call.
            Action act = call switch
            {
                "log" => () => service.GetSentEmailsLog(new GetSentEmailsLogBusinessOperation(_services.Settings, companyFile, Period(-5, 5))),
                "invoice" => () => service.GetOnlineInvoice(OnlineInvoice(companyFile, invoice)),
                _ => () => service.GetFileUploadCredential(new ExecutionContext { Configuration = _services.Settings }, companyFile),
            };

            // From the cases: not found gives the two cannot-find codes, a 500 on log or invoice
            // gives the sent-log failure code for both, and a 500 on the credential call gives the
            // unknown code.
            Assert.Equal(expected, Assert.Throws<HuxleyPopeyeServiceException>(act).Code);
        }

        /// <summary>
        /// Keeps only each entry's message text and drops levels and exceptions, since the test
        /// checks only whether anything was logged.
        /// </summary>
        private class RecordingLogger : ILogger
        {
            public List<string> Entries { get; } = new List<string>();

            public void Log(LogLevel level, string message) => Entries.Add(message);

            public void Debug(string message) => Entries.Add(message);

            public void Information(string message) => Entries.Add(message);

            public void Error(string message) => Entries.Add(message);

            public void ErrorException(string message, Exception exception) => Entries.Add(message);

            public void InformationException(string message, Exception exception) => Entries.Add(message);
        }

        [Theory]
        [InlineData(0, false)]
        [InlineData(500, true)]
        public void Pay_bill_online_data_failures_give_an_empty_result_and_only_a_500_is_logged(int outage, bool logged)
        {
            var document = Guid.NewGuid().ToString();
            if (outage != 0)
            {
                _services.WebServices.PopeyeOutages[document] = outage;
            }

            var logger = new RecordingLogger();
            // Built from a client factory and an error handler, so the recording logger can be
            // injected.
            var service = new PopeyeEmailService((key, url) => new PopeyeClient(new PopeyeConfiguration(key, url)), new PopeyeErrorHandler(logger));

            // Neither case throws; the failure comes back as a result operation.
            var result = Assert.IsType<GetPayBillOnlineDataViaPopeyeResultBusinessOperation>(service.GetPayBillOnlineData(PayBill(document))).Result;

            // The ?? chain is null only when all four fields are null.
            Assert.Null(result.Url ?? result.Label ?? result.MessageTitle ?? result.MessageContent);
            // Not found logs nothing, while a 500 logs at least one entry.
            Assert.Equal(logged, logger.Entries.Any());
        }

        private static ILinkedDocument LinkedDocument(bool isNew)
        {
            var document = New<ILinkedDocument>();
            document.IsNew = isNew;
            return document;
        }

        [Fact]
        public void Queue_retrieving_linking_and_deleting_linked_documents()
        {
            // The settings projection is put into the tree's company file, so the retrieve step
            // can pick it up.
            var settings = New<ICompanySettingsProjection>();
            var root = Tree(settings);
            var configuration = New<IHuxleyConfigurationSettings>();
            configuration.TrinityConfigurationSettings = New<ITrinityConfigurationSettings>();
            configuration.TrinityConfigurationSettings.TrinityApiDeveloperKey = "trinity-key";
            configuration.TrinityConfigurationSettings.TrinityApiUrl = "http://127.0.0.1:1/trinity/";
            var service = new LinkedDocumentService();
            // Built from the execution context's configuration; retry count 3 and page size 100
            // are not set here, so they come from the service.
            var trinity = service.GetTrinityConfiguration(new ExecutionContext { Configuration = configuration });
            var lastRequest = new DateTime(2026, 11, 30);
            var linked = LinkedDocument(true);
            var deleted = Guid.NewGuid();

            // The three calls append to the root in order: retrieve, then two steps for the new
            // document (save if missing, then link), then delete, four children in all.
            service.AddRetrieveTrinityDocumentsBusinessOperation(root, trinity, FileGuid, lastRequest);
            service.AddInsertLinkedDocumentOperation(root, trinity, FileGuid, linked);
            service.AddDeleteTrinityDocumentOperation(root, trinity, FileGuid, deleted);

            Assert.Equal(("trinity-key", "http://127.0.0.1:1/trinity/", 3, 100), (trinity.ApiDeveloperKey, trinity.ApiBaseUrl, trinity.RetryCount, trinity.PageSize));
            var steps = root.Children.Select(a => a.Item).ToList();
            var retrieve = Assert.IsType<RetrieveTrinityDocumentsBusinessOperation>(steps[0]);
            Assert.Equal((trinity, FileGuid, lastRequest, settings), (retrieve.TrinityConfiguration, retrieve.DataFileGuid, retrieve.LastRequest, retrieve.CompanySettings));
            Assert.Same(linked, Assert.IsType<SaveLinkedDocumentIfNotExistsBusinessOperation>(steps[1]).LinkedDocument);
            var link = Assert.IsType<LinkTrinityDocumentBusinessOperation>(steps[2]);
            Assert.Equal((trinity, FileGuid, linked), (link.TrinityConfiguration, link.DataFileGuid, link.LinkedDocument));
            var delete = Assert.IsType<DeleteTrinityDocumentBusinessOperation>(steps[3]);
            Assert.Equal((trinity, FileGuid, deleted), (delete.TrinityConfiguration, delete.DataFileGuid, delete.DocumentId));
            Assert.Equal(4, steps.Count);
        }

        [Theory]
        [InlineData(true, "SaveLinkedDocumentIfNotExistsBusinessOperation,LinkTrinityDocumentBusinessOperation", "LinkTrinityDocumentBusinessOperation")]
        [InlineData(false, "LinkTrinityDocumentBusinessOperation", "UpdateLinkedDocumentBusinessOperation,LinkTrinityDocumentBusinessOperation")]
        public void Only_a_new_document_is_saved_and_only_a_stored_one_updated_before_linking(bool isNew, string onInsert, string onUpdate)
        {
            var service = new LinkedDocumentService();
            // Each call gets its own empty tree, and the type names of its children are joined in
            // order.
            string Steps(Func<Tree<IBusinessOperation>, Tree<IBusinessOperation>> add) => string.Join(",", add(Tree()).Children.Select(a => a.Item.GetType().Name));

            // New: insert saves and then links, update only links. Stored: insert only links,
            // update updates and then links.
            Assert.Equal(onInsert, Steps(a => service.AddInsertLinkedDocumentOperation(a, null, FileGuid, LinkedDocument(isNew))));
            Assert.Equal(onUpdate, Steps(a => service.AddUpdateLinkedDocumentOperation(a, null, FileGuid, LinkedDocument(isNew))));
        }

        [Fact]
        public void Read_the_send_email_profile_the_default_sender_id_names()
        {
            // The projection's members are set through dynamic.
            dynamic stored = New<ICompanySendEmailProfileProjection>();
            stored.Id = 2;
            stored.FromName = "Bay Bikes accounts";
            stored.ReplyToEmail = "accounts@baybikes.example";
            stored.CCMe = true;
            stored.CctoEmail = "owner@baybikes.example";
            stored.SendEmailOption = (int)ContentDelivery.AttachmentAndLink;
            dynamic other = New<ICompanySendEmailProfileProjection>();
            other.Id = 1;

            // Profiles with ids 1 and 2 are in the company file, and id 2 picks the stored one;
            // its int option maps back to the delivery enum, and CCMe comes out as Ccme.
            var profile = new CompanySendEmailProfileService().GetCompanySendEmailProfileByDefaultEmailSenderId(Tree(other, stored), 2);

            Assert.Equal(("Bay Bikes accounts", "accounts@baybikes.example", true, "owner@baybikes.example", ContentDelivery.AttachmentAndLink),
                (profile.FromName, profile.ReplyToEmail, profile.Ccme, profile.CctoEmail, profile.SendEmailOption));
        }
    }
}
