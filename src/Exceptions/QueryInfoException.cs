namespace EvveVex.GraphQL.Simplify.Exceptions
{
    /// <summary>
    /// Thrown in error in query info.
    /// </summary>
    class QueryInfoException : Exception
    {
        /// <inheritdoc/>
        public QueryInfoException() : base() { }
    }
}
