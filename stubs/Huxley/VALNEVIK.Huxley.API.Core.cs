// Stand-in for the platform's core entity and execution-context interfaces and its tracked values
// (VALNEVIK.Huxley.API.Core).
using System;
using System.Globalization;
using VALNEVIK.Huxley.API.Security.Licensing;
using VALNEVIK.Huxley.CompanyFile;
using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;

namespace VALNEVIK.Huxley.API.Core
{
    public interface IBusinessObject
    {
        int Id { get; set; }
        bool IsNew { get; set; }
    }

    public interface IAggregateRoot : IBusinessObject
    {
    }

    /// <summary>An entity that can be copied as its own type.</summary>
    public interface ICloneable<T>
    {
    }

    /// <summary>What a request runs against: here, the in-memory company file.</summary>
    public interface IExecutionContext
    {
        InMemoryCompanyFile CompanyFile { get; }

        IHuxleyConfigurationSettings Configuration { get; }

        int CurrentUserId { get; }

        ICulture Culture { get; }

        ICompanyFileLicence Licence { get; }

        /// <summary>The version of the program the request comes from.</summary>
        Version ApplicationVersion { get; }

        string CurrentUserName { get; }

        Guid LoginSessionId { get; }

        /// <summary>The signed-in user's id at the sign-in service.</summary>
        Guid AuthenticationUserId { get; }
    }

    /// <summary>The host's settings: outside services' URLs, credentials, queues and rules.</summary>
    public interface IHuxleyConfigurationSettings
    {
        IIdamConfigurationSettings IdamConfigurationSettings { get; set; }
        string MerchantConfigServiceApiUrl { get; set; }
        string MerchantConfigServiceResourceId { get; set; }
        int MerchantConfigServiceRetryTimes { get; set; }
        int MerchantConfigServiceRetryInterval { get; set; }
        IWebServiceClientSettings WebServiceClientSettings { get; set; }
        string PaymentInformationIdentificationRules { get; set; }
        string PaymentInformationIgnoreRules { get; set; }
        string LiveSuperApiUrl { get; set; }
        string PopeyeApiDeveloperKey { get; set; }
        string PopeyeApiUrl { get; set; }
        ITrinityConfigurationSettings TrinityConfigurationSettings { get; set; }
        string AuditNotificationServiceBusQueueName { get; set; }
        string AuditNotificationServiceBusQueueConnectionString { get; set; }
    }

    /// <summary>The cloud-document service's key and URL.</summary>
    public interface ITrinityConfigurationSettings
    {
        string TrinityApiDeveloperKey { get; set; }
        string TrinityApiUrl { get; set; }
    }

    /// <summary>The sign-in service and this program's client credential.</summary>
    public interface IIdamConfigurationSettings
    {
        string AuthorizationServerHost { get; set; }
        string ClientId { get; set; }
        string ClientSecret { get; set; }
    }

    /// <summary>The culture a request formats dates and numbers in.</summary>
    public interface ICulture
    {
        CultureInfo CultureInfo { get; }
    }

    /// <summary>A money amount; amounts compare by value.</summary>
    public interface IAmount : IComparable
    {
        decimal Value { get; }
    }

    /// <summary>
    /// A value an entity tracks, such as the stored state of a member before an edit; reads as the
    /// value itself.
    /// </summary>
    public class TrackingReference<T>
    {
        public T Value { get; set; }

        public static implicit operator T(TrackingReference<T> reference) => reference.Value;
    }

    /// <summary>A tracked money amount that can also be changed in place as an amount.</summary>
    public class TrackingAmount : TrackingReference<decimal>, IMutableAmount
    {
        public decimal ValueInLocalCurrency => Value;

        public int CompareTo(object obj) => obj == null ? 1 : Value.CompareTo(((IAmount)obj).Value);
    }

    /// <summary>An amount whose value can be changed in place (a line's amount).</summary>
    public interface IMutableAmount : IAmount
    {
        new decimal Value { get; set; }

        decimal ValueInLocalCurrency { get; }
    }
}
