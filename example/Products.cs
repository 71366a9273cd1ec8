using System.Linq.Expressions;
using EvveVex.Domain.Enumerators;
using EvveVex.Domain.Interfaces;
using EvveVex.GraphQL.Simplify.Queries;

namespace Example;

/// <summary>
/// The example's entity.
/// </summary>
public class Product : IAggregationRoot
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public int Quantity { get; set; }
}

/// <summary>
/// The graph type of one product.
/// </summary>
public class ProductType : AppQuery<Product>
{
    protected override void SetFieldsConfiguration()
    {
        Field(x => x.Id);
        Field(x => x.Name);
        Field(x => x.Quantity);
    }
}

/// <summary>
/// The handler: the root field "products".
/// </summary>
public class Products(IServiceProvider service) : AppQueryInfo<Product, ProductType>(service)
{
    protected override void SetFieldsConfiguration() { }
}

/// <summary>
/// Repository over a list: applies the filter, sorts by sortedFields (names matched ignoring case)
/// and pages by top and page (top 0: no paging; pages count from 1).
/// </summary>
public class InMemoryRepository<TEntity>(IEnumerable<TEntity> rows) : IRepositoryRead<TEntity> where TEntity : class, IAggregationRoot
{
    public IQueryable<TEntity> GetData(Expression<Func<TEntity, bool>> expression, Dictionary<string, SortOrder> sortedFields, int top, int page)
    {
        var query = rows.AsQueryable().Where(expression);
        IOrderedQueryable<TEntity>? sorted = null;

        foreach (var (name, order) in sortedFields ?? [])
        {
            var parameter = Expression.Parameter(typeof(TEntity), "x");
            var key = Expression.Lambda<Func<TEntity, object>>(Expression.Convert(Expression.Property(parameter, name), typeof(object)), parameter);
            var descending = order == SortOrder.Descending;

            sorted = sorted == null
                ? (descending ? query.OrderByDescending(key) : query.OrderBy(key))
                : (descending ? sorted.ThenByDescending(key) : sorted.ThenBy(key));
        }

        query = sorted ?? query;

        return top > 0 ? query.Skip(Math.Max(page - 1, 0) * top).Take(top) : query;
    }
}
