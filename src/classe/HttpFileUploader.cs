using System;
using System.Security;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Windows.Forms;

// Http Uploader class using HTTP POST

namespace TalmeVel.classe
{
    /// <summary>
    /// Sends a DocClass stream to FileUpload.php by POST, at most ChunkSize bytes per request,
    /// resuming from _dataSent.
    /// </summary>
    public class HttpFileUploader
    {
        // Class that holds file information
        private DocClass _file;
        private string UploadUrl;
        private long _dataLength;
        private long _dataSent;
        private string _initParams;
       /// <summary>
       /// 15194304 bytes is about 14.5 MiB; the write loop keeps each request body below this.
       /// </summary>
       private long ChunkSize = 15194304;

        // Constructor

        public HttpFileUploader(DocClass file)
        {
            _file = file;
            // Reading Length, and setting Position later, needs a seekable stream; other streams
            // throw NotSupportedException.
            _dataLength = _file.fileStream.Length;
            _dataSent = 0;
        }


        // Start the file upload
        public void StartUpload(string initParams)
        {
            _initParams = initParams;
    
            StartUpload(false);
        }

        public void CancelUpload()
        {
        }
        // starts uploading the file.
        // creer : si l'on doit creer le fichier de zero

        void StartUpload(bool creer)
        {
            long left = _dataLength - _dataSent;

            // Setting ub.Query just below replaces any query text, including the trailing "?".
            UriBuilder ub = new UriBuilder(Globals.ThisAddIn.adresseRecupUpload + "/FileUpload.php?");

            // append is 1 when creer is true and 0 otherwise; the generated key is the filename
            // the server gets.
            if(creer){
                 ub.Query = string.Format("filename={0}&append={1}", _file.cleGenerer, 1);

            }
            else{
                ub.Query = string.Format("filename={0}&append={1}", _file.cleGenerer, 0);
            }
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(ub.Uri);
            webRequest.Method = "POST";
            // The body is written in WriteToStreamCallback once the request stream is available.
            webRequest.BeginGetRequestStream(new AsyncCallback(WriteToStreamCallback), webRequest);
        }

        private void WriteToStreamCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;


                Stream requestStream = webRequest.EndGetRequestStream(asynchronousResult);

                byte[] buffer = new Byte[4096];
                int bytesRead = 0;
                int tempTotal = 0;

                 // Seek to the first byte not yet sent, so a later request continues from there.
                 _file.fileStream.Position = _dataSent;

                // Stops at end of stream or before the body would reach ChunkSize; _dataSent counts
                // only bytes actually written.
                while ((bytesRead = _file.fileStream.Read(buffer, 0, buffer.Length)) != 0 && tempTotal + bytesRead < ChunkSize)
                {
                    requestStream.Write(buffer, 0, bytesRead);
                    requestStream.Flush();
                    _dataSent += bytesRead;
                    tempTotal += bytesRead;
                }
                // The file stays open while chunks are left; ReadHttpResponseCallback sends them.
                if (_dataSent >= _dataLength)
                {
                    _file.fileStream.Close();
                }
                requestStream.Close();
                webRequest.BeginGetResponse(new AsyncCallback(ReadHttpResponseCallback), webRequest);
            }
            catch
            {
                _file.fileStream.Close();
                MessageBox.Show("Erreur de connexion au serveur.");
            }
        }

        private void ReadHttpResponseCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.EndGetResponse(asynchronousResult);
                StreamReader responseStream = new StreamReader(webResponse.GetResponseStream());
                responseStream.ReadToEnd();
                responseStream.Close();
            }
            catch
            {
                _file.fileStream.Close();
                MessageBox.Show("Erreur de connexion au serveur.");
                return;
            }
            // Each answered chunk is followed by the next, appended to the file on the server.
            if (_dataSent < _dataLength)
            {
                StartUpload(true);
            }
            else
            {
                _file.fileStream.Close();
                _file.fileStream.Dispose();
                if (UploadFinished != null)
                {
                    UploadFinished(this, EventArgs.Empty);
                }
            }
        }

        private void OnProgressChanged()
        {
      
        }


        // Event that is raised when file upload is completed.
        public event EventHandler UploadFinished;


    }
    /// <summary>
    /// EventArgs to the HttpResponse of the page the file is uploaded to
    /// </summary>
    public class HttpResponseCompleteEventArgs : EventArgs
    {
        public string Response { get; set; }
        /// <summary>
        /// Constructor that sets the response from the web POST
        /// </summary>
        /// <param name="response">The string from the Server</param>
        public HttpResponseCompleteEventArgs(string response)
        {
            try
            {

                Response = response;

            }
            catch (Exception ex)
            {
                
                MessageBox.Show("Une erreur c'est produite. Veuillez contacter votre administrateur");
            }
         
        }

    }
}
