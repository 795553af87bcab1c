// Stand-in for the platform's HTTP settings (VALNEVIK.Huxley.Utilities.Http).
namespace VALNEVIK.Huxley.Utilities.Http
{
    /// <summary>Where a request goes and how long its answer is waited for.</summary>
    public class HttpRequestSetting
    {
        public string Url { get; set; }

        public int TimeoutSeconds { get; set; }
    }
}
