/*
 * Carries a seekable file stream for HttpFileUploader, which sends cleGenerer as the server
 * filename and closes the stream when done.
 */
using System.IO;
using System.Windows.Forms;

namespace TalmeVel.classe
{
    public class DocClass
    {
        public string fileName { get; set; }
        public Stream fileStream { get; set; }
        public int tailleTotal { get; set; }
        public int valueEnvoi { get; set; }
        public string cleGenerer { get; set; }
        public string dossier { get; set; }
    }
}
