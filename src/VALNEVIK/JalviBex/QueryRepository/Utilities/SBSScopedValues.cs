namespace VALNEVIK.JalviBex.QueryRepository.Utilities
{
    /// <summary>
    /// Further cache keys, read as <see cref="ScopedValues"/>: the ids of accounts that orders and
    /// quotes use, which the host puts in the scope. Their numbers lie above those of
    /// <see cref="ScopedValues"/> so the two never share a key.
    /// </summary>
    public enum SBSScopedValues
    {
        LinkedSpecIds = 1000,
        LinkedSalariesIds,
        LinkedSquIds,
        LinkedOqIds,
    }
}
