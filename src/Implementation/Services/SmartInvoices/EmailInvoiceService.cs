/*
 * Serializes invoice email requests to JSON and places them on a cloud storage queue. The service
 * is built either from a queue name and connection string, in which case the queue is created on
 * the first enqueue and reused, or from a queue supplied directly. The
 * EmailRequestBusinessOperation overload creates a new request id, builds the JSON, enqueues it
 * and returns the same operation. The IBusinessOperation overload returns its input without
 * queueing anything. Overloads are chosen at compile time, so a call through a variable typed
 * IBusinessOperation takes the pass-through even when the object is an
 * EmailRequestBusinessOperation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Queue;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations.Services;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ApplicationServices.Container;
using VALNEVIK.Huxley.API.Entities.SendEmail;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.ApplicationServices.Container.API;
using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SmartInvoices
{
	public class EmailInvoiceService : IEmailInvoiceService
	{
		private const string CloudStorageQueueInvalidConfigurationErrorMsg = "Invalid configuration for Email Invoice Storage Queue";
		private readonly string _queueName;
		private readonly string _queueConnectionString;
		/// <summary>
		/// Not readonly because GetCloudStorageQueue fills it on first use when it was not
		/// supplied.
		/// </summary>
		private ICloudStorageQueue _storageQueue;

		public EmailInvoiceService(string queueName, string queueConnectionString)
		{
			_queueName = queueName;
			_queueConnectionString = queueConnectionString;
		}

		public EmailInvoiceService(ICloudStorageQueue cloudStorageQueue)
		{
			_storageQueue = cloudStorageQueue;
		}

		/// <summary>
		/// Returns the operation unchanged; nothing is queued on this path.
		/// </summary>
		public IBusinessOperation AddBusinessOperation(IBusinessOperation businessOperation)
		{
			return businessOperation;
		}

		public IBusinessOperation AddBusinessOperation(BusinessOperations.EmailRequestBusinessOperation emailRequest)
		{
			// The same id is used as the queue message id and as RequestId inside the JSON.
			Guid requestId = Guid.NewGuid();
			AddRequestToQueue(requestId, CreateJsonInvoiceRequest(requestId, emailRequest));
			return emailRequest;
		}

		/// <summary>
		/// The configuration check in GetCloudStorageQueue runs inside this try. A missing name or
		/// connection string therefore surfaces as EmailWithSeveralAttemptsFailed, wrapping the
		/// configuration exception.
		/// </summary>
		private void AddRequestToQueue(Guid id, string emailInvoiceRequest)
		{
			try
			{
				var cloudStorageQueue = GetCloudStorageQueue();
				cloudStorageQueue.EnqueueMessage(id, emailInvoiceRequest);
			}
			catch(Exception ex)
			{
				throw new HuxleyLiveServicesException(ExceptionCodes.EmailWithSeveralAttemptsFailed, ex);
			}
		}


		/// <summary>
		/// A supplied or already created queue is returned as is. Otherwise the name and connection
		/// string are checked and a queue is created and cached.
		/// </summary>
		private ICloudStorageQueue GetCloudStorageQueue()
		{
			if (_storageQueue != null)
			{
				return _storageQueue;
			}

			// Checked only when no queue exists yet, so the injecting constructor never reaches
			// this check.
			if (string.IsNullOrEmpty(_queueName) || string.IsNullOrEmpty(_queueConnectionString))
			{
				throw new HuxleyLiveServicesException(ExceptionCodes.FailedToConfigureCloudStorageQueue, CloudStorageQueueInvalidConfigurationErrorMsg);
			}
			
			_storageQueue = new CloudStorageQueue(_queueName,_queueConnectionString);
			
			return _storageQueue;
		}

		/// <summary>
		/// Produces one message per email-details entry, repeating the company name, file guid and
		/// email properties in each. Every content item must have an Attachment with an
		/// S3AttachmentReference, otherwise NullReferenceException is thrown. Null
		/// EmailInvoiceDetails, To or Content throws ArgumentNullException from Select.
		/// </summary>
		public static string CreateJsonInvoiceRequest(Guid requestId, BusinessOperations.EmailRequestBusinessOperation businessOperation)
		{
			IEnumerable<IEmailDetails> emailInvoiceDetails = businessOperation.EmailInvoiceDetails;

			// The first Select pairs each details entry with its message, so the second can read
			// both.
			var messages = emailInvoiceDetails.Select(emailDtls=>new { emailDtls, emailMsg = emailDtls.EmailMessage }).Select(a=>new EmailInvoiceMessage()
			{
				CompanyName = businessOperation.CompanyName,
				CompanyFileId = businessOperation.CompanyFileDataFileGuid.ToString(),
				To = a.emailMsg.To.Select(c => new EmailAddress()
				{
					Name = c.ToName,
					Email = c.ToEmail
				}).ToArray(),
				From = new EmailAddress()
				{
					Name = a.emailMsg.FromName,
					Email = a.emailMsg.FromEmail
				},
				EmailSubject = a.emailMsg.Subject,
				EmailBody = a.emailMsg.MessageBody,
				Uid = a.emailDtls.Uid.ToString(),
				ResourceType = a.emailDtls.ResourceType.ToString(),
				DocumentNumber = a.emailDtls.DocumentNumber,
				FormTemplateName = a.emailDtls.FormTemplateName,
				ContentDelivery = a.emailDtls.ContentDelivery.ToString(),
				LayoutType = a.emailDtls.LayoutType.ToString(),
				AttachmentFilename = a.emailDtls.AttachmentFileName,
				EmailProperties = businessOperation.EmailProperties,
				S3Attachments = a.emailDtls.EmailMessage.Content.Select(c=>new S3Attachment()
				{
					Filename = c.Attachment.S3AttachmentReference.Filename,
					KeyName = c.Attachment.S3AttachmentReference.KeyName,
					UploadPassword = c.Attachment.S3AttachmentReference.UploadPassword,
					MimeType = c.Attachment.S3AttachmentReference.MimeType
				}).ToArray()
			}).ToList();



			// Every message of the call is wrapped under the one request id.
			var request = new EmailInvoiceRequest()
			{
				RequestId = requestId,
				Messages = messages
			};

			var jsonWebDataSerializer = new JsonWebDataSerializer(false);

			string serializedContent = jsonWebDataSerializer.Serialize(request);

			return serializedContent;
		}
	}
}
