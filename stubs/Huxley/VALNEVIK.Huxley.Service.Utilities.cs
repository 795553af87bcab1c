// Stand-in for the platform's service text helpers (VALNEVIK.Huxley.Service.Utilities).
namespace VALNEVIK.Huxley.Service.Utilities
{
    public static class StringUtility
    {
        /// <summary>The number written with leading zeros to at least <paramref name="length"/> digits: (7, 4) gives "0007".</summary>
        public static string PrefixIntWithZeros(int value, int length) => value.ToString().PadLeft(length, '0');
    }
}
