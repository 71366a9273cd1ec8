/*
 * Registers the GraphQL pipeline in the service collection: a document executer, the
 * System.Text.Json serializer, and the MacroQuery root wrapped in AppScheme. It also adds scoped
 * registrations for the value classes, their ComplexInputTypes input wrappers, the scalar graph
 * types and the enum graph types those wrappers refer to. ConfigureGraphQL fills the container,
 * and Configure then adds the GraphQL middleware to the application pipeline, so the registrations
 * must exist before requests are served.
 */
using EvveVex.GraphQL.Simplify.ComplexTypes;
using EvveVex.GraphQL.Simplify.TypeValues;
using graph.simplify.core.types;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System.Text.Json;
using GraphQL;
using EvveVex.Domain.Enumerators;
using EvveVex.GraphQL.Simplify.Enumerators;
using GraphQL.Types;

namespace EvveVex.GraphQL.Simplify;

public static class StartupResolve
{
    public static void ConfigureGraphQL(this IServiceCollection services)
    {
        services.Configure<KestrelServerOptions>(options =>
        {
            // Kestrel throws on synchronous reads and writes of request and response streams
            // unless this option is enabled.
            options.AllowSynchronousIO = true;
        });

        services.AddSingleton<IDocumentExecuter, DocumentExecuter>();

        services.AddSingleton<global::GraphQL.IGraphQLSerializer, global::GraphQL.SystemTextJson.GraphQLSerializer>();

        // As a singleton, MacroQuery builds its fields and argument lists only once and keeps its
        // JWT options for the lifetime of the container.
        services.AddSingleton<MacroQuery>();

        // AppScheme<MacroQuery> looks up this MacroQuery registration and uses it as the schema's
        // root Query.
        services.AddGraphQL(b => b.AddSchema<AppScheme<MacroQuery>>().AddSystemTextJson());


        services.AddScoped<BoolValue>();
        services.AddScoped<ByteValue>();
        services.AddScoped<CharValue>();
        services.AddScoped<DateTimeValue>();
        services.AddScoped<DecimalValue>();
        services.AddScoped<DoubleValue>();
        services.AddScoped<FloatValue>();
        services.AddScoped<IntValue>();
        services.AddScoped<LongValue>();
        services.AddScoped<OperationValue>();
        services.AddScoped<ShortValue>();
        services.AddScoped<StatementValue>();
        services.AddScoped<StringValue>();
        services.AddScoped<OrderValue>();
        services.AddScoped<QueryInfoValue>();

        // Each wrapper builds an input object named after the wrapped class, with one field per
        // public property.
        services.AddScoped<ComplexInputTypes<BoolValue>>();
        services.AddScoped<ComplexInputTypes<ByteValue>>();
        services.AddScoped<ComplexInputTypes<CharValue>>();
        services.AddScoped<ComplexInputTypes<DateTimeValue>>();
        services.AddScoped<ComplexInputTypes<DecimalValue>>();
        services.AddScoped<ComplexInputTypes<DoubleValue>>();
        services.AddScoped<ComplexInputTypes<FloatValue>>();
        services.AddScoped<ComplexInputTypes<IntValue>>();
        services.AddScoped<ComplexInputTypes<LongValue>>();
        services.AddScoped<ComplexInputTypes<OperationValue>>();
        services.AddScoped<ComplexInputTypes<ShortValue>>();
        services.AddScoped<ComplexInputTypes<StatementValue>>();
        services.AddScoped<ComplexInputTypes<StringValue>>();
        services.AddScoped<ComplexInputTypes<QueryInfoValue>>();

        // These are the scalar graph types that ComplexInputTypes maps properties to, registered
        // so the container can supply them.
        services.AddScoped<BooleanGraphType>();
        services.AddScoped<DateTimeGraphType>();
        services.AddScoped<DecimalGraphType>();
        services.AddScoped<FloatGraphType>();
        services.AddScoped<IntGraphType>();
        services.AddScoped<LongGraphType>();
        services.AddScoped<ShortGraphType>();
        services.AddScoped<StringGraphType>();
        services.AddScoped<GuidGraphType>();

        // These are the enum graph types for the three enums that ComplexInputTypes maps to named
        // types rather than plain integers.
        services.AddScoped<EnumeratorType<Operation>>();
        services.AddScoped<EnumeratorType<Statement>>();
        services.AddScoped<EnumeratorType<SortOrder>>();
    }

    /// <summary>
    /// Call this on the application builder only after ConfigureGraphQL has registered the
    /// services.
    /// </summary>
    public static void Configure(IApplicationBuilder app)
    {
        app.UseGraphQL();
    }
}
