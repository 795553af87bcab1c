// Stand-in for the mail/document service SDK's contracts (VALNEVIK.Popeye.SDK.Contracts): an e-mail request as
// sent, and a sent e-mail as the service's log returns it.
using System;

namespace VALNEVIK.Popeye.SDK.Contracts
{
    public class EmailRequest
    {
        public EmailRequestBody<MessageMetaData, PopeyeTemplateVariables> Body { get; set; }
        public PopeyeAttachment[] Attachments { get; set; }
    }

    public class EmailRequestBody<TMetaData, TTemplateVariables>
    {
        public PopeyeEmail From { get; set; }
        public PopeyeEmail[] To { get; set; }
        public TMetaData MetaData { get; set; }
        public PopeyeTemplate<TTemplateVariables> Template { get; set; }
        public string Subject { get; set; }
    }

    public class PopeyeEmail
    {
        public string Email { get; set; }
        public string Name { get; set; }
    }

    public class MessageMetaData
    {
        public Company Company { get; set; }
        public Document Document { get; set; }
    }

    public class Company
    {
        public string Uid { get; set; }
        public string Name { get; set; }
    }

    public class Document
    {
        public ResourceType DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public string DocumentUid { get; set; }
    }

    public enum ResourceType
    {
        General,
        Invoice,
    }

    public class PopeyeTemplate<TVariables>
    {
        public string Name { get; set; }
        public TVariables Variables { get; set; }
    }

    public class PopeyeTemplateVariables
    {
        public string CompanyName { get; set; }
        public string Text { get; set; }
    }

    public class PopeyeAttachment
    {
        public string FileName { get; set; }
        public string Mime { get; set; }

        /// <summary>The file, base64.</summary>
        public string Body { get; set; }
    }

    /// <summary>A sent e-mail: the request as sent, when, where it can be viewed and how each address took it.</summary>
    public class RequestDetails
    {
        public DateTime SentDate { get; set; }
        public string ViewUri { get; set; }
        public Destination[] Destinations { get; set; }
        public EmailRequestBody<MessageMetaData, PopeyeTemplateVariables> Request { get; set; }
    }

    public class Destination
    {
        public string Email { get; set; }
        public string DeliveryStatus { get; set; }
    }
}
