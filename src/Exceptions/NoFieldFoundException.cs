namespace EvveVex.GraphQL.Simplify.Exceptions
{
    /// <summary>
    /// Is thrown when field was not found.
    /// </summary>
    class NoFieldFoundException : Exception
    {
        /// <summary>
        /// Does not implement.
        /// </summary>
        public NoFieldFoundException() : base() 
        {
            
        }
    }
}
