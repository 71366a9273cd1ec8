/*
 * Base graph type for an aggregate root. A subclass declares its fields, then every field that
 * exists at that point gets a Sort argument that defaults to ascending. Field setup runs from the
 * base constructor, before any subclass constructor body.
 */
using System;
using EvveVex.Domain.Interfaces;
using GraphQL.Types;
using EvveVex.Domain.Enumerators;

namespace EvveVex.GraphQL.Simplify.Queries
{
    public abstract class AppQuery<TEntity> : ObjectGraphType<TEntity> where TEntity : class, IAggregationRoot
    {
        public AppQuery()
        {
            SetFieldsConfiguration();
            ConfigureArguments();
        }
        protected abstract void SetFieldsConfiguration();
        private void ConfigureArguments()
        {
            Fields.ToList().ForEach(field =>
            {
                // A field with no arguments gets an empty collection first, so the Add below has
                // something to add to.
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
