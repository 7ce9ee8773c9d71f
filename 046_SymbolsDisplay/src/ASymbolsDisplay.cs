/*
 * Shows the contents of a symbols link: a tree on the left, a detail panel on the right, a search
 * box above the tree and a header with the link name. Assigning Link hands the link to the tree,
 * subscribes to its closing, name and state events, and shows the name at once. Selecting a tree
 * node passes the node's Tag to the info panel. The search looks up data types first, then
 * symbols, by the typed name and selects the TreeNode kept in the found item's ReferenceTag.
 * Closing the form unsubscribes, drops the link and disposes the tree.
 */
namespace SymbolsDisplay
  {
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Drawing;

  using JaldeMex.SymbolSharing;

  /// <summary>
  /// Symbols viewer
  /// </summary>
  public class ASymbolsDisplay : JaldeMex.SEForm
    {
    /// <summary>
    /// Backing field for Link. Null means no link is shown; the name handler checks for null, but
    /// the state handler and the search assume a link is set.
    /// </summary>
    ISymbolsLink _Link = null;

    /// <summary>
    /// The composants container
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// The close button
    /// </summary>
    private JaldeMex.SEButton btClose;
    /// <summary>
    /// The head panel of the form
    /// </summary>
    private JaldeMex.SEInformationText seInformationText1;
    /// <summary>
    /// The left panel of the display which contains the close button
    /// </summary>
    private System.Windows.Forms.Panel panel1;
    /// <summary>
    /// The left panel of the display
    /// </summary>
    private System.Windows.Forms.Panel TreeViewContaineur;
    /// <summary>
    /// The tree element search helper
    /// </summary>
    private System.Windows.Forms.Panel FindContaineur;
    /// <summary>
    /// The center and the left panel containuer
    /// </summary>
    private System.Windows.Forms.Panel FormContent;
    /// <summary>
    /// The tree to display
    /// </summary>
    private SymbolsTreeView LinkContent;
    /// <summary>
    /// The tree icon set
    /// </summary>
    private System.Windows.Forms.ImageList TreeIcons;
    /// <summary>
    /// The separator between panels
    /// </summary>
    private System.Windows.Forms.Splitter splitter1;
    /// <summary>
    /// The detail display of the selected element
    /// </summary>
    private InfoPanel TheInfoPanel;
    /// <summary>
    /// The research button
    /// </summary>
    private JaldeMex.SEButton btFind;
    /// <summary>
    /// The reasearch text field
    /// </summary>
    private JaldeMex.SETextBox tbFindText;

    /// <summary>
    /// Constructor
    /// </summary>
    public ASymbolsDisplay()
      {
      this.InitializeComponent();
      this.WindowText = "Zallanex-Electric Symbols Viewer";
      }

    /// <summary>
    /// Get /set the Link Symbols list to display
    /// </summary>
    public ISymbolsLink Link
      {
      get
        {
        return _Link;
        }
      set
        {
        // Unsubscribe from the previous link before replacing it, so the old link no longer calls
        // back into this form.
        if (_Link != null)
          DetachEventsToLink();

        _Link = value;
        // The tree receives the new value even when it is null.
        LinkContent.TheLink = value;

        if (_Link != null)
          {
          this.AttachEventsToLink();
          // Called directly with null arguments so the header shows the new link's name without
          // waiting for a name change event.
          Link_OnNameChanged(null, null);
          }
        }
      }

    private void AttachEventsToLink()
      {
      _Link.OnLinkClosing += new LinkEventHandler(this.OnLinkClosing);
      _Link.OnNameChanged += new JaldeMex.SymbolSharing.LinkEventHandler(Link_OnNameChanged);
      _Link.OnStateChanged += new JaldeMex.SymbolSharing.LinkEventHandler(Link_OnStateChanged);
      }

    /// <summary>
    /// Removes the same three handlers that AttachEventsToLink adds; keep both lists in step.
    /// </summary>
    private void DetachEventsToLink()
      {
      _Link.OnNameChanged -= new JaldeMex.SymbolSharing.LinkEventHandler(this.Link_OnNameChanged);
      _Link.OnStateChanged -= new JaldeMex.SymbolSharing.LinkEventHandler(this.Link_OnStateChanged);
      _Link.OnLinkClosing -= new LinkEventHandler(this.OnLinkClosing);
      }


    private void OnLinkClosing(object Obj, ISymbolsLink LinkInfo)
      {
      this.Close();
      }

    private void Link_OnStateChanged(object Obj, ISymbolsLink LinkInfo)
      {
      // The whole form is disabled while the link is opening and enabled again for any other
      // state.
      if (_Link.State == SymbolsLinkState.sslsOpening)
        Enabled = false;
      else
        Enabled = true;
      }

    private void Link_OnNameChanged(object Obj, ISymbolsLink LinkInfo)
      {
      if (_Link != null)
        seInformationText1.Text = _Link.Name;
      else
        seInformationText1.Text = "?";
      }

    private void btClose_Click(object sender, EventArgs e)
      {
      Cursor = Cursors.WaitCursor;
      Close();
      Cursor = Cursors.Default;
      }

    // The TreeView element selection method
    private void LinkContent_AfterSelect(object sender, TreeViewEventArgs e)
      {
      // Expand and collapse actions are ignored, so only real selections refresh the info panel.
      if ((e.Action != TreeViewAction.Collapse)
        && (e.Action != TreeViewAction.Expand)
        )
        {
        SuspendLayout();
        if (e.Node != null)
          { // Get the associated link Symbols tree mother class from the associated object
          // The info panel receives the selected node's Tag object, whatever it holds; a null node
          // clears the panel.
          TheInfoPanel.InformationToView = LinkContent.SelectedNode.Tag;
          }
        else
          {
          TheInfoPanel.InformationToView = null;
          }
        ResumeLayout();
        }
      }

    // The research method from the selected string
    private void btFind_Click(object sender, EventArgs e)
      {
      if (_Link == null)
        return;
      // If a name exists both as a data type and as a symbol, the data type is selected, because
      // symbols are searched only when no data type matches.
      DataTypeListItem aDataTypeListItem = _Link.DataTypes.GetByName(tbFindText.Text);

      if (aDataTypeListItem != null)
        (aDataTypeListItem.ReferenceTag as System.Windows.Forms.TreeNode).TreeView.SelectedNode = aDataTypeListItem.ReferenceTag as System.Windows.Forms.TreeNode;
      else
        {
        SymbolsListItem asymbolListItem = _Link.Symbols.GetByName(tbFindText.Text);
        if (asymbolListItem != null)
          (asymbolListItem.ReferenceTag as System.Windows.Forms.TreeNode).TreeView.SelectedNode = asymbolListItem.ReferenceTag as System.Windows.Forms.TreeNode;
        }
      }

    /// <summary>
    /// The display closing methode
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e)
      {
      base.OnFormClosing(e);

      // Disabled before teardown so no further input reaches the form while the link and tree are
      // released.
      Enabled = false;
      if (_Link != null)
        {
        DetachEventsToLink();
        }

      _Link = null;

      // The tree is disposed and the field set to null here, so nothing may use LinkContent after
      // the form has closed.
      LinkContent.Dispose();
      LinkContent = null;

      GC.Collect();
      }

    #region Code généré par le Concepteur Windows Form
    /// <summary>
    /// Libérer les ressources utilisées.
    /// </summary>
    protected override void Dispose(bool disposing)
      {
      if (disposing && (components != null))
        {
        components.Dispose();

        // Detaches here as well, so disposal without a prior close still unsubscribes; after
        // OnFormClosing has cleared _Link this step is skipped.
        if (_Link != null)
          {
          DetachEventsToLink();
          }
        }

      base.Dispose(disposing);
      }

    /// <summary>
    /// The form initializer
    /// </summary>
    private void InitializeComponent()
      {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ASymbolsDisplay));
      this.btClose = new JaldeMex.SEButton();
      this.seInformationText1 = new JaldeMex.SEInformationText();
      this.FormContent = new System.Windows.Forms.Panel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.TheInfoPanel = new InfoPanel();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this.TreeViewContaineur = new System.Windows.Forms.Panel();
      this.LinkContent = new SymbolsTreeView();
      this.TreeIcons = new System.Windows.Forms.ImageList(this.components);
      this.FindContaineur = new System.Windows.Forms.Panel();
      this.btFind = new JaldeMex.SEButton();
      this.tbFindText = new JaldeMex.SETextBox();
      this.FormContent.SuspendLayout();
      this.panel1.SuspendLayout();
      this.TreeViewContaineur.SuspendLayout();
      this.FindContaineur.SuspendLayout();
      this.SuspendLayout();
      // 
      // btClose
      // 
      this.btClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
      this.btClose.ButtonMeaning = JaldeMex.SEMeans.Cancel;
      this.btClose.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btClose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
      this.btClose.Location = new System.Drawing.Point(0, 618);
      this.btClose.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btClose.Name = "btClose";
      this.btClose.Size = new System.Drawing.Size(876, 57);
      this.btClose.TabIndex = 0;
      this.btClose.Text = "Close";
      this.btClose.UseVisualStyleBackColor = false;
      this.btClose.Click += new System.EventHandler(this.btClose_Click);
      // 
      // seInformationText1
      // 
      this.seInformationText1.Dock = System.Windows.Forms.DockStyle.Top;
      this.seInformationText1.Information = "Vue Content";
      this.seInformationText1.Location = new System.Drawing.Point(0, 0);
      this.seInformationText1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.seInformationText1.Name = "seInformationText1";
      this.seInformationText1.Size = new System.Drawing.Size(1068, 23);
      this.seInformationText1.TabIndex = 1;
      // 
      // FormContent
      // 
      this.FormContent.Controls.Add(this.panel1);
      this.FormContent.Controls.Add(this.splitter1);
      this.FormContent.Controls.Add(this.TreeViewContaineur);
      this.FormContent.Dock = System.Windows.Forms.DockStyle.Fill;
      this.FormContent.Location = new System.Drawing.Point(0, 23);
      this.FormContent.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.FormContent.Name = "FormContent";
      this.FormContent.Size = new System.Drawing.Size(1068, 675);
      this.FormContent.TabIndex = 4;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.TheInfoPanel);
      this.panel1.Controls.Add(this.btClose);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(192, 0);
      this.panel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(876, 675);
      this.panel1.TabIndex = 3;
      // 
      // TheInfoPanel
      // 
      this.TheInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.TheInfoPanel.Location = new System.Drawing.Point(0, 0);
      this.TheInfoPanel.Margin = new System.Windows.Forms.Padding(15);
      this.TheInfoPanel.Name = "TheInfoPanel";
      this.TheInfoPanel.Size = new System.Drawing.Size(876, 618);
      this.TheInfoPanel.TabIndex = 1;
      // 
      // splitter1
      // 
      this.splitter1.Location = new System.Drawing.Point(188, 0);
      this.splitter1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.splitter1.Name = "splitter1";
      this.splitter1.Size = new System.Drawing.Size(4, 675);
      this.splitter1.TabIndex = 5;
      this.splitter1.TabStop = false;
      // 
      // TreeViewContaineur
      // 
      this.TreeViewContaineur.Controls.Add(this.LinkContent);
      this.TreeViewContaineur.Controls.Add(this.FindContaineur);
      this.TreeViewContaineur.Dock = System.Windows.Forms.DockStyle.Left;
      this.TreeViewContaineur.Location = new System.Drawing.Point(0, 0);
      this.TreeViewContaineur.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.TreeViewContaineur.MinimumSize = new System.Drawing.Size(188, 123);
      this.TreeViewContaineur.Name = "TreeViewContaineur";
      this.TreeViewContaineur.Size = new System.Drawing.Size(188, 675);
      this.TreeViewContaineur.TabIndex = 7;
      // 
      // LinkContent
      // 
      this.LinkContent.Cursor = System.Windows.Forms.Cursors.Hand;
      this.LinkContent.Dock = System.Windows.Forms.DockStyle.Fill;
      this.LinkContent.FullRowSelect = true;
      this.LinkContent.HideSelection = false;
      this.LinkContent.ImageIndex = 0;
      this.LinkContent.ImageList = this.TreeIcons;
      this.LinkContent.LineColor = System.Drawing.Color.Empty;
      this.LinkContent.Location = new System.Drawing.Point(0, 37);
      this.LinkContent.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.LinkContent.MinimumSize = new System.Drawing.Size(186, 121);
      this.LinkContent.Name = "LinkContent";
      this.LinkContent.SelectedImageIndex = 0;
      this.LinkContent.Size = new System.Drawing.Size(188, 638);
      this.LinkContent.TabIndex = 4;
      this.LinkContent.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.LinkContent_AfterSelect);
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
      this.TreeIcons.Images.SetKeyName(29, "Date.png");
      this.TreeIcons.Images.SetKeyName(30, "Time.png");
      this.TreeIcons.Images.SetKeyName(31, "TOD.png");
      this.TreeIcons.Images.SetKeyName(32, "DateTime.png");
      this.TreeIcons.Images.SetKeyName(33, "NotDefinedSymbol.png");
      this.TreeIcons.Images.SetKeyName(34, "NamedTypeSymbol.png");
      this.TreeIcons.Images.SetKeyName(35, "EnumerationSymbol.png");
      this.TreeIcons.Images.SetKeyName(36, "ArraySymbol.png");
      this.TreeIcons.Images.SetKeyName(37, "StructureSymbol.png");
      this.TreeIcons.Images.SetKeyName(38, "FunctionBlockSymbol.png");
      // 
      // FindContaineur
      // 
      this.FindContaineur.Controls.Add(this.btFind);
      this.FindContaineur.Controls.Add(this.tbFindText);
      this.FindContaineur.Dock = System.Windows.Forms.DockStyle.Top;
      this.FindContaineur.Location = new System.Drawing.Point(0, 0);
      this.FindContaineur.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.FindContaineur.Name = "FindContaineur";
      this.FindContaineur.Size = new System.Drawing.Size(188, 37);
      this.FindContaineur.TabIndex = 0;
      // 
      // btFind
      // 
      this.btFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
      this.btFind.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
      this.btFind.ButtonMeaning = JaldeMex.SEMeans.Cancel;
      this.btFind.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btFind.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
      this.btFind.Image = ((System.Drawing.Image)(resources.GetObject("btFind.Image")));
      this.btFind.Location = new System.Drawing.Point(159, 0);
      this.btFind.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btFind.Name = "btFind";
      this.btFind.Size = new System.Drawing.Size(30, 28);
      this.btFind.TabIndex = 1;
      this.btFind.UseVisualStyleBackColor = false;
      this.btFind.Click += new System.EventHandler(this.btFind_Click);
      // 
      // tbFindText
      // 
      this.tbFindText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
      this.tbFindText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.tbFindText.Location = new System.Drawing.Point(3, 2);
      this.tbFindText.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.tbFindText.Name = "tbFindText";
      this.tbFindText.Size = new System.Drawing.Size(155, 20);
      this.tbFindText.TabIndex = 0;
      // 
      // ASymbolsDisplay
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1068, 698);
      this.Controls.Add(this.FormContent);
      this.Controls.Add(this.seInformationText1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Logo = SymbolsDisplay.Properties.Resources.logo;
      this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.Name = "ASymbolsDisplay";
      this.FormContent.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.TreeViewContaineur.ResumeLayout(false);
      this.FindContaineur.ResumeLayout(false);
      this.FindContaineur.PerformLayout();
      this.ResumeLayout(false);

      }
    #endregion
    }
  }
