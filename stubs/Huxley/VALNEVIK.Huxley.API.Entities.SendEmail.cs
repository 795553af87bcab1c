// Stand-in for the platform's send-email entities (VALNEVIK.Huxley.API.Entities.SendEmail): the queued invoice
// e-mail request and the attachment content types.
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Entities.SendEmail
{
    public enum AttachmentContentType
    {
        PDF,
        Text,
    }

    public class EmailInvoiceRequest
    {
        public Guid RequestId { get; set; }
        public List<EmailInvoiceMessage> Messages { get; set; }
    }

    public class EmailInvoiceMessage
    {
        public string CompanyName { get; set; }
        public string CompanyFileId { get; set; }
        public EmailAddress[] To { get; set; }
        public EmailAddress From { get; set; }
        public string EmailSubject { get; set; }
        public string EmailBody { get; set; }
        public string Uid { get; set; }
        public string ResourceType { get; set; }
        public string DocumentNumber { get; set; }
        public string FormTemplateName { get; set; }
        public string ContentDelivery { get; set; }
        public string LayoutType { get; set; }
        public string AttachmentFilename { get; set; }
        public Dictionary<string, string> EmailProperties { get; set; }
        public S3Attachment[] S3Attachments { get; set; }
    }

    /// <summary>The same address as a notification request's.</summary>
    public class EmailAddress : Notification.EmailAddress
    {
    }

    /// <summary>The same attachment reference as a notification request's.</summary>
    public class S3Attachment : Notification.S3Attachment
    {
    }
}
