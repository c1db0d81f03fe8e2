namespace EverestFirmwareDownload
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.radioButtonTablet = new System.Windows.Forms.RadioButton();
            this.radioButtonDocking = new System.Windows.Forms.RadioButton();
            this.labelECMode = new System.Windows.Forms.Label();
            this.buttonDetect = new System.Windows.Forms.Button();
            this.buttonEnterBootloader = new System.Windows.Forms.Button();
            this.buttonEnterApplication = new System.Windows.Forms.Button();
            this.buttonPowerOff = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // radioButtonTablet
            // 
            this.radioButtonTablet.AutoSize = true;
            this.radioButtonTablet.Checked = true;
            this.radioButtonTablet.Location = new System.Drawing.Point(12, 12);
            this.radioButtonTablet.Name = "radioButtonTablet";
            this.radioButtonTablet.Size = new System.Drawing.Size(80, 24);
            this.radioButtonTablet.TabIndex = 0;
            this.radioButtonTablet.TabStop = true;
            this.radioButtonTablet.Text = "Tablet";
            // 
            // radioButtonDocking
            // 
            this.radioButtonDocking.AutoSize = true;
            this.radioButtonDocking.Location = new System.Drawing.Point(100, 12);
            this.radioButtonDocking.Name = "radioButtonDocking";
            this.radioButtonDocking.Size = new System.Drawing.Size(80, 24);
            this.radioButtonDocking.TabIndex = 1;
            this.radioButtonDocking.Text = "Docking";
            // 
            // labelECMode
            // 
            this.labelECMode.Location = new System.Drawing.Point(12, 44);
            this.labelECMode.Name = "labelECMode";
            this.labelECMode.Size = new System.Drawing.Size(400, 20);
            this.labelECMode.TabIndex = 2;
            this.labelECMode.Text = "ECMode: -";
            // 
            // buttonDetect
            // 
            this.buttonDetect.Location = new System.Drawing.Point(12, 72);
            this.buttonDetect.Name = "buttonDetect";
            this.buttonDetect.Size = new System.Drawing.Size(120, 28);
            this.buttonDetect.TabIndex = 3;
            this.buttonDetect.Text = "Detect";
            this.buttonDetect.Click += new System.EventHandler(this.buttonDetect_Click);
            // 
            // buttonEnterBootloader
            // 
            this.buttonEnterBootloader.Location = new System.Drawing.Point(138, 72);
            this.buttonEnterBootloader.Name = "buttonEnterBootloader";
            this.buttonEnterBootloader.Size = new System.Drawing.Size(120, 28);
            this.buttonEnterBootloader.TabIndex = 4;
            this.buttonEnterBootloader.Text = "Enter Bootloader";
            this.buttonEnterBootloader.Click += new System.EventHandler(this.buttonEnterBootloader_Click);
            // 
            // buttonEnterApplication
            // 
            this.buttonEnterApplication.Location = new System.Drawing.Point(264, 72);
            this.buttonEnterApplication.Name = "buttonEnterApplication";
            this.buttonEnterApplication.Size = new System.Drawing.Size(120, 28);
            this.buttonEnterApplication.TabIndex = 5;
            this.buttonEnterApplication.Text = "Enter Application";
            this.buttonEnterApplication.Click += new System.EventHandler(this.buttonEnterApplication_Click);
            // 
            // buttonPowerOff
            // 
            this.buttonPowerOff.Location = new System.Drawing.Point(390, 72);
            this.buttonPowerOff.Name = "buttonPowerOff";
            this.buttonPowerOff.Size = new System.Drawing.Size(120, 28);
            this.buttonPowerOff.TabIndex = 6;
            this.buttonPowerOff.Text = "Power Off";
            this.buttonPowerOff.Click += new System.EventHandler(this.buttonPowerOff_Click);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(522, 112);
            this.Controls.Add(this.radioButtonTablet);
            this.Controls.Add(this.radioButtonDocking);
            this.Controls.Add(this.labelECMode);
            this.Controls.Add(this.buttonDetect);
            this.Controls.Add(this.buttonEnterBootloader);
            this.Controls.Add(this.buttonEnterApplication);
            this.Controls.Add(this.buttonPowerOff);
            this.Name = "MainForm";
            this.Text = "Firmware Download";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton radioButtonTablet;
        private System.Windows.Forms.RadioButton radioButtonDocking;
        private System.Windows.Forms.Label labelECMode;
        private System.Windows.Forms.Button buttonDetect;
        private System.Windows.Forms.Button buttonEnterBootloader;
        private System.Windows.Forms.Button buttonEnterApplication;
        private System.Windows.Forms.Button buttonPowerOff;
    }
}
