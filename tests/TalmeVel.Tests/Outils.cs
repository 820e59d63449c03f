using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TalmeVel.Serveur;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalmeVel.Tests
{
    /// <summary>
    /// Starts the server stand-in once on the address of App.config, joins the add-in as the host
    /// does, waits for its completions while the message loop runs, and closes the message boxes
    /// and error windows it shows, keeping their texts.
    /// </summary>
    public static class Outils
    {
        public static readonly List<string> Messages = new List<string>();
        private static readonly HashSet<Form> vus = new HashSet<Form>();
        private static readonly System.Threading.Timer fermeur;
        private static readonly ServeurModule serveur;

        static Outils()
        {
            // Mono's file dialog opens in the desktop folder and refuses a choice while it is missing.
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            serveur = ServeurModule.Demarrer(new Uri(ConfigurationManager.AppSettings["adresseServeur-1"]).Port);
            fermeur = new System.Threading.Timer(_ => FermerMessages(), null, 100, 100);
        }

        public static Ribbon1 Demarrer(out Word.Application word)
        {
            Ribbon1.id_section = 0;
            Ribbon1.isDordalinDynamique = "non";
            lock (Messages) Messages.Clear();
            Ribbon1 ruban = (Ribbon1)Hote.Hote.Joindre(out word);
            Attendre(() => ruban.dDTypedebase.Items.Count > 1, "les types de base");
            // The types' answer goes on filling the list and then selects its blank item.
            Calme();
            return ruban;
        }

        /// <summary>The rows of a table of the server stand-in, for what the add-in posts and no endpoint gives back.</summary>
        public static List<Rec> Donnees(string table)
        {
            return (List<Rec>)typeof(ServeurModule).GetMethod("T", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(serveur, new object[] { table });
        }

        public static void Attendre(Func<bool> condition, string quoi)
        {
            DateTime fin = DateTime.Now.AddSeconds(15);
            while (!condition())
            {
                if (DateTime.Now > fin) throw new TimeoutException("Attendu : " + quoi + ". Messages : " + string.Join(" / ", Messages));
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Waits until the downloads started in this test have run their completions: the test's
        /// synchronization context counts them, and the test ends only once that count is 0.
        /// </summary>
        public static void Calme()
        {
            object contexte = SynchronizationContext.Current;
            FieldInfo compte = contexte.GetType().GetField("operationCount", BindingFlags.NonPublic | BindingFlags.Instance);
            Attendre(() => (int)compte.GetValue(contexte) == 0, "les réponses en cours");
        }

        /// <summary>A private field of the add-in, for what it keeps without showing.</summary>
        public static T Champ<T>(object objet, string nom)
        {
            return (T)objet.GetType().GetField(nom, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(objet);
        }

        private static void FermerMessages()
        {
            try
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    string texte = null;
                    if (f.GetType().Name == "MessageBoxForm") texte = Champ<string>(f, "msgbox_text");
                    else if (f is ChildException) texte = f.Text + " : " + f.Controls[0].Text;
                    if (texte == null || !vus.Add(f)) continue;
                    lock (Messages) Messages.Add(texte);
                    f.BeginInvoke(new Action(f.Close));
                }
            }
            catch (InvalidOperationException) { }
        }
    }
}
