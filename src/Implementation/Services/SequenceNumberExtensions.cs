/*
 * Advances and formats sequence number projections. Increment moves LastNumber on and wraps it to
 * 1 after MaxValue. GetFormattedValue joins the trimmed prefix with LastNumber formatted by
 * FormatSpecifier. A null instance yields null from Increment and an empty string from the
 * formatters.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    using VALNEVIK.Huxley.API.Projections;

    public static class SequenceNumberExtensions
    {
        public static ISequenceNumberProjection Increment(this ISequenceNumberProjection instance)
        {
            if (instance != null)
            {
                instance.LastNumber = instance.GetNextNumber();
            }

            return instance;
        }

        /// <summary>
        /// With MaxValue 999, LastNumber 41 becomes 42, while 999 wraps to 1.
        /// </summary>
        private static long GetNextNumber(this ISequenceNumberProjection instance)
        {
            return instance.LastNumber < instance.MaxValue ? instance.LastNumber + 1 : 1;
        }

        public static string GetFormattedValue(this ISequenceNumberProjection instance)
        {
            return instance != null ? string.Format("{0}{1}", instance.FormatPrefix(), instance.FormatLastNumber()) : string.Empty;
        }

        private static string FormatLastNumber(this ISequenceNumberProjection instance)
        {
            return instance != null ? instance.LastNumber.ToString(instance.FormatSpecifier) : string.Empty;
        }

        private static string FormatPrefix(this ISequenceNumberProjection instance)
        {
            return instance != null ? (instance.Prefix != null ? instance.Prefix.Trim() : string.Empty) : string.Empty;
        }
    }
}
