/*
 * Fetches one named feature's settings from a feature-switch web service and returns them as a
 * dictionary. The constructor validates its inputs and builds the features URL once. GetFeature
 * then appends the feature name, sets the two identifying headers on the shared client and issues
 * a GET. It maps the reply to a dictionary holding "IsEnabled" plus any settings. Any exception in
 * that path is swallowed, and the caller gets a dictionary whose only entry is "IsEnabled" set to
 * the string "False".
 */
using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.FeatureToggle.TransferDataModels;
using VALNEVIK.JalviBex.BusinessLayer.API.Services.FeatureToggle;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.FeatureToggle
{
	public class FeatureToggleClient : IFeatureToggleClient
	{
		/// <summary>
		/// Shared by every call; the key headers are set on this instance before each request
		/// rather than passed per call.
		/// </summary>
		internal readonly IWebServiceClient WebService;

		public FeatureToggleClient(string baseUrl, string apiDeveloperKey, string serialNumber) 
			: this(baseUrl, apiDeveloperKey, serialNumber, CreateFeatureToggleServiceClient())
		{
		}

		/// <summary>
		/// Only baseUrl and webService are checked for null; apiDeveloperKey and serialNumber may
		/// be null and are sent as header values as they are.
		/// </summary>
		public FeatureToggleClient(string baseUrl, string apiDeveloperKey, string serialNumber, IWebServiceClient webService)
		{
			if (baseUrl == null)
				throw new ArgumentNullException(nameof(baseUrl));
			if (webService == null)
				throw new ArgumentNullException(nameof(webService));

			BaseUrl = baseUrl;
			ApiDeveloperKey = apiDeveloperKey;
			SerialNumber = serialNumber;

			WebService = webService;
			FeatureSwitchFeatureUrl = BuildUrl(baseUrl, "/features");
		}

		protected string FeatureSwitchFeatureUrl { get; private set; }

		internal static string BuildUrl(string baseUrl, string path)
		{
			const string urlFormat = "{0}/{1}";

			var sanitisedBaseUrl = baseUrl.TrimEnd('/');
			var builtUrl = string.Format(urlFormat, sanitisedBaseUrl, path.TrimStart('/'));
			return builtUrl;
		}

		/// <summary>
		/// Default client used by the three-argument constructor: it follows redirects, does not
		/// keep connections alive and uses a JSON serializer.
		/// </summary>
		private static WebServiceClient CreateFeatureToggleServiceClient()
		{
			var settings = new WebServiceClientSettings
			{
				AllowAutoRedirect = true,
				KeepAlive = false,
				Serializer = new JsonWebDataSerializer(true)
			};
			return new WebServiceClient(settings);
		}

		public Dictionary<string, object> GetFeature(string feature)
		{
			// An empty name is rejected with ArgumentNullException, just as null is.
			if (string.IsNullOrEmpty(feature))
				throw new ArgumentNullException(nameof(feature));

			// For example, feature "payroll" gives ".../features/payroll".
			var url = string.Format("{0}/{1}", FeatureSwitchFeatureUrl, feature);

			try
			{
				// Headers go onto the shared client before each Get, so every request carries the
				// current key and serial number.
				SetHeaders();
				var response = WebService.Get<FeatureSwitchFeatureResponse>(url);
				
				return MapResponseToDictionary(response);
			}
			catch(Exception)
			{
				// Failures of any kind, including a null response or a failed mapping, end here.
				// "IsEnabled" is false.ToString(), which is "False", so callers always see a
				// string value.
				var returnValue = new Dictionary<string, object>()
				{
					{ "IsEnabled", false.ToString() },
				};
				return returnValue;
			}
		}

		/// <summary>
		/// IsEnabled is copied as the raw string from the response, not parsed. Settings are merged
		/// in only when present. A null response throws NullReferenceException, which GetFeature's
		/// catch turns into the disabled result.
		/// </summary>
		private static Dictionary<string, object> MapResponseToDictionary(FeatureSwitchFeatureResponse response)
		{
			var returnValue = new Dictionary<string, object>()
			{
				{ "IsEnabled", response.IsEnabled},
			};

			var features = response.Settings;

			if (features != null)
			{
				returnValue.AddRange(features);
			}

			return returnValue;
		}

		private void SetHeaders()
		{
			WebService.SetHeader(ValnevikApiKeyName, ApiDeveloperKey);
			WebService.SetHeader(ValnevikFeatureSwitchKeyName, SerialNumber);
		}

		public string ApiDeveloperKey { get; private set; }
		public string BaseUrl { get; private set; }
		public string SerialNumber { get; private set; }

		/// <summary>
		/// Header names that SetHeaders sends the developer key and the serial number under.
		/// </summary>
		public const string ValnevikApiKeyName = "x-myobapi-key";
		public const string ValnevikFeatureSwitchKeyName = "x-myobapi-featureswitch-key";
	}
}
