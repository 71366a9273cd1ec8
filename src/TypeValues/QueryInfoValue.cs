/*
 * Plain holder of a limit, a page number and a token string.
 */
namespace EvveVex.GraphQL.Simplify.TypeValues
{
    public class QueryInfoValue
    { 
        public int Limit { get; set; }
        public int Page { get; set; }
        public string ValidateToken { get; set; }
    }
}
