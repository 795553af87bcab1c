using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// The root of a pay run's part of the tree; the pay run and its employees are added beside it.
    /// </summary>
    public class RootPayRunOperation : IBusinessOperation
    {
    }
}
