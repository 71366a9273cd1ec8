/*
 * Filter condition whose Value is a Statement choice, via EnumeratorValue.
 */
using EvveVex.GraphQL.Simplify.Enumerators;

namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class StatementValue : EnumeratorValue<Statement>
    {
    }
}
