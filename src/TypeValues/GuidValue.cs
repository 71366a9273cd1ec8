/*
 * Filter condition whose Value is a Guid, used for Guid properties.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class GuidValue : BaseValue<Guid>
    {
    }
}
