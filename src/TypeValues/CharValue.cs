/*
 * Filter condition whose Value is a char, with Operation and Connector.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class CharValue : BaseValue<char>
    {
    }
}
