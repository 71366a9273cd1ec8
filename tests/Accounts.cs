/*
 * Defines the accounts and handlers the query tests run against. Account's properties each yield a
 * filter argument, while AccountType outputs only Name and Balance. Accounts records its hook
 * calls, SecureAccounts adds authentication, and TokenRecordingRepository notes the token in
 * effect and delegates filtering to InMemoryRepository.
 */
using System.Linq.Expressions;
using EvveVex.Domain.Enumerators;
using EvveVex.Domain.Interfaces;
using EvveVex.GraphQL.Simplify.Queries;
using EvveVex.Jwt.Interfaces;
using Example;
using GraphQL;
using GraphQL.Types;

namespace Tests;

public enum Kind { Person, Company }

public class Account : IAggregationRoot
{
    public Guid Id { get; set; }
    public string? Name { get; set; }
    public long Balance { get; set; }
    public Kind Kind { get; set; }
    public Guid TenantId { get; set; }
    public Guid GroupId { get; set; }
    public bool? Active { get; set; }
}

public class AccountType : AppQuery<Account>
{
    protected override void SetFieldsConfiguration()
    {
        // Nullable because test rows may carry a null name.
        Field(x => x.Name, nullable: true);
        Field(x => x.Balance);
    }
}

/// <summary>
/// Handler without authentication; adds one argument of its own.
/// </summary>
public class Accounts(IServiceProvider service) : AppQueryInfo<Account, AccountType>(service)
{
    public List<string> Calls { get; } = [];
    protected override void SetFieldsConfiguration() { }
    /// <summary>
    /// The schema test expects note last, after the arguments derived from the entity.
    /// </summary>
    public override void OnArgumentResolve(QueryArguments arguments) => arguments.Add(new QueryArgument<StringGraphType> { Name = "note" });
    /// <summary>
    /// The hooks test expects Calls to read context, then before Account, then after with the
    /// token's tenant.
    /// </summary>
    public override void OnResolveFieldContext(IResolveFieldContext<object> fieldContext) => Calls.Add("context");
    public override void BeforeAutheticate(IJwtOptions options, string entityName) => Calls.Add("before " + entityName);
    public override void AfterAuthenticate(IUser user) => Calls.Add("after " + user.TenantId);
}

/// <summary>
/// Handler confined to the user's entity name, tenant and group.
/// </summary>
public class SecureAccounts : Accounts
{
    public SecureAccounts(IServiceProvider service) : base(service)
    {
        // With these flags a T1/G1 token returns only alpha and beta, even when the query filters
        // on tenant T2.
        UsingAuthentication = UsingAuthenticationEntityName = UsingAuthenticationTenantId = true;
    }
}

/// <summary>
/// The example's repository, noting the token that QueryEnviroment holds while it is asked.
/// </summary>
public class TokenRecordingRepository(IEnumerable<Account> rows) : IRepositoryRead<Account>
{
    public string? Token { get; private set; }

    public IQueryable<Account> GetData(Expression<Func<Account, bool>> expression, Dictionary<string, SortOrder> sortedFields, int top, int page)
    {
        // Read here because the test compares it with the validateToken argument after the query.
        Token = QueryEnviroment.Token;
        return new InMemoryRepository<Account>(rows).GetData(expression, sortedFields, top, page);
    }
}
