using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Sets an account's level in the chart of accounts.
    /// </summary>
    public class UpdateAccountLevelBusinessOperation : IBusinessOperation
    {
        public UpdateAccountLevelBusinessOperation(int id, short level)
        {
            Id = id;
            Level = level;
        }

        public int Id { get; }

        public short Level { get; }
    }
}
