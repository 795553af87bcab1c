// Stand-in for the mail/document service SDK's answers (VALNEVIK.Popeye.SDK.Services.Models).
using System;
using System.Collections.Generic;
using VALNEVIK.Popeye.SDK.Contracts;

namespace VALNEVIK.Popeye.SDK.Services.Models
{
    public class SentEmailListResponse
    {
        public IEnumerable<RequestDetails> Details { get; set; }
    }

    public class OnlineInvoiceResponse
    {
        public string PrivateUrl { get; set; }
    }

    /// <summary>What a bill's receiver is shown to pay it online.</summary>
    public class PayBillOnlineDataResponse
    {
        public string Label { get; set; }
        public string Url { get; set; }
        public string MessageTitle { get; set; }
        public string MessageContent { get; set; }
    }

    public class UploadCredentialResponse
    {
        public string AccessKeyId { get; set; }
        public string SecretAccessKey { get; set; }
        public string SessionToken { get; set; }
        public string Region { get; set; }
        public string Bucket { get; set; }
        public string Path { get; set; }
        public DateTime Expires { get; set; }
        public string UploadPassword { get; set; }
    }
}
