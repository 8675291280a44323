namespace PMLink2007
{
    partial class SetFdName
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button FDCANCEL;
        private System.Windows.Forms.Button FDOK;
        private System.Windows.Forms.Label stTitle;
        private System.Windows.Forms.TextBox textName;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetFdName));
            this.FDCANCEL = new System.Windows.Forms.Button();
            this.FDOK = new System.Windows.Forms.Button();
            this.stTitle = new System.Windows.Forms.Label();
            this.textName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // FDCANCEL
            // 
            this.FDCANCEL.BackColor = System.Drawing.SystemColors.Control;
            this.FDCANCEL.DialogResult = System.Windows.Forms.DialogResult.Abort;
            resources.ApplyResources(this.FDCANCEL, "FDCANCEL");
            this.FDCANCEL.Name = "FDCANCEL";
            this.FDCANCEL.UseVisualStyleBackColor = false;
            this.FDCANCEL.Click += new System.EventHandler(this.FDCANCEL_Click);
            // 
            // FDOK
            // 
            this.FDOK.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.FDOK, "FDOK");
            this.FDOK.Name = "FDOK";
            this.FDOK.UseVisualStyleBackColor = false;
            this.FDOK.Click += new System.EventHandler(this.FDOK_Click_1);
            // 
            // stTitle
            // 
            this.stTitle.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.stTitle, "stTitle");
            this.stTitle.Name = "stTitle";
            // 
            // textName
            // 
            resources.ApplyResources(this.textName, "textName");
            this.textName.Name = "textName";
            // 
            // SetFdName
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FDCANCEL);
            this.Controls.Add(this.FDOK);
            this.Controls.Add(this.stTitle);
            this.Controls.Add(this.textName);
            this.Name = "SetFdName";
            this.Load += new System.EventHandler(this.SetFdName_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
