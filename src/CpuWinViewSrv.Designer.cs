using System.ComponentModel;
using System.Windows.Forms.Integration;

namespace CpuWin
{
    partial class CpuWinViewSrv
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ElementHost m_ControlHost;
        private CpuWinStub  m_ChildControl;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.SuspendLayout();
            // 
            // CpuWin
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CpuWin";
            this.Size = new System.Drawing.Size(648, 386);

            m_ControlHost = new ElementHost();
            m_ControlHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(m_ControlHost);

            m_ChildControl = new CpuWinStub();
            m_ControlHost.Child = m_ChildControl;

            this.ResumeLayout(false);
        }

        #endregion
    }
}
