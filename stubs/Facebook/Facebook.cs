// Stand-in for the Facebook SDK's delegate types and HttpMethod (namespace Facebook), as FB's members take them.
namespace Facebook
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate(FBResult result);

    public enum HttpMethod
    {
        GET
    }
}
