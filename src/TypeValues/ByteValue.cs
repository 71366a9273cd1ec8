/*
 * Filter condition whose Value is a byte, with Operation and Connector.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class ByteValue : BaseValue<byte>
    {
    }   
}
