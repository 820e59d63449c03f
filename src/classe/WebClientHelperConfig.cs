/*
 * Downloads a URL's text asynchronously like WebClientHelper, but forwards every completion,
 * failed or not, to DownloadComplete and shows exception messages with stack traces. The
 * constructor adds a random query parameter once; Execute starts a new WebClient whose completion
 * runs webClient_DownloadStringCompleted, then OnDownloadComplete. Subscribe before Execute, since
 * the event is read only when the download ends.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace TalmeVel.classe
{
    public class WebClientHelperConfig
    {
        private readonly string _url;
        /// <summary>
        /// Handlers also receive failed downloads and must check e.Error first, because reading
        /// e.Result on a failed download throws.
        /// </summary>
        public event DownloadStringCompletedEventHandler DownloadComplete;

        private void OnDownloadComplete(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                if (DownloadComplete != null)
                {
                    DownloadComplete(sender, e);
                }
                else
                {
                    MessageBox.Show("DownloadComplete erreur");
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by a subscriber land here and are shown with their stack
                // trace.
                MessageBox.Show(ex.Message + "\n"+ ex.StackTrace);
               
            }
        }

        public WebClientHelperConfig(string url)
        {
            Random rnd = new Random();

            _url = url;
            //permet d'eviter le cache


            if (_url.Contains("?"))
            {

                _url = _url + "&trick=" + rnd.Next();
            }
            else
            {
                _url = _url + "?trick=" + rnd.Next();
            }
        }

        public void Execute()
        {
            try
            {
                var webClient = new WebClient();
                webClient.DownloadStringCompleted += webClient_DownloadStringCompleted;
                webClient.DownloadStringAsync(new Uri(_url));
            }
            catch (Exception ex)
            {

                // Only synchronous failures, such as an invalid URL, reach this catch.
                MessageBox.Show("Erreur de connexion au serveur");
            }

        }

        void webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    OnDownloadComplete(sender, e);
                }
                else
                {
                OnDownloadComplete(sender, e);

                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
                
            }
        }
    }
}
