/*
 * Filter condition whose Value is a float, used for float properties.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class FloatValue : BaseValue<float>
    {
    }
}
