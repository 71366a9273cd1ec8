namespace EvveVex.GraphQL.Simplify.TypeValues
{
    /// <summary>
    /// Enum is a type parameter here, not System.Enum, so any type fits.
    /// </summary>
    public class EnumeratorValue<Enum> : BaseValue<Enum>
    {
    }
}
