/*
 * Filter condition whose Value is a long, used for long properties.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class LongValue : BaseValue<long>
    {
    }
}
