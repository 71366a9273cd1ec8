/*
 * Filter condition whose Value is a string, the fallback for unlisted types.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class StringValue : BaseValue<string>
    {
    }
}
