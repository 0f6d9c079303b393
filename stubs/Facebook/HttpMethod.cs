// Stand-in for the Facebook SDK (a sign-in service): the Graph API's HttpMethod, in namespace Facebook.
namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}
