/*
 * Filter condition whose Value is a bool, used for bool and bool? properties.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class BoolValue : BaseValue<bool>
    {
    }
}
