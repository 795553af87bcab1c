using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Groups the delete of an aggregate's old state and the save of its new state.
    /// </summary>
    public class EditAggregateBusinessOperation : IBusinessOperation
    {
    }
}
