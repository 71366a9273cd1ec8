using EvveVex.Domain.Enumerators;
using System.Linq.Expressions;

namespace EvveVex.GraphQL.Simplify.Queries
{
    /// <summary>
    /// Used when need to do something inside query.
    /// </summary>
    /// <typeparam name="TEntity">The entity of the query.</typeparam>
    /// <param name="expression">To expression filter to be modified.</param>
    /// <param name="sortFields">To mark the field will be sorted. Can be ascedent or descedent.</param>
    /// <param name="length">The length of entities will be returned at the query.</param>
    /// <param name="page">The page of the query.</param>
    /// <param name="token">Authentication helper if is need.</param>
    public delegate void OnResolve<TEntity>(ref Expression<Func<TEntity, bool>> expression, Dictionary<string, SortOrder> sortFields, ref int length, ref int page, string token);
}
