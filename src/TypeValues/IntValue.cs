/*
 * Filter condition whose Value is an int, used for int properties.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class IntValue : BaseValue<int>
    {
    }
}
