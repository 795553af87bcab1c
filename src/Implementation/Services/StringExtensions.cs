/*
 * Small null-check helpers for strings and nullable value types.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public static class StringExtensions
    {
        /// <summary>
        /// Only null or empty counts as blank; whitespace-only text does not.
        /// </summary>
        public static bool IsBlank(this string source)
        {
            return string.IsNullOrEmpty(source);
        }

        public static bool HasValue<T>(this T? source) where T : struct
        {
            return source.HasValue;
        }
    }
}
