/*
 * Filter condition whose Value is an Operation enum choice, via EnumeratorValue.
 */
using EvveVex.GraphQL.Simplify.Enumerators;

namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class OperationValue : EnumeratorValue<Operation>
    {
    }       
}
