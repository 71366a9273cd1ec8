/*
 * Filter condition whose Value is a SortOrder choice, via EnumeratorValue.
 */
using EvveVex.Domain.Enumerators;

namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class OrderValue : EnumeratorValue<SortOrder>
    {
    }
}
