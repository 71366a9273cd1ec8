namespace EvveVex.GraphQL.Simplify.Exceptions
{
    /// <summary>
    /// Is thrown when is not authorized to use some query.
    /// </summary>
    class NotAuthorizationException : Exception
    {
        /// <summary>
        /// Does not implement.
        /// </summary>
        public NotAuthorizationException() : base() { }
    }
}
