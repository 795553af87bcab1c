namespace VALNEVIK.JalviBex.QueryRepository
{
    /// <summary>
    /// Named only by using aliases (Containers/GeneralAccountingEventLineValidationOperationContainer.cs);
    /// nothing is called on it.
    /// </summary>
    public class OperatorT<T>
    {
    }
}
