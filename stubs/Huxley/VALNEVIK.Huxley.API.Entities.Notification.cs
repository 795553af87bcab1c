// Stand-in for the platform's notification entities (VALNEVIK.Huxley.API.Entities.Notification): the queued
// e-mail/SMS request, the sent-email log's parts and their enums.
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Entities.Notification
{
    public enum EmailResourceType
    {
        Unknown,
        Invoice,
        Quote,
        InvoiceReminder,
        SummaryReminder,
    }

    /// <summary>How an invoice reaches the customer.</summary>
    public enum ContentDelivery
    {
        Attachment,
        Link,
        AttachmentAndLink,
    }

    public enum LayoutType
    {
        Service,
        Item,
    }

    public static class NotificationCommonValues
    {
        /// <summary>The resource types sent as reminders (no recipients, attachments or SMS).</summary>
        public static readonly EmailResourceType[] ReminderResourceTypes = { EmailResourceType.InvoiceReminder, EmailResourceType.SummaryReminder };
    }

    public class NotificationRequest
    {
        public Guid RequestId { get; set; }
        public List<NotificationMessage> Messages { get; set; }
    }

    public class NotificationMessage
    {
        public string CompanyName { get; set; }
        public string CompanyFileId { get; set; }
        public string CustomerId { get; set; }
        public EmailAddress[] To { get; set; }
        public EmailAddress[] CC { get; set; }
        public EmailAddress From { get; set; }
        public string EmailSubject { get; set; }
        public string EmailBody { get; set; }
        public string Uid { get; set; }
        public string ResourceType { get; set; }
        public string DocumentNumber { get; set; }
        public string FormTemplateName { get; set; }
        public bool AppendPaymentDetailsFooter { get; set; }
        public string ContentDelivery { get; set; }
        public string LayoutType { get; set; }
        public string AttachmentFilename { get; set; }
        public Dictionary<string, string> EmailProperties { get; set; }
        public S3Attachment[] S3Attachments { get; set; }
        public SmsMessage SmsMessages { get; set; }
    }

    public class EmailAddress
    {
        public string Name { get; set; }
        public string Email { get; set; }
    }

    public class S3Attachment
    {
        public string Filename { get; set; }
        public string KeyName { get; set; }
        public string UploadPassword { get; set; }
        public string MimeType { get; set; }
    }

    public class SmsMessage
    {
        public string FromName { get; set; }
        public SmsMessageTo[] To { get; set; }
    }

    public class SmsMessageTo
    {
        public string ToName { get; set; }
        public string ToPhoneNumber { get; set; }
        public string Content { get; set; }
    }

    public class Recipient
    {
        public string Name { get; set; }
        public string Email { get; set; }
    }

    public class EmailDeliveryInfo
    {
        public string Status { get; set; }
        public string Email { get; set; }
    }
}
