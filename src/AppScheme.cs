/*
 * Builds the GraphQL schema with TQuery, taken from the service provider, as its root query, and
 * throws ServiceNotFoundException if that type is not registered.
 */
using System;
using EvveVex.GraphQL.Simplify.Exceptions;
using GraphQL.Types;
using Microsoft.Extensions.DependencyInjection;

namespace EvveVex.GraphQL.Simplify
{
    internal class AppScheme<TQuery> : Schema where TQuery : IObjectGraphType
    {
        public AppScheme(IServiceProvider provider)
        {
            TQuery query = provider.GetService<TQuery>();

            if (query == null)
                throw new ServiceNotFoundException();

            Query = query;
        }
    }
}
