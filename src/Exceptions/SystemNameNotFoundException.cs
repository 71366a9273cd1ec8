namespace EvveVex.GraphQL.Simplify.Exceptions
{
    /// <summary>
    /// Is thrown when a system name was not found.
    /// </summary>
    class SystemNameNotFoundException : Exception
    {
        /// <inheritdoc/>
        public SystemNameNotFoundException() : base() { }
    }
}
