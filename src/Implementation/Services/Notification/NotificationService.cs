/*
 * Turns notification-request business operations into a JSON notification request and puts it on a
 * cloud storage queue, returning other business operations untouched. The general
 * AddBusinessOperation overload returns its argument unchanged. The
 * NotificationRequestBusinessOperation overload builds the messages, serializes them and enqueues
 * them under a fresh request id. The queue is either injected or built lazily on first use from a
 * queue name and connection string, then cached in a field that later calls reuse. Enqueue
 * failures surface as HuxleyLiveServicesException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.BusinessOperations.Services;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Entities.Notification;
using VALNEVIK.Huxley.API.Operations;
using SmsMessage = VALNEVIK.Huxley.API.Entities.Notification.SmsMessage;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.Notification
{
	/// <summary>
	/// A service that performs Notification managements against an appropriate storage
	/// service. The AddBusinessOperation implementations determines the correct processing
	/// action to take depending on the type of IBusinessOperation provided.
	/// </summary>
	public class NotificationService : INotificationService
	{		
		private readonly string _queueName;
		private readonly string _queueConnectionString;
        /// <summary>
        /// Null until injected or first built in GetCloudStorageQueue, then reused for the lifetime
        /// of the object.
        /// </summary>
        private ICloudStorageQueue _storageQueue;
        
		/// <summary>
		/// Queue creation is deferred: the name and connection string are validated only when the
		/// first message is sent, not here.
		/// </summary>
		public NotificationService(string queueName, string queueConnectionString) 
		{ 			
            _queueName = queueName;
            _queueConnectionString = queueConnectionString;		}
        
        /// <summary>
        /// Supplies a ready queue, so the name and connection string stay null and are never
        /// checked.
        /// </summary>
        public NotificationService(ICloudStorageQueue cloudStorageQueue)
        {
            _storageQueue = cloudStorageQueue;
        }

		/// <summary>
		/// Ignores the specified IBusinessOperation and returns it unchanged.
		/// </summary>
		/// <param name="businessOperation">IBusinessOperation instance.</param>
		/// <returns>IBusinessOperation</returns>
		public IBusinessOperation AddBusinessOperation(IBusinessOperation businessOperation)
		{
			// We are getting businessOperations that are not notification requests.
			// The NotificationService must silently ignore those
			return businessOperation;
		}

		/// <summary>
		/// Add the specifed NotificationRequestBusinessOperation and save the request to AzureStorageService queue.
		/// </summary>
		/// <param name="notificationRequest">NotificationRequestBusinessOpeartion instance</param>
		/// <returns>IBusinessOperation</returns>
		public IBusinessOperation AddBusinessOperation(NotificationRequestBusinessOperation notificationRequest)
		{
			// The same id tags the queue message and is written into the JSON body as RequestId.
			var requestId = Guid.NewGuid();
			AddRequestToQueue(requestId, CreateEmailJsonRequest(requestId, notificationRequest));
			
			return notificationRequest;
		}
		
		private void AddRequestToQueue(Guid id, string emailRequestJson)
		{
            try
            {
                // Any exception here is wrapped as EmailFailedToSend with the original kept as the
                // inner exception. This includes the EmailInvalidConfiguration exception thrown by
                // GetCloudStorageQueue.
                GetCloudStorageQueue().EnqueueMessage(id, emailRequestJson);
            }
            catch (Exception ex)
            {
                throw new HuxleyLiveServicesException(ExceptionCodes.EmailFailedToSend, ex);
            }		
		}

        private ICloudStorageQueue GetCloudStorageQueue()
        {
            if (_storageQueue != null)
            {
                return _storageQueue;
            }

            // A null or empty value in either field fails. Nothing is cached on failure, so a
            // later call runs the same check again.
            if (string.IsNullOrEmpty(_queueName) || string.IsNullOrEmpty(_queueConnectionString))
            {
                throw new HuxleyLiveServicesException(ExceptionCodes.EmailInvalidConfiguration, "Invalid configuration for Notification Storage Queue");
            }
            
            // The assignment inside the return caches the new queue for later calls.
            return _storageQueue = new CloudStorageQueue(_queueName, _queueConnectionString);
        }

        public static string CreateEmailJsonRequest(Guid requestId, NotificationRequestBusinessOperation businessOperation)
		{
            // Each detail becomes one message, in NotificationDetails order. Resource types listed
            // in ReminderResourceTypes get the reduced reminder shape; all others get the full
            // invoice shape.
            var notificationMessages = businessOperation.NotificationDetails.Select(detail =>
                                            NotificationCommonValues.ReminderResourceTypes.Contains(detail.ResourceType) ?
                                                CreateReminderMessage(detail, businessOperation) :
                                                CreateInvoiceMessage(detail, businessOperation)).ToList();

            var notificationRequest = new NotificationRequest { RequestId = requestId, Messages = notificationMessages };
    
            var jsonSerializer = new JsonWebDataSerializer(false);
            
            return jsonSerializer.Serialize(notificationRequest);
		}

        private static NotificationMessage CreateInvoiceMessage(INotificationDetails notificationDetail, NotificationRequestBusinessOperation businessOperation)
        {
            var emailMessage = notificationDetail.EmailMessage;
            var smsMsg = notificationDetail.SmsMessage;

            // EmailMessage and SmsMessage may each be null, and every field read from them is
            // guarded. Without an email message, From is still an EmailAddress whose name and
            // email are null, To is null, and CC is an empty array.
            return new NotificationMessage
            {
                CompanyName = notificationDetail.CompanyName,
                CompanyFileId = businessOperation.CompanyFileDataFileGuid.ToString(),
                To = emailMessage == null ? null : emailMessage.To.Select(c => new EmailAddress { Name = c.ToName, Email = c.ToEmail }).ToArray(),
                CC = SetupEmailsForCc(emailMessage),
                From = new EmailAddress { Name = emailMessage?.FromName, Email = emailMessage?.FromEmail },
                EmailSubject = emailMessage?.Subject,
                EmailBody = emailMessage?.MessageBody,
                Uid = notificationDetail.Uid.ToString(),
                ResourceType = notificationDetail.ResourceType.ToString(),
                DocumentNumber = notificationDetail.DocumentNumber,
                FormTemplateName = notificationDetail.FormTemplateName,
                AppendPaymentDetailsFooter = notificationDetail.AppendPaymentDetailsFooter,
                ContentDelivery = notificationDetail.ContentDelivery.ToString(),
                LayoutType = notificationDetail.LayoutType.ToString(),
                AttachmentFilename = notificationDetail.AttachmentFileName,
                EmailProperties = notificationDetail.EmailProperties,
                S3Attachments = ConvertToS3Attachments(notificationDetail),
                SmsMessages = ConvertToSmsMessages(smsMsg)
            };

        }

        private static NotificationMessage CreateReminderMessage(INotificationDetails notificationDetail, NotificationRequestBusinessOperation businessOperation)
        {
            var emailMessage = notificationDetail.EmailMessage;
            // Reminder messages carry CustomerId and leave recipients, sender, attachments and SMS
            // unset.
            return new NotificationMessage
            {
                CompanyFileId = businessOperation.CompanyFileDataFileGuid.ToString(),
                CustomerId = notificationDetail.CustomerId.ToString(),
                EmailSubject = emailMessage?.Subject,
                EmailBody = emailMessage?.MessageBody,
                Uid = notificationDetail.Uid.ToString(),
                ResourceType = notificationDetail.ResourceType.ToString()
            };
        }

        private static SmsMessage ConvertToSmsMessages(ISmsMessage smsMsg)
        {
            // A detail without SMS yields null SmsMessages rather than an empty object.
            if (smsMsg != null)
            {
                return new SmsMessage { FromName = smsMsg.FromName, To = SetupSmsMessageTo(smsMsg) };
            }

            return null;
        }

        private static SmsMessageTo[] SetupSmsMessageTo(ISmsMessage smsMessage)
        {
            var messageTo = new List<SmsMessageTo>();

            // A null message yields an empty array rather than null.
            if (smsMessage == null)
            {
                return messageTo.ToArray();
            }
            // Copies the name, phone number and content of each recipient, keeping their order.
            messageTo.AddRange(smsMessage.To.Select(item =>
                    new SmsMessageTo { ToName = item.ToName, ToPhoneNumber = item.ToPhoneNumber, Content = item.Content }));

            return messageTo.ToArray();
        }

        private static S3Attachment[] ConvertToS3Attachments(INotificationDetails notificationObject)
        {
            // A null email message or null Content gives null attachments rather than an empty
            // array. Otherwise one S3Attachment is made per content item, with all four fields
            // null when that item has no attachment reference.
            var emailContents = notificationObject.EmailMessage?.Content;
            return emailContents?.Select(c =>
                new S3Attachment
                {
                    Filename = c.Attachment?.S3AttachmentReference?.Filename, 
                    KeyName = c.Attachment?.S3AttachmentReference?.KeyName,
                    UploadPassword = c.Attachment?.S3AttachmentReference?.UploadPassword,
                    MimeType = c.Attachment?.S3AttachmentReference?.MimeType
                }).ToArray();
        }

        private static EmailAddress[] SetupEmailsForCc(IEmailMessage emailMsg)
        {
            // A null message or null CC list gives an empty array. Entries with a blank address
            // are dropped, so three CC entries with one blank email yield two addresses.
            return emailMsg?.CcToEmail == null
                ? Array.Empty<EmailAddress>()
                : emailMsg.CcToEmail.Where(c => !string.IsNullOrWhiteSpace(c.ToEmail))
                                    .Select(c => new EmailAddress { Name = c.ToName, Email = c.ToEmail })
                                    .ToArray();
        }
	}
}
