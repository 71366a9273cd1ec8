/*
 * Filter condition whose Value is a decimal, used for decimal properties.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class DecimalValue : BaseValue<decimal>
    {
    }
}
