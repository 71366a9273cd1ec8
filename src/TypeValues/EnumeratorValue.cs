namespace EvveVex.GraphQL.Simplify.TypeValues
{
    /// <summary>
    /// Filter condition whose value is an enum choice.
    /// </summary>
    public class EnumeratorValue<TEnum> : BaseValue<TEnum>
    {
    }
}
