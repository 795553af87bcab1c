// Stand-in for the platform's entity-state helpers (VALNEVIK.Huxley.Utilities.Context).
namespace VALNEVIK.Huxley.Utilities.Context
{
    public static class IdExtensions
    {
        /// <summary>An entity that was never saved has no id yet (zero).</summary>
        public static bool IsNew(this int id) => id <= 0;
    }
}
