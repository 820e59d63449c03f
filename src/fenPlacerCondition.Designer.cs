namespace TalmeVel
{
    partial class fenPlacerCondition
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.labelType = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelGras = new System.Windows.Forms.Label();
            this.labelSouligne = new System.Windows.Forms.Label();
            this.labelItalic = new System.Windows.Forms.Label();
            this.labelPolice = new System.Windows.Forms.Label();
            this.labelCouleur = new System.Windows.Forms.Label();
            this.labelTaille = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.button2 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.textCritere = new System.Windows.Forms.TextBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.buttonPJ = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(50, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(110, 90);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(162, 21);
            this.comboBox1.TabIndex = 1;
            // 
            // labelType
            // 
            this.labelType.AutoSize = true;
            this.labelType.Location = new System.Drawing.Point(50, 50);
            this.labelType.Name = "labelType";
            this.labelType.Size = new System.Drawing.Size(53, 13);
            this.labelType.TabIndex = 2;
            this.labelType.Text = "labelType";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(50, 93);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Condition";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelGras);
            this.groupBox1.Controls.Add(this.labelSouligne);
            this.groupBox1.Controls.Add(this.labelItalic);
            this.groupBox1.Controls.Add(this.labelPolice);
            this.groupBox1.Controls.Add(this.labelCouleur);
            this.groupBox1.Controls.Add(this.labelTaille);
            this.groupBox1.Location = new System.Drawing.Point(7, 186);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(398, 126);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Résumé";
            // 
            // labelGras
            // 
            this.labelGras.AutoSize = true;
            this.labelGras.Location = new System.Drawing.Point(199, 95);
            this.labelGras.Name = "labelGras";
            this.labelGras.Size = new System.Drawing.Size(0, 13);
            this.labelGras.TabIndex = 5;
            // 
            // labelSouligne
            // 
            this.labelSouligne.AutoSize = true;
            this.labelSouligne.Location = new System.Drawing.Point(199, 65);
            this.labelSouligne.Name = "labelSouligne";
            this.labelSouligne.Size = new System.Drawing.Size(0, 13);
            this.labelSouligne.TabIndex = 4;
            // 
            // labelItalic
            // 
            this.labelItalic.AutoSize = true;
            this.labelItalic.Location = new System.Drawing.Point(199, 33);
            this.labelItalic.Name = "labelItalic";
            this.labelItalic.Size = new System.Drawing.Size(0, 13);
            this.labelItalic.TabIndex = 3;
            // 
            // labelPolice
            // 
            this.labelPolice.AutoSize = true;
            this.labelPolice.Location = new System.Drawing.Point(43, 95);
            this.labelPolice.Name = "labelPolice";
            this.labelPolice.Size = new System.Drawing.Size(0, 13);
            this.labelPolice.TabIndex = 2;
            // 
            // labelCouleur
            // 
            this.labelCouleur.AutoSize = true;
            this.labelCouleur.Location = new System.Drawing.Point(43, 65);
            this.labelCouleur.Name = "labelCouleur";
            this.labelCouleur.Size = new System.Drawing.Size(0, 13);
            this.labelCouleur.TabIndex = 1;
            // 
            // labelTaille
            // 
            this.labelTaille.AutoSize = true;
            this.labelTaille.Location = new System.Drawing.Point(43, 33);
            this.labelTaille.Name = "labelTaille";
            this.labelTaille.Size = new System.Drawing.Size(0, 13);
            this.labelTaille.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(301, 318);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(98, 21);
            this.button1.TabIndex = 5;
            this.button1.Text = "Valider";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(280, 90);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 20);
            this.button2.TabIndex = 6;
            this.button2.Text = "Résultat";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(52, 127);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(37, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Critère";
            // 
            // textCritere
            // 
            this.textCritere.Location = new System.Drawing.Point(110, 124);
            this.textCritere.Name = "textCritere";
            this.textCritere.Size = new System.Drawing.Size(161, 20);
            this.textCritere.TabIndex = 8;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(277, 131);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(79, 13);
            this.linkLabel1.TabIndex = 13;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Autres résultats";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(7, 155);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(95, 23);
            this.button3.TabIndex = 9;
            this.button3.Text = "Texte";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(108, 155);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(95, 23);
            this.button4.TabIndex = 10;
            this.button4.Text = "Image";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(209, 155);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(95, 23);
            this.button5.TabIndex = 11;
            this.button5.Text = "Script";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // buttonPJ
            // 
            this.buttonPJ.Location = new System.Drawing.Point(310, 155);
            this.buttonPJ.Name = "buttonPJ";
            this.buttonPJ.Size = new System.Drawing.Size(95, 23);
            this.buttonPJ.TabIndex = 12;
            this.buttonPJ.Text = "Pièces jointes";
            this.buttonPJ.UseVisualStyleBackColor = true;
            this.buttonPJ.Click += new System.EventHandler(this.buttonPJ_Click);
            // 
            // fenPlacerCondition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(411, 361);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.buttonPJ);
            this.Controls.Add(this.textCritere);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelType);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label1);
            this.Name = "fenPlacerCondition";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Gestion des conditions";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label labelCouleur;
        private System.Windows.Forms.Label labelTaille;
        private System.Windows.Forms.Label labelPolice;
        private System.Windows.Forms.Label labelGras;
        private System.Windows.Forms.Label labelSouligne;
        private System.Windows.Forms.Label labelItalic;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textCritere;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button buttonPJ;
    }
}
