// Stand-in for the BestHTTP plug-in's HTTPResponse: whether the request got a 2xx answer, and its body.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private readonly byte[] data;

        public HTTPResponse(bool isSuccess, byte[] data)
        {
            IsSuccess = isSuccess;
            this.data = data;
        }

        public bool IsSuccess { get; private set; }

        public string DataAsText
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }
}
