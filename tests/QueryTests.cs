using System.IdentityModel.Tokens.Jwt;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using EvveVex.Domain.Interfaces;
using EvveVex.GraphQL.Simplify;
using EvveVex.GraphQL.Simplify.Interfaces;
using EvveVex.GraphQL.Simplify.Queries;
using EvveVex.Jwt.Interfaces;
using GraphQL;
using GraphQL.Types;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;

namespace Tests;

public class QueryTests
{
    private static readonly string Key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
    private static readonly Guid T1 = Guid.NewGuid(), T2 = Guid.NewGuid(), G1 = Guid.NewGuid(), G2 = Guid.NewGuid();

    private static readonly Account[] Rows =
    [
        new() { Id = new Guid("00000000-0000-0000-0000-000000000001"), Name = "alpha", Balance = 100, Kind = Kind.Person, TenantId = T1, GroupId = G1, Active = true },
        new() { Id = new Guid("00000000-0000-0000-0000-000000000002"), Name = "beta", Balance = -50, Kind = Kind.Company, TenantId = T1, GroupId = G1, Active = false },
        new() { Id = new Guid("00000000-0000-0000-0000-000000000003"), Name = "gamma", Balance = 0, Kind = Kind.Person, TenantId = T1, GroupId = G2 },
        new() { Id = new Guid("00000000-0000-0000-0000-000000000004"), Name = "delta", Balance = 20, Kind = Kind.Company, TenantId = T2, GroupId = G1, Active = true },
        new() { Id = new Guid("00000000-0000-0000-0000-000000000005"), Name = "epsilon", Balance = 7, Kind = Kind.Person, TenantId = T2, GroupId = G2 },
    ];

    private static void Register(IServiceCollection services, IEnumerable<Account> rows)
    {
        services.ConfigureGraphQL();
        services.AddSingleton<IJwtOptions>(new JwtOptions { SecretKey = Key });
        services.AddSingleton<IAppQuery, Accounts>();
        services.AddSingleton<IAppQuery, SecureAccounts>();
        services.AddSingleton<IRepositoryRead<Account>>(new TokenRecordingRepository(rows));
    }

    private static ServiceProvider Provider(IEnumerable<Account>? rows = null)
    {
        var services = new ServiceCollection();
        Register(services, rows ?? Rows);
        return services.BuildServiceProvider();
    }

    private static async Task<JsonElement> Run(IServiceProvider provider, string query)
    {
        var result = await provider.GetRequiredService<IDocumentExecuter>().ExecuteAsync(options =>
        {
            options.Schema = provider.GetRequiredService<ISchema>();
            options.Query = query;
            options.RequestServices = provider;
        });
        return JsonDocument.Parse(provider.GetRequiredService<IGraphQLTextSerializer>().Serialize(result)).RootElement;
    }

    private static string Names(JsonElement answer, string field = "accounts") =>
        string.Join(",", answer.GetProperty("data").GetProperty(field).GetProperty("collection").EnumerateArray().Select(x => x.GetProperty("name").GetString()));

    private static string Token(string key, string entityName = "Account") =>
        new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(
            claims: [new Claim("TenantId", T1.ToString()), new Claim("GroupId", G1.ToString()), new Claim("EntityName", entityName)],
            expires: DateTime.UtcNow.AddMinutes(5),
            signingCredentials: new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(key)), SecurityAlgorithms.HmacSha256)));

    [Fact]
    public async Task Schema_has_a_field_per_handler_with_arguments_from_the_entity()
    {
        var answer = await Run(Provider(), "{ __schema { queryType { fields { name args { name type { ofType { name } } } } } } }");
        var fields = answer.GetProperty("data").GetProperty("__schema").GetProperty("queryType").GetProperty("fields").EnumerateArray().ToList();

        Assert.Equal(["accounts", "secureAccounts"], fields.Select(x => x.GetProperty("name").GetString()));
        var arguments = fields[0].GetProperty("args").EnumerateArray().Select(x =>
            x.GetProperty("name").GetString() + ":" + (x.GetProperty("type").GetProperty("ofType").ValueKind == JsonValueKind.Null ? "" : x.GetProperty("type").GetProperty("ofType").GetProperty("name").GetString()));
        Assert.Equal("validateToken:String limit:Int page:Int id:GuidValue name:StringValue balance:LongValue kind:StringValue tenantId:GuidValue groupId:GuidValue active:BoolValue note:", string.Join(" ", arguments));
    }

    [Fact]
    public async Task Graphql_endpoint_answers_over_http()
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseTestServer();
        Register(builder.Services, Rows);
        await using var app = builder.Build();
        StartupResolve.Configure(app);
        await app.StartAsync();
        var client = app.GetTestClient();

        var response = await client.PostAsJsonAsync("/graphql", new { query = "{ accounts(name: [{operation: EqualTo, connector: And, value: \"beta\"}]) { totalRecords collection { name } } }" });
        Assert.Equal("beta", Names(JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement));

        var error = await client.PostAsJsonAsync("/graphql", new { query = "{ accounts( { totalRecords } }" });
        Assert.Contains("SYNTAX_ERROR", await error.Content.ReadAsStringAsync());
    }

    [Theory]
    [InlineData("name: [{operation: EqualTo, connector: And, value: \"beta\"}]", "beta")]
    [InlineData("name: [{operation: NotEqualTo, connector: And, value: \"beta\"}]", "alpha,delta,epsilon,gamma")]
    [InlineData("balance: [{operation: LessThan, connector: And, value: -1}]", "beta")]
    [InlineData("balance: [{operation: GreaterThanOrEqualTo, connector: And, value: 7}]", "alpha,delta,epsilon")]
    [InlineData("balance: [{operation: GreaterThan, connector: And, value: 7}]", "alpha,delta")]
    [InlineData("balance: [{operation: LessThanOrEqualTo, connector: And, value: 0}]", "beta,gamma")]
    [InlineData("name: [{operation: Contains, connector: And, value: \"et\"}]", "beta")]
    [InlineData("name: [{operation: NotContains, connector: And, value: \"a\"}]", "epsilon")]
    [InlineData("name: [{operation: StartsWith, connector: And, value: \"g\"}]", "gamma")]
    [InlineData("name: [{operation: NotStartsWith, connector: And, value: \"a\"}]", "beta,delta,epsilon,gamma")]
    [InlineData("name: [{operation: EndsWith, connector: And, value: \"ta\"}]", "beta,delta")]
    [InlineData("name: [{operation: NotEndsWith, connector: And, value: \"a\"}]", "epsilon")]
    [InlineData("name: [{operation: StartsWith, connector: And, value: \"a\"}, {operation: EqualTo, connector: Or, value: \"gamma\"}]", "alpha,gamma")]
    [InlineData("name: [{operation: Contains, connector: And, value: \"a\"}, {operation: EndsWith, connector: And, value: \"ta\"}]", "beta,delta")]
    [InlineData("name: [{operation: Contains, connector: And, value: \"a\"}], balance: [{operation: GreaterThan, connector: And, value: 0}]", "alpha,delta")]
    [InlineData("name: [{operation: EqualTo, connector: Or, value: \"beta\"}], balance: [{operation: GreaterThan, connector: Or, value: 50}]", "alpha,beta")]
    [InlineData("kind: [{operation: EqualTo, connector: And, value: \"Company\"}]", "beta,delta")]
    [InlineData("id: [{operation: EqualTo, connector: And, value: \"00000000-0000-0000-0000-000000000003\"}]", "gamma")]
    [InlineData("active: [{operation: EqualTo, connector: And, value: true}]", "alpha,delta")]
    public async Task Filter_gives_the_right_rows(string filter, string expected)
    {
        var answer = await Run(Provider(), $"{{ accounts({filter}) {{ totalRecords totalResults collection {{ name(sort: ASCENDING) }} }} }}");

        Assert.Equal(expected, Names(answer));
        Assert.Equal(expected.Split(',').Length, answer.GetProperty("data").GetProperty("accounts").GetProperty("totalRecords").GetInt64());
    }

    [Fact]
    public async Task IsNullOrWhiteSpace_matches_null_empty_and_whitespace()
    {
        var rows = new[] { null, "", "  ", "x" }.Select(name => new Account { Id = Guid.NewGuid(), Name = name });
        var answer = await Run(Provider(rows), "{ accounts(name: [{operation: IsNullOrWhiteSpace, connector: And, value: \"\"}]) { totalRecords collection { name } } }");

        Assert.Equal(3, answer.GetProperty("data").GetProperty("accounts").GetProperty("totalRecords").GetInt64());
    }

    [Fact]
    public async Task Limit_page_and_sort_reach_the_repository()
    {
        var answer = await Run(Provider(), "{ accounts(limit: 2, page: 2) { totalRecords totalResults collection { name(sort: DESCENDING) } } }");
        var accounts = answer.GetProperty("data").GetProperty("accounts");

        Assert.Equal("delta,beta", Names(answer));
        Assert.Equal(5, accounts.GetProperty("totalRecords").GetInt64());
        Assert.Equal(2, accounts.GetProperty("totalResults").GetInt64());
    }

    [Fact]
    public async Task Authenticated_query_is_confined_to_the_users_tenant_and_group()
    {
        using var provider = Provider();
        var token = Token(Key);
        var answer = await Run(provider, $"{{ secureAccounts(validateToken: \"{token}\", tenantId: [{{operation: EqualTo, connector: And, value: \"{T2}\"}}]) {{ totalRecords collection {{ name(sort: ASCENDING) }} }} }}");

        Assert.Equal("alpha,beta", Names(answer, "secureAccounts"));
        Assert.Equal(token, ((TokenRecordingRepository)provider.GetRequiredService<IRepositoryRead<Account>>()).Token);
    }

    [Fact]
    public async Task Authentication_refuses_a_missing_bad_or_foreign_token()
    {
        foreach (var token in new[] { "", Token(Convert.ToBase64String(RandomNumberGenerator.GetBytes(32))), Token(Key, "Other") })
        {
            var answer = await Run(Provider(), $"{{ secureAccounts(validateToken: \"{token}\") {{ totalRecords collection {{ name }} }} }}");

            Assert.True(answer.TryGetProperty("errors", out _));
            Assert.Equal(JsonValueKind.Null, answer.GetProperty("data").GetProperty("secureAccounts").ValueKind);
        }
    }

    [Fact]
    public async Task Hooks_are_called_and_OnResolve_changes_filter_top_and_page()
    {
        using var provider = Provider();
        var handler = provider.GetServices<IAppQuery>().OfType<SecureAccounts>().Single();
        handler.OnResolve += (ref Expression<Func<Account, bool>> expression, Dictionary<string, EvveVex.Domain.Enumerators.SortOrder> sortFields, ref int length, ref int page, string token) =>
        {
            expression = expression.CombineExpressionsWithOr(x => x.Name == "gamma");
            length = 1;
            page = 3;
        };
        var answer = await Run(provider, $"{{ secureAccounts(validateToken: \"{Token(Key)}\", limit: 10, page: 1) {{ totalRecords totalResults collection {{ name(sort: ASCENDING) }} }} }}");

        Assert.Equal("gamma", Names(answer, "secureAccounts"));
        Assert.Equal(3, answer.GetProperty("data").GetProperty("secureAccounts").GetProperty("totalRecords").GetInt64());
        Assert.Equal(["context", "before Account", "after " + T1], handler.Calls);
    }

    [Fact]
    public void Expression_helpers_project_and_combine()
    {
        var copy = (Account)new[] { "name" }.GetColumns<Account>().Compile()(Rows[0]);
        Assert.Equal(("alpha", 0L, Guid.Empty), (copy.Name, copy.Balance, copy.Id));

        Expression<Func<Account, bool>> positive = x => x.Balance > 0, person = x => x.Kind == Kind.Person;
        Assert.Equal(["alpha", "epsilon"], Rows.Where(positive.CombineExpressionsWithAnd(person).Compile()).Select(x => x.Name));
        Assert.Equal(["alpha", "gamma", "delta", "epsilon"], Rows.Where(positive.CombineExpressionsWithOr(person).Compile()).Select(x => x.Name));
    }
}
