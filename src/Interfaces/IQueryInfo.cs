using EvveVex.Domain.Interfaces;

namespace EvveVex.GraphQL.Simplify.Interfaces
{
    /// <summary>
    /// Complex object, used when then need much more infos than just the collection.
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    public interface IQueryInfo<TEntity> where TEntity : class, IAggregationRoot
    {
        /// <summary>
        /// Get or set the total records.
        /// </summary>
        long TotalRecords { get; set; }
        /// <summary>
        /// Get or set the total returned of bach.
        /// </summary>
        long TotalResults { get; set; }
        /// <summary>
        /// Get or set the entity collection.
        /// </summary>
        object Collection { get; set; }
    }
}
