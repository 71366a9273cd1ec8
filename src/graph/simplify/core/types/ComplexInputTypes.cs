/*
 * Turns the public properties of TType into a GraphQL input object named after TType, choosing one
 * graph type per property by its CLR type and falling back to a string field.
 */
using System;
using System.Linq;
using EvveVex.Domain.Enumerators;
using EvveVex.GraphQL.Simplify.ComplexTypes;
using EvveVex.GraphQL.Simplify.Enumerators;
using GraphQL.Types;

namespace graph.simplify.core.types;

public class ComplexInputTypes<TType> : InputObjectGraphType where TType : class
{
    public ComplexInputTypes()
    {
        Name = typeof(TType).Name;

        typeof(TType)
            .GetProperties()
            .ToList()
            .ForEach(item =>
            {
                var type = item.PropertyType ?? throw new NullReferenceException();
                // Properties typed as object or as an interface have no base type, so they throw
                // NullReferenceException here before any mapping happens.
                var baseType = type.BaseType ?? throw new NullReferenceException();

                // The checks run in order. Operation, Statement and SortOrder get their own enum
                // graph types before the general enum branch, so any other enum becomes an
                // IntGraphType field.
                if (type.Equals(typeof(string)))
                    Field<StringGraphType>(item.Name);

                else if (type.Equals(typeof(int)))
                    Field<IntGraphType>(item.Name);

                else if (type.Equals(typeof(DateTime)))
                    Field<DateTimeGraphType>(item.Name);

                else if (type.Equals(typeof(Operation)))
                    Field<EnumeratorType<Operation>>(item.Name);

                else if (type.Equals(typeof(Statement)))
                    Field<EnumeratorType<Statement>>(item.Name);

                else if (type.Equals(typeof(SortOrder)))
                    Field<EnumeratorType<SortOrder>>(item.Name);

                else if (baseType.Equals(typeof(Enum)))
                    Field<IntGraphType>(item.Name);

                else if (type.Equals(typeof(bool)))
                    Field<BooleanGraphType>(item.Name);

                else if (type.Equals(typeof(decimal)))
                    Field<DecimalGraphType>(item.Name);

                else if (type.Equals(typeof(double)))
                    Field<DecimalGraphType>(item.Name);

                else if (type.Equals(typeof(float)))
                    Field<FloatGraphType>(item.Name);

                else if (type.Equals(typeof(long)))
                    Field<LongGraphType>(item.Name);

                else if (type.Equals(typeof(short)))
                    Field<ShortGraphType>(item.Name);

                else if (type.Equals(typeof(Guid)))
                    Field<GuidGraphType>(item.Name);

                else
                    Field<StringGraphType>(item.Name);
            });
    }
}
