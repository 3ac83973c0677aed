namespace WordEditor
{
    partial class WordEditorCtrl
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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WordEditorCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WordEditorCtrl";
            this.Size = new System.Drawing.Size(647, 400);
            this.SizeChanged += new System.EventHandler(this.WordEditorCtrl_SizeChanged);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
