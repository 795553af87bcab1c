// Stand-in for the platform's audit-history notification contract (VALNEVIK.Huxley.Utilities.AuditHistoryNotifications).
namespace VALNEVIK.Huxley.Utilities.AuditHistoryNotifications
{
    public interface IAuditNotificationQueueService
    {
    }
}
