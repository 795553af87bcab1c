// Stand-in for the platform's general utilities (VALNEVIK.Huxley.Utilities).
namespace VALNEVIK.Huxley.Utilities
{
    public static class StringExtensions
    {
        /// <summary>The first <paramref name="length"/> characters, or the whole string when shorter.</summary>
        public static string Left(this string value, int length) =>
            value == null || value.Length <= length ? value : value.Substring(0, length);
    }
}
