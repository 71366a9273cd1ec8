namespace EvveVex.GraphQL.Simplify.Enumerators
{
    /// <summary>
    /// A statement in query.
    /// </summary>
    public enum Statement
    {
        /// <summary>
        /// And.
        /// </summary>
        And = 1,
        /// <summary>
        /// Or.
        /// </summary>
        Or = 2,
    }
}
