/*
 * Filter condition whose Value is a double, used for double properties.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class DoubleValue : BaseValue<double>
    {
    }
}
