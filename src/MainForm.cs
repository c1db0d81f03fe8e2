/*
 * Wires the form's buttons to EverestHW. Detect shows the EC mode for whichever radio button is
 * checked. The two reset buttons call their EverestHW reset and then detect again. Power Off calls
 * SystemPowerOff and leaves the label as it was.
 */
using System;
using System.Windows.Forms;

namespace EverestFirmwareDownload
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Detects the EC mode for the chosen Tablet or Docking mode and shows it.
        /// </summary>
        private void DetectECMode()
        {
            bool bTabletMode = radioButtonTablet.Checked ? EverestHW.TABLET_MODE : EverestHW.DOCKING_MODE;
            // The mode is joined by its ToString, so a result of MODE_DFU shows as "ECMode:
            // MODE_DFU".
            labelECMode.Text = "ECMode: " + EverestHW.GetECMode(bTabletMode);
        }

        private void buttonDetect_Click(object sender, EventArgs e)
        {
            DetectECMode();
        }

        private void buttonEnterBootloader_Click(object sender, EventArgs e)
        {
            EverestHW.EcReset_EnterBootloader();
            DetectECMode();
        }

        private void buttonEnterApplication_Click(object sender, EventArgs e)
        {
            EverestHW.EcReset_EnterApplication();
            DetectECMode();
        }

        private void buttonPowerOff_Click(object sender, EventArgs e)
        {
            EverestHW.SystemPowerOff();
        }
    }
}
