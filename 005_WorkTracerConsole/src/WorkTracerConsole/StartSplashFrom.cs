/*
 * Borderless, topmost 282×100 splash window centred on screen, with no taskbar entry, showing the
 * ImageResources.WT image; Programm.Start3 shows it before MainForm.
 */
using System;
using System.Windows.Forms;
using c;

namespace WorkTracerConsole {
    public class StartSplashFrom : Form {
       
        private System.ComponentModel.IContainer components;
        private PictureBox StartUpMain;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        
        private void InitializeComponent() {
            this.StartUpMain = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.StartUpMain)).BeginInit();
            this.SuspendLayout();
            // 
            // StartUpMain
            // 
            this.StartUpMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.StartUpMain.Image = ImageResources.WT;
            this.StartUpMain.Location = new System.Drawing.Point(0, 0);
            this.StartUpMain.Name = "StartUpMain";
            this.StartUpMain.Size = new System.Drawing.Size(282, 100);
            this.StartUpMain.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.StartUpMain.TabIndex = 12;
            this.StartUpMain.TabStop = false;
            // 
            // StartSplashFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(282, 100);
            this.ControlBox = false;
            this.Controls.Add(this.StartUpMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "StartSplashFrom";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WorkTracer Console";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.StartUpMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public StartSplashFrom() {
            InitializeComponent();
        }

      
    }
}
