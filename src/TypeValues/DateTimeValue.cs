/*
 * Filter condition whose Value is a DateTime, used for DateTime properties.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class DateTimeValue : BaseValue<DateTime>
    {
    }
}
