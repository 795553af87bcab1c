using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Moves an account under another parent (none for a top-level account).
    /// </summary>
    public class UpdateAccountParentIdBusinessOperation : IBusinessOperation
    {
        public UpdateAccountParentIdBusinessOperation(int id, int? parentId)
        {
            Id = id;
            ParentId = parentId;
        }

        public int Id { get; }

        public int? ParentId { get; }
    }
}
