/*
 * Starts a web host serving one GraphQL root query, products, over five in-memory products.
 * Services are registered before Build, and StartupResolve.Configure runs on the built app before
 * Run.
 */
using Example;
using EvveVex.Domain.Interfaces;
using EvveVex.GraphQL.Simplify;
using EvveVex.GraphQL.Simplify.Interfaces;
using EvveVex.Jwt.Interfaces;

var builder = WebApplication.CreateBuilder(args);

builder.Services.ConfigureGraphQL();
builder.Services.AddSingleton<IJwtOptions>(new JwtOptions { SecretKey = builder.Configuration["Jwt:SecretKey"] ?? string.Empty });
builder.Services.AddSingleton<IAppQuery, Products>();
// The list is built once at startup, so ids from Guid.NewGuid change on each run.
builder.Services.AddSingleton<IRepositoryRead<Product>>(new InMemoryRepository<Product>(
[
    new Product { Id = Guid.NewGuid(), Name = "apple", Quantity = 10 },
    new Product { Id = Guid.NewGuid(), Name = "apricot", Quantity = 4 },
    new Product { Id = Guid.NewGuid(), Name = "avocado", Quantity = 7 },
    new Product { Id = Guid.NewGuid(), Name = "banana", Quantity = 12 },
    new Product { Id = Guid.NewGuid(), Name = "cherry", Quantity = 0 },
]));

var app = builder.Build();

StartupResolve.Configure(app);

app.Run();
