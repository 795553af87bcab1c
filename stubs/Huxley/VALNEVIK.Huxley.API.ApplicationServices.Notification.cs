// Stand-in for the platform's outgoing message types (VALNEVIK.Huxley.API.ApplicationServices.Notification):
// what the host asks to send (e-mail with attachments, SMS) and the attachment upload credential.
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Notification;
using VALNEVIK.Huxley.API.Entities.SendEmail;

namespace VALNEVIK.Huxley.API.ApplicationServices.Notification
{
    public interface IEmailMessage
    {
        string FromEmail { get; set; }
        string FromName { get; set; }
        string Subject { get; set; }
        string MessageBody { get; set; }
        IList<IEmailMessageTo> To { get; set; }
        IList<IEmailMessageTo> CcToEmail { get; set; }
        IList<IEmailMessageContent> Content { get; set; }
    }

    public interface IEmailMessageTo
    {
        string ToEmail { get; set; }
        string ToName { get; set; }
    }

    /// <summary>One part of an e-mail's content; it may carry an attached file.</summary>
    public interface IEmailMessageContent
    {
        IEmailAttachment Attachment { get; set; }
    }

    public interface IEmailAttachment
    {
        string Name { get; set; }
        AttachmentContentType ContentType { get; set; }
        byte[] Content { get; set; }

        /// <summary>Where the file was uploaded beforehand (see <see cref="IFileUploadCredentialResult"/>).</summary>
        IS3AttachmentReference S3AttachmentReference { get; set; }
    }

    public interface IS3AttachmentReference
    {
        string Filename { get; set; }
        string KeyName { get; set; }
        string UploadPassword { get; set; }
        string MimeType { get; set; }
    }

    public interface ISmsMessage
    {
        string FromName { get; set; }
        IList<ISmsMessageTo> To { get; set; }
    }

    /// <summary>One recipient of an SMS and the text sent to them.</summary>
    public interface ISmsMessageTo
    {
        string ToName { get; set; }
        string ToPhoneNumber { get; set; }
        string Content { get; set; }
    }

    /// <summary>What a notification (an invoice, a summary reminder) is about.</summary>
    public interface INotificationDetails
    {
        Guid CustomerId { get; set; }
        string CompanyName { get; set; }
        IEmailMessage EmailMessage { get; set; }
        ISmsMessage SmsMessage { get; set; }
        Guid Uid { get; set; }
        EmailResourceType ResourceType { get; set; }
        string DocumentNumber { get; set; }
        string FormTemplateName { get; set; }
        bool AppendPaymentDetailsFooter { get; set; }
        ContentDelivery ContentDelivery { get; set; }
        LayoutType LayoutType { get; set; }
        string AttachmentFileName { get; set; }
        Dictionary<string, string> EmailProperties { get; set; }
    }

    /// <summary>Temporary storage credentials for uploading a company file's attachments.</summary>
    public interface IFileUploadCredentialResult
    {
        string AccessKeyId { get; set; }
        string SecretAccessKey { get; set; }
        string SessionToken { get; set; }
        string Region { get; set; }
        string Bucket { get; set; }
        string Path { get; set; }
        DateTime Expires { get; set; }
        string UploadPassword { get; set; }
    }
}
