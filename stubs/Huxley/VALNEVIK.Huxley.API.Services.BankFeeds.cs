// Stand-in for the platform's bank-feed types (VALNEVIK.Huxley.API.Services.BankFeeds).
namespace VALNEVIK.Huxley.API.Services.BankFeeds
{
    public enum FeedTransactionStatus
    {
        Processed,
        Approved,
        Unapproved,
    }

    /// <summary>The bank-feed rule a business event was created by.</summary>
    public class BFCreationRuleProjection
    {
        public int Id { get; set; }
        public int? BFCreationRuleId { get; set; }
    }
}
