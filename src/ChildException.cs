/*
 * Builds a fixed-size error window in code. The constructor lays out the controls, then fills the
 * caption, the short message and the full exception text; the Fermer button closes the window.
 */
using System;
using System.Windows.Forms;

namespace TalmeVel
{
    /// <summary>
    /// Shows an error: the title given by the caller, the message, and the detail of the exception.
    /// </summary>
    public class ChildException : Form
    {
        private Label labelMessage;
        private TextBox textDetail;
        private Button buttonFermer;

        public ChildException(Exception ex, string titre)
        {
            InitializeComponent();
            this.Text = titre;
            this.labelMessage.Text = ex.Message;
            // ToString adds the exception type, the stack trace and any inner exceptions to the
            // message, so the text goes in the read-only scrolling box.
            this.textDetail.Text = ex.ToString();
        }

        private void buttonFermer_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.textDetail = new TextBox();
            this.buttonFermer = new Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new System.Drawing.Point(12, 9);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(460, 40);
            // 
            // textDetail
            // 
            this.textDetail.Location = new System.Drawing.Point(12, 52);
            this.textDetail.Multiline = true;
            this.textDetail.Name = "textDetail";
            this.textDetail.ReadOnly = true;
            this.textDetail.ScrollBars = ScrollBars.Both;
            this.textDetail.Size = new System.Drawing.Size(460, 160);
            // 
            // buttonFermer
            // 
            this.buttonFermer.Location = new System.Drawing.Point(397, 222);
            this.buttonFermer.Name = "buttonFermer";
            this.buttonFermer.Size = new System.Drawing.Size(75, 23);
            this.buttonFermer.Text = "Fermer";
            this.buttonFermer.Click += new EventHandler(this.buttonFermer_Click);
            // 
            // ChildException
            // 
            this.ClientSize = new System.Drawing.Size(484, 257);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.textDetail);
            this.Controls.Add(this.buttonFermer);
            this.Name = "ChildException";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
