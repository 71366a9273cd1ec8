/*
 * One filter condition pairing a typed Value with an Operation and a Statement connector.
 */
using EvveVex.GraphQL.Simplify.Interfaces;

namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class BaseValue<T> : IBaseValue
    {
        public Enumerators.Operation Operation { get; set; }
        public Enumerators.Statement Connector { get; set; }
        public T Value { get; set; }
    }
}
