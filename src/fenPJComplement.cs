/*
 * Shows the attachments stored on a server for one model id and one alert condition, and lets the
 * user add, delete, open and reorder them. Once the form is shown, getPieceJointe requests an XML
 * list, and its completion handler rebuilds listPJ and binds it to the list box. Adding uploads
 * each chosen file, then posts its registration. Moving an item up or down posts the new order.
 * Each of these replies goes to AddCompleteNewModele, which reloads the list. Deleting goes
 * through a separate fenSupprimePJ window, and the list reloads when that window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TalmeVel.classe;
using System.Xml.Linq;
using System.IO;
using System.Net;

namespace TalmeVel
{
	public class fenPJComplement : Form
	{
		/// <summary>
		/// Alert condition whose id is sent with every list request and registration.
		/// </summary>
		private VariableAlerte varF;

		private int idModeleF;

		/// <summary>
		/// Semicolon-joined list of keys, grown only by button2OOOOOOLLLLLLLLLLLDDDDDDDDDD_Click
		/// and starting as null.
		/// </summary>
		private string nomPJ;

		/// <summary>
		/// Last list loaded from the server; each reload replaces it with a new instance, and
		/// button2_Click numbers new files from its count.
		/// </summary>
		private List<PieceJointe> listPJ;

		private IContainer components;

		private Button button3;

		private Button button2;

		private Button button1;

		private ListBox listPieceJointe;

		private Button button4;

		private Button buttonDown;

		private Button buttonUp;

		public fenPJComplement(int idModele, VariableAlerte var)
		{
			InitializeComponent();
			varF = var;
			idModeleF = idModele;
			// The request starts once the window is shown, so that the reply's Invoke reaches its controls
			// (Mono runs Invoke on the calling thread for a control with no handle, and during Show).
			Shown += (s, e) => getPieceJointe(idModele, varF.id);
		}

		private void getPieceJointe(int idModele, string variable_alerte_id)
		{
			try
			{
				// The concatenation runs before string.Format, so only the base address fills {0}:
				// idModele 12 and id "7" give "<base>/getPJSurModele.php?cle=12&condition_id=7". A
				// null id concatenates as an empty string.
				WebClientHelper wCH = new WebClientHelper(string.Format("{0}/getPJSurModele.php?cle=" + idModele + "&condition_id=" + variable_alerte_id, Globals.ThisAddIn.adresseRecupUpload));
				wCH.DownloadComplete += helper_DownloadCompleteGetPJ;
				wCH.Execute();
			}
			catch (Exception ex)
			{
				ExceptionHelper.displayMessageBox(ex);
			}
		}

		private void helper_DownloadCompleteGetPJ(object sender, DownloadStringCompletedEventArgs e)
		{
			try
			{
				// e.Result throws if the download failed; the catch below then shows the exception
				// instead of touching the list.
				XDocument loadedData = XDocument.Parse(e.Result);
				IEnumerable<PieceJointe> fileselement =
					from data in loadedData.Descendants("DATA")
					select new PieceJointe
					{
						// The (int) casts on XElement throw when id or ordre is missing or not
						// numeric, while the (string) casts simply yield null for a missing
						// element.
						id = (int)data.Element("id"),
						libelle = (string)data.Element("libelle"),
						id_modele = (string)data.Element("id_modele"),
						dossier = (string)data.Element("dossier"),
						nomfichierserveur = (string)data.Element("nomfichierserveur"),
						ordre = (int)data.Element("ordre")
					};
				listPJ = new List<PieceJointe>();
				foreach (PieceJointe pj in fileselement)
				{
					listPJ.Add(pj);
				}
				// Invoke runs the binding on the list box's own thread, whatever thread raised the
				// completion event.
				listPieceJointe.Invoke((MethodInvoker)delegate
				{
					// Clearing DataSource first drops the previous binding so the list box reads
					// the new list and applies DisplayMember to it.
					this.listPieceJointe.DataSource = null;
					this.listPieceJointe.DataSource = listPJ;
					this.listPieceJointe.DisplayMember = "libelle";
				});
			}
			catch (Exception ex)
			{
				ExceptionHelper.displayMessageBox(ex);
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "PDF (*.pdf)|*.pdf|Image (*.jpg)|*.jpg|Image (*.png)|*.png|Image (*.gif)|*.gif";
			dialog.Title = "Choisir une pièce jointe";
			dialog.Multiselect = true;
			if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// i counts the selected files from 1; it goes into both the storage key and the
				// element number.
				int i = 0;
				foreach (string file in dialog.FileNames)
				{
					i++;
					FileInfo cheminfichier = new FileInfo(file);
					DocClass dc = new DocClass();
					dc.fileStream = cheminfichier.OpenRead();
					dc.tailleTotal = (int)cheminfichier.Length;
					// Only é, è and à are replaced; any other accented character stays in the
					// name.
					dc.fileName = cheminfichier.Name.Replace("é", "e").Replace("è", "e").Replace("à", "a");
					// Time fields are not zero-padded. The model id and the file's position i keep
					// keys distinct among files of one selection, even when the clock values
					// match.
					dc.cleGenerer = DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second + "_" + DateTime.Now.Millisecond + "_" + idModeleF + "_" + i + "_pj" + cheminfichier.Extension;
					HttpFileUploader upload = new HttpFileUploader(dc);
					upload.StartUpload("");
					// New attachments are numbered after the currently loaded list, in the order of
					// the selection, e.g. three loaded items give 4, then 5 for a second file picked
					// with it; listPJ must already be filled by the first refresh or this throws.
					int numEle = listPJ.Count() + i;
					try
					{
						KeyValuePair<string, string>[] parameters = new KeyValuePair<string, string>[]
					    {
					        new KeyValuePair<string, string>("idModele", string.Format("{0}", idModeleF)),
					        new KeyValuePair<string, string>("cleDoc", dc.cleGenerer),
					        new KeyValuePair<string, string>("libelle", dc.fileName.Replace("é","e").Replace("è", "e").Replace("à", "a")),
					        new KeyValuePair<string, string>("numeroElement", string.Format("{0}", numEle)),
							new KeyValuePair<string, string>("condition_id", varF.id??""),
							new KeyValuePair<string, string>("condition_image", "0")
					    };
						// Each file gets its own POST, so a selection of three files triggers
						// three replies and three list reloads.
						HttpHelper addDoc = new HttpHelper(new Uri(string.Format("{0}/enregistrePJModele.php", Globals.ThisAddIn.adresseRecupUpload)), "POST", parameters);
						addDoc.ResponseComplete += AddCompleteNewModele;
						addDoc.Execute();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Shared reply handler for registration and reordering; only the exact text "ERR" counts
		/// as failure.
		/// </summary>
		private void AddCompleteNewModele(HttpResponseCompleteEventArgs e)
		{
			string result = e.Response;
			if (result.Equals("ERR"))
			{
				MessageBox.Show("Erreur de traitement");
			}
			else
			{
				// Any other reply reloads the list on the form's thread, which also refreshes
				// listPJ for later numbering.
				Invoke((MethodInvoker)delegate
				{
					getPieceJointe(idModeleF, varF.id);
				});
			}
		}

		private void button2OOOOOOLLLLLLLLLLLDDDDDDDDDD_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "PDF (*.pdf)|*.pdf|Docx (*.docx)|*.docx|Doc (*.doc)|*.doc|Image (*.jpg)|*.jpg|Image (*.png)|*.png|Image (*.gif)|*.gif";
			dialog.Title = "Choisir une pièce jointe";
			if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				FileInfo cheminfichier = new FileInfo(dialog.FileName);
				DocClass dc = new DocClass();
				dc.fileStream = cheminfichier.OpenRead();
				dc.tailleTotal = (int)cheminfichier.Length;
				dc.fileName = cheminfichier.Name.Replace("é", "e").Replace("è", "e").Replace("à", "a");
				// This key is built from the file name alone, so choosing the same file name twice
				// yields the same key.
				dc.cleGenerer = "_pj_critere_" + cheminfichier.Name.Replace("é", "e").Replace("è", "e").Replace("à", "a");
				HttpFileUploader upload = new HttpFileUploader(dc);
				upload.StartUpload("");
				// With nomPJ starting as null, the first file gives "_pj_critere_a.pdf;". The
				// trailing semicolon makes Split return a final empty string, which becomes a row
				// with an empty label.
				nomPJ = nomPJ + dc.cleGenerer + ";";
				List<PieceJointe> listepJ = new List<PieceJointe>();
				string[] alertepj = nomPJ.Split(';');
				foreach (string alerte in alertepj)
				{
					PieceJointe pj = new PieceJointe();
					pj.libelle = alerte.Replace("_pj_critere_", "");
					listepJ.Add(pj);
				}
				listPieceJointe.Invoke((MethodInvoker)delegate
				{
					this.listPieceJointe.DataSource = null;
					this.listPieceJointe.DataSource = listepJ;
					this.listPieceJointe.DisplayMember = "libelle";
				});
				try
				{
					// The whole accumulated list is sent each time. The bookmark name turns spaces
					// into underscores, e.g. "Date limite" becomes "Date_limite_PJ".
					KeyValuePair<string, string>[] parameters = new KeyValuePair<string, string>[]
					{
						new KeyValuePair<string, string>("id", varF.id),
						new KeyValuePair<string, string>("listepj", nomPJ),
						new KeyValuePair<string, string>("signetAlerte", varF.libelleAlerte.Replace(" ", "_") + "_PJ")
					};
					HttpHelper updateAlertes = new HttpHelper(new Uri(string.Format("{0}/updatePJNvelleRegleSurModele.php", Globals.ThisAddIn.adresseRecupUpload)), "POST", parameters);
					updateAlertes.ResponseComplete += AddCompleteUpdateModele;
					updateAlertes.Execute();
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
		}

		private void AddCompleteUpdateModele(HttpResponseCompleteEventArgs e)
		{
			string result = e.Response;
			// A reply of exactly "ERR" shows a save error.
			if (result.Equals("ERR"))
			{
				MessageBox.Show("Erreur dans l'enregistrement");
			}
			else
			{
				Invoke((MethodInvoker)delegate
				{
				});
			}
		}

		private void button3_Click(object sender, EventArgs e)
		{
			// SelectedItem is null when nothing is selected, so the button then does nothing.
			PieceJointe pj = (PieceJointe)listPieceJointe.SelectedItem;
			if (pj != null)
			{
				fenSupprimePJ supprimePJ = new fenSupprimePJ(pj.id);
				// The list reloads whenever the delete window closes, whether or not anything was
				// deleted.
				supprimePJ.FormClosed += fen_FormClosed;
				supprimePJ.Show();
			}
		}

		private void fen_FormClosed(object sender, FormClosedEventArgs e)
		{
			getPieceJointe(idModeleF, varF.id);
		}

		private void button4_Click(object sender, EventArgs e)
		{
			PieceJointe pj = (PieceJointe)listPieceJointe.SelectedItem;
			if (pj != null)
			{
				// The attachment URL is handed to the shell, which opens it with the default
				// handler for links.
				System.Diagnostics.Process.Start(Globals.ThisAddIn.adresseRecupUpload + "/getPj.php?id=" + pj.id);
			}
		}

		private void buttonUp_Click(object sender, EventArgs e)
		{
			PieceJointe pj = (PieceJointe)listPieceJointe.SelectedItem;
			if (pj != null)
			{
				try
				{
					// Both the new and the old position go to the server; nothing here stops the
					// first item, so ordre 1 sends ordre 0 with ordreAncien 1.
					int ordre = pj.ordre - 1;
					KeyValuePair<string, string>[] parameters = new KeyValuePair<string, string>[]
				    {
				        new KeyValuePair<string, string>("idPJ", string.Format("{0}", pj.id)),
				        new KeyValuePair<string, string>("ordre", string.Format("{0}", ordre)),
				        new KeyValuePair<string, string>("ordreAncien", string.Format("{0}", pj.ordre)),
						new KeyValuePair<string, string>("idModele", string.Format("{0}", idModeleF)),
				    };
					HttpHelper addDoc = new HttpHelper(new Uri(string.Format("{0}/updatePJModeleUp.php", Globals.ThisAddIn.adresseRecupUpload)), "POST", parameters);
					addDoc.ResponseComplete += AddCompleteNewModele;
					addDoc.Execute();
				}
				catch (Exception)
				{
				}
			}
		}

		private void buttonDown_Click(object sender, EventArgs e)
		{
			PieceJointe pj = (PieceJointe)listPieceJointe.SelectedItem;
			if (pj != null)
			{
				try
				{
					// Mirror of buttonUp_Click: ordre 3 sends ordre 4 with ordreAncien 3, with no
					// check against the last position.
					int ordre = pj.ordre + 1;
					KeyValuePair<string, string>[] parameters = new KeyValuePair<string, string>[]
				    {
				        new KeyValuePair<string, string>("idPJ", string.Format("{0}", pj.id)),
				        new KeyValuePair<string, string>("ordre", string.Format("{0}", ordre)),
				        new KeyValuePair<string, string>("ordreAncien", string.Format("{0}", pj.ordre)),
						new KeyValuePair<string, string>("idModele", string.Format("{0}", idModeleF)),
				    };
					HttpHelper addDoc = new HttpHelper(new Uri(string.Format("{0}/updatePJModeleDown.php", Globals.ThisAddIn.adresseRecupUpload)), "POST", parameters);
					addDoc.ResponseComplete += AddCompleteNewModele;
					addDoc.Execute();
				}
				catch (Exception)
				{
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components is only disposed when disposing from code, not from the finalizer path.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Button images come from the form's resource file under the keys "&lt;name&gt;.Image", so
		/// renaming a button needs a matching resource entry.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(fenPJComplement));
			this.button3 = new Button();
			this.button2 = new Button();
			this.button1 = new Button();
			this.listPieceJointe = new ListBox();
			this.button4 = new Button();
			this.buttonDown = new Button();
			this.buttonUp = new Button();
			this.SuspendLayout();
			this.button3.Image = (Image)resources.GetObject("button3.Image");
			this.button3.Location = new Point(257, 160);
			this.button3.Name = "button3";
			this.button3.Size = new Size(29, 25);
			this.button3.TabIndex = 10;
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new EventHandler(this.button3_Click);
			this.button2.Image = (Image)resources.GetObject("button2.Image");
			this.button2.Location = new Point(222, 160);
			this.button2.Name = "button2";
			this.button2.Size = new Size(29, 25);
			this.button2.TabIndex = 9;
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new EventHandler(this.button2_Click);
			this.button1.Location = new Point(264, 208);
			this.button1.Name = "button1";
			this.button1.Size = new Size(87, 23);
			this.button1.TabIndex = 8;
			this.button1.Text = "Fermer";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			this.listPieceJointe.FormattingEnabled = true;
			this.listPieceJointe.Location = new Point(25, 23);
			this.listPieceJointe.Name = "listPieceJointe";
			this.listPieceJointe.Size = new Size(296, 134);
			this.listPieceJointe.TabIndex = 7;
			this.button4.Image = (Image)resources.GetObject("button4.Image");
			this.button4.Location = new Point(292, 160);
			this.button4.Name = "button4";
			this.button4.Size = new Size(29, 25);
			this.button4.TabIndex = 11;
			this.button4.UseVisualStyleBackColor = true;
			this.button4.Click += new EventHandler(this.button4_Click);
			this.buttonDown.Image = (Image)resources.GetObject("buttonDown.Image");
			this.buttonDown.Location = new Point(327, 96);
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.Size = new Size(29, 25);
			this.buttonDown.TabIndex = 13;
			this.buttonDown.UseVisualStyleBackColor = true;
			this.buttonDown.Click += new EventHandler(this.buttonDown_Click);
			this.buttonUp.Image = (Image)resources.GetObject("buttonUp.Image");
			this.buttonUp.Location = new Point(327, 61);
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.Size = new Size(29, 25);
			this.buttonUp.TabIndex = 12;
			this.buttonUp.UseVisualStyleBackColor = true;
			this.buttonUp.Click += new EventHandler(this.buttonUp_Click);
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(364, 242);
			this.Controls.Add(this.buttonDown);
			this.Controls.Add(this.buttonUp);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.listPieceJointe);
			this.Name = "fenPJComplement";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Gestion des pièces jointes sur critére";
			this.ResumeLayout(false);
		}
	}
}
