using EvveVex.GraphQL.Simplify.Enumerators;

namespace EvveVex.GraphQL.Simplify.Interfaces
{
    /// <summary>
    /// Value inputs types used in type queries.
    /// </summary>
    public interface IBaseValue
    {
        /// <summary>
        /// The operation between the column and val.
        /// </summary>
        Operation Operation { get; set; }
        /// <summary>
        /// If this query was accompanhy with anothers query, defines is there is 'OR' or 'AND' relationship.
        /// </summary>
        Statement Connector { get; set; }
    }
}
