// Stand-in for the copy of MiniJSON that the Facebook SDK ships as Facebook.MiniJSON: hands on to MiniJSON.Json.
namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return global::MiniJSON.Json.Deserialize(json);
        }
    }
}
