// Stand-in for the platform's entity-service contracts (VALNEVIK.Huxley.Services.API.EntityServices).
namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// How closing (paying off) a voucher changes its card's average days to pay: the voucher's
    /// days are registered, cleared, both, or taken back out (decrement).
    /// </summary>
    public enum ClosedVoucherUpdateType
    {
        Register,
        Clear,
        RegisterAndClear,
        Decrement,
    }
}
