using EvveVex.Domain.Enumerators;
using EvveVex.Domain.Interfaces;
using EvveVex.Jwt.Interfaces;
using GraphQL;
using GraphQL.Types;

namespace EvveVex.GraphQL.Simplify.Interfaces
{
    /// <summary>
    /// All queries must inherited before are added into schema.
    /// </summary>
    public interface IAppQuery
    {
        /// <summary>
        /// Get or set if using authentication to this query.
        /// </summary>
        bool UsingAuthentication { get; }
        /// <summary>
        /// Get or set if using authentication by entiyt name to this query.
        /// </summary>
        bool UsingAuthenticationEntityName { get; }
        /// <summary>
        /// Get or set if using authentication by tenant identifier to this query.
        /// </summary>
        bool UsingAuthenticationTenantId { get; }
        /// <inheritdoc/>
        TypeFields Fields { get; }
        /// <summary>
        /// Must return the entity type.
        /// </summary>
        Type EntityType();
        /// <summary>
        /// Resolve the query.
        /// </summary>
        /// <param name="arguments">Quere arguments.</param>
        /// <param name="fields">Schema fields.</param>
        /// <param name="sortedFields">Fields will be sorted. Can be null.</param>
        /// <param name="top">The amount of info will be returned in the query.</param>
        /// <param name="page">The page to return in the query.</param>
        /// <param name="token">Authentication.</param>
        /// <returns></returns>
        object Resolve(Dictionary<string, IEnumerable<TypeValues.BaseValue<object>>> arguments, 
            IEnumerable<string> fields, Dictionary<string, SortOrder> sortedFields,
            int top, int page, string token);
        /// <summary>
        /// If have a condiguration before to authenticate.
        /// </summary>
        /// <param name="options">The opetions of jwt.</param>
        /// <param name="entityName">The entity name.</param>
        void BeforeAutheticate(IJwtOptions options, string entityName);
        /// <summary>
        /// If then ned authenticate a user, then you can specify it there.
        /// </summary>
        /// <param name="user">The user to will be authenticate.</param>
        void AfterAuthenticate(IUser user);
        /// <summary>
        /// Called after the arguments was solved.
        /// </summary>
        /// <param name="arguments">Arguments to modify.</param>
        void OnArgumentResolve(QueryArguments arguments);
        /// <summary>
        /// Called after field context is solved.
        /// </summary>
        /// <param name="fieldContext">The context.</param>
        void OnResolveFieldContext(IResolveFieldContext<object> fieldContext);
    }

}
