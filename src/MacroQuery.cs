/*
 * Builds one root query type that exposes each registered IAppQuery as a field named after its
 * runtime class, with arguments for a token, a limit, a page and each entity property. At resolve
 * time, GetResolveContext reads those arguments and lets the query inspect the context. When
 * authentication is on, it validates the token, loads the user and adds TenantId and GroupId
 * filters. It then merges in the client's filter arguments and collects the selected names and
 * sort orders under the "collection" subfield. All of this goes to the query's own Resolve, with
 * the JWT options held from construction.
 */
using EvveVex.Domain.Enumerators;
using EvveVex.GraphQL.Simplify.Exceptions;
using EvveVex.GraphQL.Simplify.Interfaces;
using EvveVex.GraphQL.Simplify.Queries;
using EvveVex.GraphQL.Simplify.TypeValues;
using EvveVex.Jwt.Extensions;
using EvveVex.Jwt.Interfaces;
using GraphQL;
using GraphQL.Types;
using GraphQLParser.AST;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvveVex.GraphQL.Simplify;

internal class MacroQuery : ObjectGraphType
{
    private IJwtOptions _jwtOptions;

    public MacroQuery(IServiceProvider serviceProvider, IJwtOptions jwtOptions)
    {
        _jwtOptions = jwtOptions;

        IEnumerable<IAppQuery> queries = serviceProvider.GetServices<IAppQuery>() ?? throw new ArgumentNullException();

        foreach (var appQuery in queries)
        {
            Type type = appQuery.GetType();

            // Each IAppQuery must also be an IGraphType, because it serves as the field's output
            // type; otherwise NoFieldFoundException is thrown while the root type is being built.
            IGraphType output = (appQuery as IGraphType) ?? throw new NoFieldFoundException();

            Field(type.Name, output)
                .Arguments(GetArgument(appQuery))
                .Resolve(resolveContext => GetResolveContext(resolveContext, appQuery));
        }
    }

    private object? GetResolveContext(IResolveFieldContext<object?> resolveContext, IAppQuery appQuery)
    {
        resolveContext = resolveContext ?? throw new ArgumentNullException(nameof(resolveContext));

        // A missing token becomes an empty string, so the whitespace check below rejects it
        // whenever authentication is required.
        var validateToken = ArgumentFactory.GetContextValue<string>(resolveContext, "validateToken") ?? string.Empty;
        var limit = ArgumentFactory.GetContextValue<int>(resolveContext, "limit");
        var page = ArgumentFactory.GetContextValue<int>(resolveContext, "page");

        // The query sees the raw context before any authentication check runs.
        appQuery.OnResolveFieldContext(resolveContext);

        var auth = new Dictionary<string, IEnumerable<BaseValue<object>>>();

        if (appQuery.UsingAuthentication)
        {
            // The entity type's name is passed to BeforeAutheticate and to token validation only
            // when UsingAuthenticationEntityName is set; otherwise both receive null.
            var entityName = appQuery.UsingAuthenticationEntityName ? appQuery.EntityType().Name : null;
            appQuery.BeforeAutheticate(_jwtOptions, entityName);

            var isValidToken = validateToken.IsValidToken(_jwtOptions, entityName);

            // An empty or whitespace token, or one that fails validation, ends resolution with
            // NotAuthorizationException, as does a token from which no user can be read.
            if (string.IsNullOrWhiteSpace(validateToken) || isValidToken == false)
            {
                throw new NotAuthorizationException();
            }

            var user = (validateToken.GetUser(_jwtOptions)) ?? throw new NotAuthorizationException();

            appQuery.AfterAuthenticate(user);

            if (appQuery.UsingAuthenticationTenantId)
            {
                // TenantId and GroupId filters match the token user's values with EqualTo joined
                // by And; they are placed before the client arguments are merged.
                auth["TenantId"] = [
                            new BaseValue<object>()
                            {
                                Connector = Enumerators.Statement.And,
                                Operation = Enumerators.Operation.EqualTo,
                                Value = user.TenantId,
                            }
                        ];

                auth["GroupId"] = new List<BaseValue<object>>
                        {
                            new BaseValue<object>()
                            {
                                Connector = Enumerators.Statement.And,
                                Operation = Enumerators.Operation.EqualTo,
                                Value = user.GroupId,
                            }
                        };
            }
        }


        var arguments = resolveContext.Arguments?.GetArgumentFields();

        // Each selection under the "collection" subfield has its Name and Arguments read by
        // reflection. If the first argument's value has a Name that parses case-insensitively as a
        // SortOrder, that becomes the field's sort order; for example, id(by: ascending) yields
        // SortOrder.Ascending.
        var selectedFields = resolveContext.SubFields?["collection"].Item1.SelectionSet?.Selections
                .Select(x =>
                {
                    var name = x.GetType().GetProperty("Name")?.GetValue(x)?.ToString() ?? string.Empty;

                    var arguments = x.GetType().GetProperty("Arguments")?.GetValue(x) as GraphQLArguments;

                    var firstField = (arguments as ASTListNode<GraphQLArgument>)?
                    .Items.FirstOrDefault()?.Value;

                    SortOrder? sortOrder = null;

                    if (firstField is not null)
                    {
                        if (Enum.TryParse(typeof(SortOrder), ((dynamic)firstField).Name.ToString(), true, out object? arg))
                        {
                            sortOrder = (SortOrder)arg;
                        }
                    }

                    return new
                    {
                        name = name,
                        sortOrder = sortOrder,
                    };
                });

        // This is null when there are no subfields or the "collection" selection has no selection
        // set.
        if (selectedFields is null)
        {
            throw new NoFieldFoundException();
        }

        if (arguments is not null)
            foreach (var item in arguments)
            {
                // A client argument whose key matches an auth key, ignoring case, is skipped, so
                // passing tenantId cannot replace the TenantId filter taken from the token.
                if (auth.Keys.Any(key => string.Equals(key, item.Key, StringComparison.OrdinalIgnoreCase)))
                    continue;

                auth[item.Key] = item.Value;
            }

        var sortedFields = new Dictionary<string, SortOrder>();

        // Only fields with a parsed sort order go into sortedFields; every selected name is still passed
        // as a field.
        foreach (var item in selectedFields.Where(x => x.sortOrder.HasValue))
        {
            sortedFields[item.name] = item.sortOrder ?? SortOrder.Ascending;
        }


        // Resolve receives the merged filters, every selected name, the sort map, limit, page and
        // the raw token.
        return appQuery.Resolve(auth, selectedFields.Select(x => x.name), sortedFields, limit, page, validateToken);
    }
    /// <summary>
    /// Always declares ValidateToken, Limit and Page, then one argument per public property of the
    /// query's entity type, built by ArgumentFactory.GetArgumentTo. OnArgumentResolve may change
    /// the list before it is returned, and subclasses can override the whole method.
    /// </summary>
    protected virtual QueryArguments GetArgument(IAppQuery appQuery)
    {
        var arguments = new QueryArguments()
        {
            ArgumentFactory.GetArgument<StringGraphType>("ValidateToken"),
            ArgumentFactory.GetArgument<IntGraphType>("Limit"),
            ArgumentFactory.GetArgument<IntGraphType>("Page"),
        };

        var properties = appQuery.EntityType().GetProperties();

        foreach (var property in properties)
        {
            QueryArgument result = ArgumentFactory.GetArgumentTo(property.PropertyType, property.Name);

            arguments.Add(result);
        }


        appQuery.OnArgumentResolve(arguments);
        return arguments;
    }
}
