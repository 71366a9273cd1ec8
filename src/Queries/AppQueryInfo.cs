/*
 * Base graph type for a paged query over an aggregate root, exposing TotalRecords, TotalResults
 * and a Collection list of TQuery items. Resolve turns the filter arguments into an expression,
 * writes the token to QueryEnviroment and fetches the repository from the service provider. It
 * then lets OnResolve handlers adjust the filter and paging before running the repository queries.
 * Results are stored on this instance, which is returned as the resolved value, so Resolve calls
 * on one instance share those properties.
 */
using System;
using System.Linq.Expressions;
using EvveVex.Domain.Interfaces;
using EvveVex.Domain.Enumerators;
using EvveVex.Jwt.Interfaces;
using GraphQL;
using GraphQL.Types;
using EvveVex.GraphQL.Simplify.Interfaces;
using EvveVex.GraphQL.Simplify.TypeValues;

namespace EvveVex.GraphQL.Simplify.Queries
{
    public abstract class AppQueryInfo<TEntity, TQuery> : ObjectGraphType<IQueryInfo<TEntity>>, IQueryInfo<TEntity>, IAppQuery
                                                            where TEntity : class, IAggregationRoot
                                                            where TQuery : ObjectGraphType<TEntity>
    {        
        /// <summary>
        /// Stays null until the end of the constructor, and Resolve needs it set to look up the
        /// repository.
        /// </summary>
        private readonly IServiceProvider _service = null;
        protected abstract void SetFieldsConfiguration();
        public bool UsingAuthentication { get; protected set; }
        public bool UsingAuthenticationEntityName { get; protected set; }
        public bool UsingAuthenticationTenantId { get; protected set; }
        public long TotalRecords { get; set; }
        public long TotalResults { get; set; }
        public object Collection { get; set; }
        public event OnResolve<TEntity> OnResolve;        
        /// <summary>
        /// SetFieldsConfiguration and ConfigureArguments run before the three summary fields are
        /// added, so TotalRecords, TotalResults and Collection get no Sort argument.
        /// </summary>
        public AppQueryInfo(IServiceProvider service)
        {
            SetFieldsConfiguration();
            ConfigureArguments();

            Field<long>(x => x.TotalRecords);
            Field<long>(x => x.TotalResults);
            Field("Collection", typeof(ListGraphType<TQuery>));
            _service = service;            
        }     
        public Type EntityType() => typeof(TEntity);
        public virtual void BeforeAutheticate(IJwtOptions options, string entityName) { }
        public virtual void AfterAuthenticate(IUser user) { }
        public virtual void OnArgumentResolve(QueryArguments arguments) { }
        public virtual void OnResolveFieldContext(IResolveFieldContext<object> fieldContext) { }
        public virtual object Resolve(Dictionary<string, IEnumerable<BaseValue<object>>> arguments, IEnumerable<string> fields,
                                              Dictionary<string, SortOrder> sortedFields, int top, int page, string token)
        {
            var expression = ExpressionFactory.GetExpression<TEntity>(arguments);
            var currentFields = fields.Select(x => x.ToLower()).ToList();

            currentFields.Remove("TotalRecords".ToLower());
            currentFields.Remove("TotalResults".ToLower());
            currentFields.Remove("Collection".ToLower());

            IRepositoryRead<TEntity> repository;
            
            // The static token write and the repository lookup happen under one lock on this
            // instance, so two Resolve calls on it cannot interleave between them. A missing
            // registration throws MemberAccessException.
            lock (this)
            {
                QueryEnviroment.Token = token;                
                repository = _service.GetService(typeof(IRepositoryRead<TEntity>)) as IRepositoryRead<TEntity> ?? throw new MemberAccessException();
            }            

            // Handlers receive expression, top and page by ref, so they can replace the filter and
            // paging before any query is built.
            OnResolve?.Invoke(ref expression, sortedFields, ref top, ref page, token);

            var collectionQuery = repository.GetData(expression, sortedFields, top, page);
            
            // Same filter and paging as the collection but with no sort fields, counted by Id to
            // give TotalResults.
            var totalFilteredQuery = repository.GetData(expression, null, top, page);
            var totalResults = totalFilteredQuery.Select(x => x.Id).Count();

            // Same filter with top and page passed as 0, counted by Id to give TotalRecords.
            var totalRecordsQuery = repository.GetData(expression, null, 0, 0);
            var totalRecords = totalRecordsQuery.Select(x => x.Id).Count();

            TotalRecords = totalRecords;
            TotalResults = totalResults;
            Collection = collectionQuery;

            // Returning the instance itself makes the three properties set above the values of its
            // fields.
            return this;
        }
        private void ConfigureArguments()
        {
            // Only fields declared by SetFieldsConfiguration exist at this point, so only they
            // receive Sort.
            Fields.ToList().ForEach(field =>
            {
                field.Arguments ??= new QueryArguments(Array.Empty<QueryArgument>());

                var arguments = field.Arguments;

                arguments.Add(new QueryArgument<EnumerationGraphType<SortOrder>>
                {
                    Name = "Sort",
                    DefaultValue = SortOrder.Ascending
                });
            });
        }
    }
}
