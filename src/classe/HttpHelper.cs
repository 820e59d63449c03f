/*
 * Posts form-encoded values using the .NET asynchronous request pattern and hands the reply text
 * to subscribers. Execute only opens the request stream. WriteToStreamCallback then writes the
 * body and starts the response, and ReadHttpResponseCallback reads the reply and raises
 * ResponseComplete. These callbacks may run on a thread-pool thread, so subscribers such as
 * fenAjoutTableau reach their controls through Invoke. Subscribe before calling Execute so the
 * handler is in place when the answer arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace TalmeVel.classe
{
    /// <summary>
    /// The handler receives only the reply text. It is not called at all after a failed request or
    /// response.
    /// </summary>
    public delegate void HttpResponseCompleteEventHandler(HttpResponseCompleteEventArgs e);

    /// <summary>
    /// Sends the values as a form (application/x-www-form-urlencoded) and raises ResponseComplete
    /// with the text the server answers.
    /// </summary>
    public class HttpHelper
    {
        private readonly Uri _uri;
        private readonly string _method;
        private readonly KeyValuePair<string, string>[] _values;
        public event HttpResponseCompleteEventHandler ResponseComplete;

        public HttpHelper(Uri uri, string method, params KeyValuePair<string, string>[] values)
        {
            _uri = uri;
            _method = method;
            _values = values;
        }

        public void Execute()
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_uri);
            webRequest.Method = _method;
            webRequest.ContentType = "application/x-www-form-urlencoded";
            // Returns at once. The request object, already carrying the method and content type,
            // travels to the callback as AsyncState.
            webRequest.BeginGetRequestStream(new AsyncCallback(WriteToStreamCallback), webRequest);
        }

        private void WriteToStreamCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;
                // Each key and value is URL-encoded, and the pairs keep their order and are joined
                // with '&'; a null value becomes empty. Example: ("idModele","12") and
                // ("listSignet","A;B") give idModele=12&listSignet=A%3bB.
                byte[] body = Encoding.UTF8.GetBytes(string.Join("&", _values.Select(v => HttpUtility.UrlEncode(v.Key) + "=" + HttpUtility.UrlEncode(v.Value ?? ""))));
                using (Stream requestStream = webRequest.EndGetRequestStream(asynchronousResult))
                {
                    requestStream.Write(body, 0, body.Length);
                }
                webRequest.BeginGetResponse(new AsyncCallback(ReadHttpResponseCallback), webRequest);
            }
            catch (Exception ex)
            {
                // Any failure here shows a generic message, and the response is never requested.
                MessageBox.Show("Erreur de connexion au serveur.");
            }
        }

        private void ReadHttpResponseCallback(IAsyncResult asynchronousResult)
        {
            string response;
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;
                using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.EndGetResponse(asynchronousResult))
                using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                {
                    response = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erreur de connexion au serveur.");
                // Returning here keeps ResponseComplete from being raised without a reply.
                return;
            }
            if (ResponseComplete != null)
            {
                ResponseComplete(new HttpResponseCompleteEventArgs(response));
            }
        }
    }
}
