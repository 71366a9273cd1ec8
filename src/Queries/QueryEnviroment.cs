/*
 * Holds one static token that AppQueryInfo sets before each repository lookup.
 */
namespace EvveVex.GraphQL.Simplify.Queries;

public static class QueryEnviroment
{
    public static string Token { 
        get; 
        set; 
    } = string.Empty;
}
