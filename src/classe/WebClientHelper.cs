/*
 * Downloads a URL's text asynchronously and passes only successful results to DownloadComplete
 * subscribers. The constructor fixes the URL once; each Execute starts a new WebClient whose
 * completion runs webClient_DownloadStringCompleted and, on success, OnDownloadComplete. Subscribe
 * before calling Execute, because the event is read only when the download ends.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace TalmeVel.classe
{
    public class WebClientHelper
    {
        private readonly string _url;
        /// <summary>
        /// Raised with the WebClient as sender; failed downloads never reach it, so handlers can
        /// read e.Result.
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
                MessageBox.Show("Une erreur c'est produite. Veuillez contacter votre administrateur");
            }
        }

        public WebClientHelper(string url)
        {
            Random rnd = new Random();

            _url = url;
            //permet d'eviter le cache

            if(_url.Contains("?")){

                // Adds a random number so each instance requests a different URL, e.g. "a.php?x=1"
                // becomes "a.php?x=1&trick=12345", while a URL without "?" gets "?trick=" instead.
                _url = _url + "&trick=" + rnd.Next();
            }
            else{
            _url = _url + "?trick="+rnd.Next();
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

                MessageBox.Show("Erreur de connexion à la base de données");
            }
           
        }

        void webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // On error the subscribers are not called; only a message box reports the failure.
                if (e.Error == null)
                {
                    OnDownloadComplete(sender, e);
                }
                else
                {
                    MessageBox.Show("Erreur de connexion au serveur.");

                }
            }
            catch (Exception ex)
            {

                MessageBox.Show("Une erreur c'est produite. Veuillez contacter votre administrateur");
            }
        }
    }
}
