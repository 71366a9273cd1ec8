/*
 * Builds GraphQL query arguments for filtering and reads argument values back. A CLR property type
 * is mapped to a BaseValue subclass, and that subclass is wrapped as a list of ComplexInputTypes,
 * so one argument accepts several conditions. GetContextValue pulls the first element of a named
 * argument from a resolve context.
 */
using EvveVex.Domain.Enumerators;
using EvveVex.Domain.Interfaces;
using EvveVex.GraphQL.Simplify.Enumerators;
using EvveVex.GraphQL.Simplify.Interfaces;
using graph.simplify.core.types;
using GraphQL;
using GraphQL.Execution;
using GraphQL.Types;

namespace EvveVex.GraphQL.Simplify.Queries
{
    public class ArgumentFactory
    {
        /// <summary>
        /// Checks run in order and the first match wins. Any type not listed falls back to
        /// StringValue. For example, typeof(int?) matches neither int nor any other branch and gets
        /// a StringValue argument, while bool? is matched explicitly and gets BoolValue.
        /// </summary>
        public static QueryArgument GetArgumentTo(Type propertyType, string name)
        {
            if (propertyType.Equals(typeof(string)))
                return GetArgumentTo<TypeValues.StringValue>(name);

            else if (propertyType.Equals(typeof(int)))
                return GetArgumentTo<TypeValues.IntValue>(name);

            else if (propertyType.Equals(typeof(DateTime)))
                return GetArgumentTo<TypeValues.DateTimeValue>(name);

            else if (propertyType.BaseType != null && propertyType.BaseType.Equals(typeof(Enum)))
                return GetArgumentTo<TypeValues.StringValue>(name);

            else if (propertyType.Equals(typeof(decimal)))
                return GetArgumentTo<TypeValues.DecimalValue>(name);

            else if (propertyType.Equals(typeof(double)))
                return GetArgumentTo<TypeValues.DoubleValue>(name);

            else if (propertyType.Equals(typeof(float)))
                return GetArgumentTo<TypeValues.FloatValue>(name);

            else if (propertyType.Equals(typeof(long)))
                return GetArgumentTo<TypeValues.LongValue>(name);

            else if (propertyType.Equals(typeof(short)))
                return GetArgumentTo<TypeValues.ShortValue>(name);

            else if (propertyType.Equals(typeof(Statement)))
                return GetArgumentTo<TypeValues.StatementValue>(name);

            else if (propertyType.Equals(typeof(Operation)))
                return GetArgumentTo<TypeValues.OperationValue>(name);

            else if (propertyType.Equals(typeof(SortOrder)))
                return GetArgumentTo<TypeValues.OrderValue>(name);
            
            else if (propertyType.Equals(typeof(bool)) || propertyType.Equals(typeof(bool?)))
                return GetArgumentTo<TypeValues.BoolValue>(name);

            else if (propertyType.Equals(typeof(Guid)))
                return GetArgumentTo<TypeValues.GuidValue>(name);

            else
                return GetArgumentTo<TypeValues.StringValue>(name);
        }
        /// <summary>
        /// Wraps the value type in ComplexInputTypes inside a list, so the argument takes several
        /// conditions of that type.
        /// </summary>
        public static QueryArgument GetArgumentTo<TBaseValue>(string name) where TBaseValue : class, IBaseValue
        {
            return new QueryArgument<ListGraphType<ComplexInputTypes<TBaseValue>>>
            {
                Name = name
            };
        }
        public static QueryArgument GetArgument<TGraphType>(string name) where TGraphType : class, IGraphType
        {
            return new QueryArgument<ListGraphType<TGraphType>>
            {
                Name = name
            };
        }
        /// <summary>
        /// Returns default when there are no arguments, the key is absent or its value is null.
        /// Otherwise the value is indexed dynamically at 0 and cast, so it must be indexable with
        /// at least one element. For example, a list holding 5 read as int gives 5.
        /// </summary>
        public static TResult GetContextValue<TResult>(IResolveFieldContext<object> resolveContext, string keyName)
        {
            if (resolveContext.Arguments == null || !resolveContext.Arguments.ContainsKey(keyName))
            {
                return default;
            }

            var values = resolveContext.Arguments[keyName];
            dynamic value = values.Value;

            return value == null ? default : (TResult)value[0];
        }
    }
}
