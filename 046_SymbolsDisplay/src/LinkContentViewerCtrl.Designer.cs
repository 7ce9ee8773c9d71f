namespace SymbolsDisplay
{
	partial class LinkContentViewerCtrl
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkContentViewerCtrl));
			this.UILinkView = new SymbolsTreeView();
			this.TreeIcons = new System.Windows.Forms.ImageList(this.components);
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.UIInfoPanel = new InfoPanel();
			this.SuspendLayout();
			// 
			// UILinkView
			// 
			this.UILinkView.Cursor = System.Windows.Forms.Cursors.Hand;
			this.UILinkView.Dock = System.Windows.Forms.DockStyle.Left;
			this.UILinkView.FullRowSelect = true;
			this.UILinkView.HideSelection = false;
			this.UILinkView.ImageIndex = 0;
			this.UILinkView.Location = new System.Drawing.Point(0, 0);
			this.UILinkView.Name = "UILinkView";
			this.UILinkView.SelectedImageIndex = 0;
			this.UILinkView.Size = new System.Drawing.Size(210, 459);
			this.UILinkView.TabIndex = 0;
			this.UILinkView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.LinkContent_AfterSelect);
			// 
			// TreeIcons
			// 
			this.TreeIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TreeIcons.ImageStream")));
			this.TreeIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.TreeIcons.Images.SetKeyName(0, "Types.png");
			this.TreeIcons.Images.SetKeyName(1, "Symbols.png");
			this.TreeIcons.Images.SetKeyName(2, "TypeGroup.png");
			this.TreeIcons.Images.SetKeyName(3, "TypeGroupSelected.png");
			this.TreeIcons.Images.SetKeyName(4, "SymbolGroup.png");
			this.TreeIcons.Images.SetKeyName(5, "SymbolGroupSelected.png");
			this.TreeIcons.Images.SetKeyName(6, "NamedType.png");
			this.TreeIcons.Images.SetKeyName(7, "EnumerationType.png");
			this.TreeIcons.Images.SetKeyName(8, "ArrayType.png");
			this.TreeIcons.Images.SetKeyName(9, "StructureType.png");
			this.TreeIcons.Images.SetKeyName(10, "FunctionBlockType.png");
			this.TreeIcons.Images.SetKeyName(11, "Symbol.png");
			this.TreeIcons.Images.SetKeyName(12, "BoolSymbol.png");
			this.TreeIcons.Images.SetKeyName(13, "BitFieldSymbol.png");
			this.TreeIcons.Images.SetKeyName(14, "BitStringSymbol.png");
			this.TreeIcons.Images.SetKeyName(15, "CharSymbol.png");
			this.TreeIcons.Images.SetKeyName(16, "8bitsSymbol.png");
			this.TreeIcons.Images.SetKeyName(17, "16bitsSymbol.png");
			this.TreeIcons.Images.SetKeyName(18, "32bitsSymbol.png");
			this.TreeIcons.Images.SetKeyName(19, "64bitsSymbol.png");
			this.TreeIcons.Images.SetKeyName(20, "U8bitsSymbol.png");
			this.TreeIcons.Images.SetKeyName(21, "U16bitsSymbol.png");
			this.TreeIcons.Images.SetKeyName(22, "U32bitsSymbol.png");
			this.TreeIcons.Images.SetKeyName(23, "U64bitsSymbol.png");
			this.TreeIcons.Images.SetKeyName(24, "Float16Symbol.png");
			this.TreeIcons.Images.SetKeyName(25, "Float32Symbol.png");
			this.TreeIcons.Images.SetKeyName(26, "Float64Symbol.png");
			this.TreeIcons.Images.SetKeyName(27, "StringSymbol.png");
			this.TreeIcons.Images.SetKeyName(28, "UnicodeStringSymbol.png");
			this.TreeIcons.Images.SetKeyName(29, "NotDefinedSymbol.png");
			this.TreeIcons.Images.SetKeyName(30, "NamedTypeSymbol.png");
			this.TreeIcons.Images.SetKeyName(31, "EnumerationSymbol.png");
			this.TreeIcons.Images.SetKeyName(32, "ArraySymbol.png");
			this.TreeIcons.Images.SetKeyName(33, "StructureSymbol.png");
			this.TreeIcons.Images.SetKeyName(34, "FunctionBlockSymbol.png");
			this.TreeIcons.Images.SetKeyName(35, "Basic.png");
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(210, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 459);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// UIInfoPanel
			// 
			this.UIInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UIInfoPanel.Location = new System.Drawing.Point(213, 0);
			this.UIInfoPanel.Margin = new System.Windows.Forms.Padding(10);
			this.UIInfoPanel.Name = "UIInfoPanel";
			this.UIInfoPanel.Size = new System.Drawing.Size(484, 459);
			this.UIInfoPanel.TabIndex = 2;
			// 
			// LinkContentViewerCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.UIInfoPanel);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.UILinkView);
			this.Name = "LinkContentViewerCtrl";
			this.Size = new System.Drawing.Size(697, 459);
			this.ResumeLayout(false);

		}

		#endregion

		private SymbolsTreeView UILinkView;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ImageList TreeIcons;
		private InfoPanel UIInfoPanel;
	}
}
