namespace TortaTor.Predefined
{
   partial class PredefinedLinks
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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PredefinedLinks));
         this.UITextEvent = new JaldeMex.SEButton();
         this.UILabel1 = new JaldeMex.SELabel();
         this.UISUSFormat = new JaldeMex.SEButton();
         this.UICancel = new JaldeMex.SEButton();
         this.UIJSonFormat = new JaldeMex.SEButton();
         this.UIDSDFormat = new JaldeMex.SEButton();
         this.SuspendLayout();
         // 
         // UITextEvent
         // 
         this.UITextEvent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
         this.UITextEvent.BackColor = System.Drawing.Color.FromArgb(79, 166, 0);
         this.UITextEvent.ButtonMeaning = JaldeMex.SEMeans.Primary;
         this.UITextEvent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.UITextEvent.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
         this.UITextEvent.Location = new System.Drawing.Point(12, 70);
         this.UITextEvent.Name = "UITextEvent";
         this.UITextEvent.Size = new System.Drawing.Size(261, 34);
         this.UITextEvent.TabIndex = 0;
         this.UITextEvent.Text = "Dynamic Window Link Output";
         this.UITextEvent.UseVisualStyleBackColor = false;
         this.UITextEvent.Click += new System.EventHandler(this.UITextEvent_Click);
         // 
         // UILabel1
         // 
         this.UILabel1.AutoSize = true;
         this.UILabel1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
         this.UILabel1.Location = new System.Drawing.Point(12, 12);
         this.UILabel1.Name = "UILabel1";
         this.UILabel1.Size = new System.Drawing.Size(189, 13);
         this.UILabel1.TabIndex = 1;
         this.UILabel1.Text = "List of predefined format for Publishing:";
         // 
         // UISUSFormat
         // 
         this.UISUSFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
         this.UISUSFormat.BackColor = System.Drawing.Color.FromArgb(79, 166, 0);
         this.UISUSFormat.ButtonMeaning = JaldeMex.SEMeans.Primary;
         this.UISUSFormat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.UISUSFormat.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
         this.UISUSFormat.Location = new System.Drawing.Point(12, 30);
         this.UISUSFormat.Name = "UISUSFormat";
         this.UISUSFormat.Size = new System.Drawing.Size(261, 34);
         this.UISUSFormat.TabIndex = 2;
         this.UISUSFormat.Text = "SUS Format";
         this.UISUSFormat.UseVisualStyleBackColor = false;
         this.UISUSFormat.Click += new System.EventHandler(this.UISUSFormat_Click);
         // 
         // UICancel
         // 
         this.UICancel.BackColor = System.Drawing.SystemColors.ButtonHighlight;
         this.UICancel.ButtonMeaning = JaldeMex.SEMeans.Secondary;
         this.UICancel.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.UICancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.UICancel.ForeColor = System.Drawing.SystemColors.ControlText;
         this.UICancel.Location = new System.Drawing.Point(0, 218);
         this.UICancel.Name = "UICancel";
         this.UICancel.Size = new System.Drawing.Size(285, 23);
         this.UICancel.TabIndex = 3;
         this.UICancel.Text = "Cancel";
         this.UICancel.UseVisualStyleBackColor = false;
         this.UICancel.Click += new System.EventHandler(this.UICancel_Click);
         // 
         // UIJSonFormat
         // 
         this.UIJSonFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
         this.UIJSonFormat.BackColor = System.Drawing.Color.FromArgb(79, 166, 0);
         this.UIJSonFormat.ButtonMeaning = JaldeMex.SEMeans.Primary;
         this.UIJSonFormat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.UIJSonFormat.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
         this.UIJSonFormat.Location = new System.Drawing.Point(12, 110);
         this.UIJSonFormat.Name = "UIJSonFormat";
         this.UIJSonFormat.Size = new System.Drawing.Size(261, 34);
         this.UIJSonFormat.TabIndex = 4;
         this.UIJSonFormat.Text = "JSON Format";
         this.UIJSonFormat.UseVisualStyleBackColor = false;
         this.UIJSonFormat.Click += new System.EventHandler(this.UIJSonFormat_Click);
         // 
         // UIDSDFormat
         // 
         this.UIDSDFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
         this.UIDSDFormat.BackColor = System.Drawing.Color.FromArgb(79, 166, 0);
         this.UIDSDFormat.ButtonMeaning = JaldeMex.SEMeans.Primary;
         this.UIDSDFormat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
         this.UIDSDFormat.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
         this.UIDSDFormat.Location = new System.Drawing.Point(12, 150);
         this.UIDSDFormat.Name = "UIDSDFormat";
         this.UIDSDFormat.Size = new System.Drawing.Size(261, 34);
         this.UIDSDFormat.TabIndex = 5;
         this.UIDSDFormat.Text = "Device Symbols Description Format";
         this.UIDSDFormat.UseVisualStyleBackColor = false;
         this.UIDSDFormat.Click += new System.EventHandler(this.UIDSDFormat_Click);
         // 
         // PredefinedLinks
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(285, 241);
         this.Controls.Add(this.UIDSDFormat);
         this.Controls.Add(this.UIJSonFormat);
         this.Controls.Add(this.UICancel);
         this.Controls.Add(this.UISUSFormat);
         this.Controls.Add(this.UILabel1);
         this.Controls.Add(this.UITextEvent);
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.MinimumSize = new System.Drawing.Size(301, 277);
         this.Name = "PredefinedLinks";
         this.Text = "Creates a Predefined Link";
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private JaldeMex.SEButton UITextEvent;
      private JaldeMex.SELabel UILabel1;
      private JaldeMex.SEButton UISUSFormat;
      private JaldeMex.SEButton UICancel;
      private JaldeMex.SEButton UIJSonFormat;
      private JaldeMex.SEButton UIDSDFormat;
   }
}
