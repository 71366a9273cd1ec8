/*
 * Filter condition whose Value is a short, used for short properties.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class ShortValue : BaseValue<short>
    {
    }
}
