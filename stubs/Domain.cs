// Stand-in for the outside library EvveVex.Domain: only the members that src/ calls.
using System.Linq.Expressions;
using EvveVex.Domain.Enumerators;

namespace EvveVex.Domain.Enumerators
{
    /// <summary>
    /// Sort direction of a field.
    /// </summary>
    public enum SortOrder
    {
        Ascending,
        Descending
    }
}

namespace EvveVex.Domain.Interfaces
{
    /// <summary>
    /// An entity with an identifier.
    /// </summary>
    public interface IAggregationRoot
    {
        Guid Id { get; }
    }

    /// <summary>
    /// An authenticated user.
    /// </summary>
    public interface IUser
    {
        Guid TenantId { get; }
        Guid GroupId { get; }
    }

    /// <summary>
    /// Read access to the entities, implemented by the application.
    /// </summary>
    public interface IRepositoryRead<TEntity> where TEntity : class, IAggregationRoot
    {
        /// <summary>
        /// Returns the entities that match the expression, sorted by sortedFields (may be null) and
        /// paged by top and page (top 0: no paging).
        /// </summary>
        IQueryable<TEntity> GetData(Expression<Func<TEntity, bool>> expression, Dictionary<string, SortOrder> sortedFields, int top, int page);
    }
}
