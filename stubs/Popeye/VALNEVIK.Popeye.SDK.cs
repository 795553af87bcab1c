// Stand-in for the mail/document service (Popeye) SDK's configuration (VALNEVIK.Popeye.SDK).
namespace VALNEVIK.Popeye.SDK
{
    public class PopeyeConfiguration
    {
        public PopeyeConfiguration(string apiDeveloperKey, string apiBaseUrl)
        {
            ApiDeveloperKey = apiDeveloperKey;
            ApiBaseUrl = apiBaseUrl;
        }

        public string ApiDeveloperKey { get; }

        public string ApiBaseUrl { get; }
    }
}
