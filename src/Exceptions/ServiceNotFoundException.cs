namespace EvveVex.GraphQL.Simplify.Exceptions
{
    /// <summary>
    /// Is thrown when a service was not found.
    /// </summary>
    class ServiceNotFoundException : Exception
    {
        /// <inheritdoc/>
        public ServiceNotFoundException() : base() { }
    }
}
