using System.ComponentModel;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;
using JaldeMex;

namespace SymbolsDisplay
{
	partial class ItemListBox
	{
		/// <summary> 
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Nettoyage des ressources utilisées.
		/// </summary>
		/// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Code généré par le Concepteur de composants

		/// <summary> 
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.UIList = new SEListBox();
			this.SuspendLayout();
			// 
			// UIList
			// 
			this.UIList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UIList.FormattingEnabled = true;
			this.UIList.Location = new System.Drawing.Point(0, 0);
			this.UIList.Name = "UIList";
			this.UIList.ReadOnly = false;
			this.UIList.Size = new System.Drawing.Size(150, 150);
			this.UIList.TabIndex = 0;
			// 
			// ItemListBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.UIList);
			this.Name = "ItemListBox";
			this.ResumeLayout(false);

		}

		#endregion

		private SEListBox UIList;
	}
}
