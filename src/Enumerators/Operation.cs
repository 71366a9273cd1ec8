namespace EvveVex.GraphQL.Simplify.Enumerators
{
    /// <summary>
    /// Operation type values.
    /// </summary>
    public enum Operation
    {
        /// <summary>
        /// Equals to.
        /// </summary>
        EqualTo = 1,
        /// <summary>
        /// Contains.
        /// </summary>
        Contains = 2,
        /// <summary>
        /// Starts with.
        /// </summary>
        StartsWith = 3,
        /// <summary>
        /// Ends with.
        /// </summary>
        EndsWith = 4,
        /// <summary>
        /// Not equals to.
        /// </summary>
        NotEqualTo,
        /// <summary>
        /// Greater than.
        /// </summary>
        GreaterThan,
        /// <summary>
        /// Greater than or equal to.
        /// </summary>
        GreaterThanOrEqualTo,
        /// <summary>
        /// Less than.
        /// </summary>
        LessThan,
        /// <summary>
        /// Less than or equal to.
        /// </summary>
        LessThanOrEqualTo,
        /// <summary>
        /// Not contains.
        /// </summary>
        NotContains,
        /// <summary>
        /// Not starts with.
        /// </summary>
        NotStartsWith,
        /// <summary>
        /// Not ends with.
        /// </summary>
        NotEndsWith,
        /// <summary>
        /// Is null, empty or whitespace.
        /// </summary>
        IsNullOrWhiteSpace

    }
}
