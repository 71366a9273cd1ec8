using GraphQL.Types;

namespace EvveVex.GraphQL.Simplify.ComplexTypes
{
    /// <summary>
    /// Enum to are using in schema.
    /// </summary>
    /// <typeparam name="TEnum"></typeparam>
    public class EnumeratorType<TEnum> : EnumerationGraphType where TEnum : Enum
    {
        /// <summary>
        /// Create an instance of <see cref="EnumeratorType{TEnum}"/>.
        /// </summary>
        public EnumeratorType() :base()
        {
            // Each enum member is exposed in the schema under its own name, and the schema type
            // takes the name of the enum.
            var values = typeof(TEnum).GetEnumValues();
            Name = typeof(TEnum).Name;

            foreach (var value in values) 
            {
                var valueName = value.ToString() ?? string.Empty;
                // The description shows the member's numeric value, for example 2 for Contains.
                Add(valueName, value, $"Valule to field {valueName} is {(int)value}");
            }
        }
    }
}
