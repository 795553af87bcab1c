namespace VALNEVIK.JalviBex.QueryRepository.Utilities
{
    /// <summary>
    /// Keys of the signed-in user's tokens in a request's scoped dictionary, which calls to the live services send.
    /// </summary>
    public enum AuthenticationTokenScopeValues
    {
        AuthenticationToken,
        AccessToken,
    }
}
