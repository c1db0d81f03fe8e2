/*
 * Tests EverestHW and MainForm against fake hardware. A USB device is a subfolder holding idVendor
 * and idProduct text files. A port is a file named by its number, holding its value in hex. xUnit
 * builds a new instance for each test, so every test starts with empty folders.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace EverestFirmwareDownload.Tests
{
    /// <summary>
    /// Points the WMI stand-in at a USB device folder and the vgio32 stand-in at a port folder,
    /// both made for each test.
    /// </summary>
    public class EverestHWTests : IDisposable
    {
        /// <summary>
        /// Random GUID names keep the folders of separate test instances apart; Dispose removes
        /// both recursively.
        /// </summary>
        private readonly string usbDevices = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string ports = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public EverestHWTests()
        {
            Directory.CreateDirectory(usbDevices);
            Directory.CreateDirectory(ports);
            Environment.SetEnvironmentVariable("USB_DEVICES", usbDevices);
            Environment.SetEnvironmentVariable("VGIO32_PORTS", ports);
        }

        public void Dispose()
        {
            Directory.Delete(usbDevices, true);
            Directory.Delete(ports, true);
        }

        private void PlugIn(string folder, string product)
        {
            Directory.CreateDirectory(Path.Combine(usbDevices, folder));
            File.WriteAllText(Path.Combine(usbDevices, folder, "idVendor"), "15a2\n");
            File.WriteAllText(Path.Combine(usbDevices, folder, "idProduct"), product + "\n");
        }

        private void SetPort(string port, string value)
        {
            File.WriteAllText(Path.Combine(ports, port), value);
        }

        private string Port(string port)
        {
            return File.ReadAllText(Path.Combine(ports, port)).Trim();
        }

        [Fact]
        public void GetECModeFollowsTheModeAndTheDeviceIDs()
        {
            Assert.Equal(ECMode.MODE_NONE, EverestHW.GetECMode(EverestHW.TABLET_MODE));

            PlugIn("1-1", "0800");
            Assert.Equal(ECMode.MODE_NORMAL, EverestHW.GetECMode(EverestHW.TABLET_MODE));

            // With 0800 and 0500 both present, tablet mode gives MODE_APP. Removing 1-1 leaves
            // 0500 and 1000, which give MODE_NONE in docking mode. Only adding 1001 gives
            // MODE_DFU.
            PlugIn("1-2", "0500");
            Assert.Equal(ECMode.MODE_APP, EverestHW.GetECMode(EverestHW.TABLET_MODE));
            Directory.Delete(Path.Combine(usbDevices, "1-1"), true);
            PlugIn("1-3", "1000");
            Assert.Equal(ECMode.MODE_NONE, EverestHW.GetECMode(EverestHW.DOCKING_MODE));

            PlugIn("1-4", "1001");
            Assert.Equal(ECMode.MODE_DFU, EverestHW.GetECMode(EverestHW.DOCKING_MODE));
        }

        [Fact]
        public void EnterApplicationKeepsTheOtherBitsOfTheBladdrPort()
        {
            // Each expected value is the starting one with bits added: 0x40 on port 505 (0x85
            // becomes 0xC5) and 0xC0 on 50D (0x21 becomes 0xE1). Losing any other bit would fail
            // the test.
            SetPort("505", "0085");
            SetPort("50D", "0021");

            EverestHW.EcReset_EnterApplication();

            Assert.Equal("00C5", Port("505"));
            Assert.Equal("00E1", Port("50D"));
        }

        [Fact]
        public void EnterBootloaderReturnsOnceTheBootloaderDeviceIsSeen()
        {
            SetPort("505", "00C5");
            SetPort("50D", "0021");
            // The bootloader product 1000 is present before the call, so the 1.5 second bound
            // fails only if the call keeps waiting. Port 505 is expected to lose bits 0xC0 (0xC5
            // becomes 0x05).
            PlugIn("1-1", "1000");

            DateTime start = DateTime.Now;
            EverestHW.EcReset_EnterBootloader();

            Assert.True(DateTime.Now - start < TimeSpan.FromSeconds(1.5));
            Assert.Equal("0005", Port("505"));
            Assert.Equal("00E1", Port("50D"));
        }

        [Fact]
        public void DetectShowsTheModeForDocking()
        {
            PlugIn("1-1", "1001");

            using (MainForm form = new MainForm())
            {
                // Show makes the button visible, which PerformClick needs before it raises Click.
                // Checking Docking unchecks Tablet, since both share the form.
                form.Show();
                ((RadioButton)form.Controls.Find("radioButtonDocking", true)[0]).Checked = true;
                ((Button)form.Controls.Find("buttonDetect", true)[0]).PerformClick();

                Assert.Equal("ECMode: MODE_DFU", form.Controls.Find("labelECMode", true)[0].Text);
            }
        }
    }
}
