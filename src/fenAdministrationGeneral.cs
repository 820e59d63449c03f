/*
 * Administration window with one action. button1 opens fenAdminAjoutScript with no owner, so that
 * window stays open after this one closes; button2 closes only this window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TalmeVel
{
    /// <summary>
    /// The administration window: from here the external scripts are registered.
    /// </summary>
    public class fenAdministrationGeneral : Form
    {
        private IContainer components;

        private GroupBox groupScript;

        private Button button1;

        private Button button2;

        public fenAdministrationGeneral()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            fenAdminAjoutScript fen = new fenAdminAjoutScript();
            // Show is non-modal, so each click opens another script window while this one stays
            // usable.
            fen.Show();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupScript = new GroupBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.groupScript.SuspendLayout();
            this.SuspendLayout();
            this.groupScript.Controls.Add(this.button1);
            this.groupScript.Location = new Point(12, 12);
            this.groupScript.Name = "groupScript";
            this.groupScript.Size = new Size(260, 64);
            this.groupScript.TabIndex = 0;
            this.groupScript.TabStop = false;
            this.groupScript.Text = "Scripts externes";
            this.button1.Location = new Point(16, 25);
            this.button1.Name = "button1";
            this.button1.Size = new Size(228, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Ajouter un script";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(197, 88);
            this.button2.Name = "button2";
            this.button2.Size = new Size(75, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "Fermer";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 122);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.groupScript);
            this.Name = "fenAdministrationGeneral";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Administration";
            this.groupScript.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
