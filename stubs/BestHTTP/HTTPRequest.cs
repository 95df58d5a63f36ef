// Stand-in for the BestHTTP plug-in's HTTPRequest: a GET sent with .NET's HttpClient. The callback gets the
// response, or on a failure (no connection, time-out) a response whose IsSuccess is false. It runs through the
// SynchronizationContext that was current at Send() (the player loop's, so on the game's thread as BestHTTP
// does); an exception it throws is logged with Debug.LogException.
using System;
using System.Net.Http;
using System.Threading;

namespace BestHTTP
{
    public delegate void RequestFinishedDelegate(HTTPRequest request, HTTPResponse response);

    public class HTTPRequest
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly Uri uri;
        private readonly RequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, RequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.callback = callback;
        }

        public HTTPRequest Send()
        {
            SynchronizationContext context = SynchronizationContext.Current;
            Fetch(context);
            return this;
        }

        private async void Fetch(SynchronizationContext context)
        {
            HTTPResponse response;
            try
            {
                using (HttpResponseMessage message = await Client.GetAsync(uri).ConfigureAwait(false))
                {
                    byte[] data = await message.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    response = new HTTPResponse(message.IsSuccessStatusCode, data);
                }
            }
            catch (Exception)
            {
                response = new HTTPResponse(false, new byte[0]);
            }

            if (context != null)
            {
                context.Post(_ => Finish(response), null);
            }
            else
            {
                Finish(response);
            }
        }

        private void Finish(HTTPResponse response)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback(this, response);
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogException(exception);
            }
        }
    }
}
