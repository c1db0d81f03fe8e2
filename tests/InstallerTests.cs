/*
 * Runs the built program under mono with /c and a firmware path, as a build step would. The file
 * it writes, named as the firmware path plus ".exe", must hold the program's own bytes, then the
 * firmware bytes, then the path in ASCII, then a 16-byte trailer of four 32-bit integers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace EverestFirmwareDownload.Tests
{
    public class InstallerTests
    {
        /// <summary>
        /// The last trailer integer depends on the firmware's extension, since the .bin and .zed
        /// cases expect different values.
        /// </summary>
        [Theory]
        [InlineData("fw.bin", 0x7b68ce10)]
        [InlineData("fw.zed", 0x7b6812a6)]
        public void SlashCWritesExeFirmwarePathAndTrailer(string name, int marker)
        {
            string exe = typeof(EverestHW).Assembly.Location;
            string firmware = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);
            byte[] firmwareBytes = Encoding.ASCII.GetBytes("firmware image " + name);
            File.WriteAllBytes(firmware, firmwareBytes);

            // Run as a build step runs it, with no display, so no open window is taken for this one.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" /c \"" + firmware + "\"");
            start.UseShellExecute = false;
            start.EnvironmentVariables.Remove("DISPLAY");
            Process process = Process.Start(start);
            Assert.True(process.WaitForExit(60000));

            byte[] exeBytes = File.ReadAllBytes(exe);
            byte[] written = File.ReadAllBytes(firmware + ".exe");
            // For example, a 1000-byte program, the 21-byte image "firmware image fw.bin" and a
            // 50-character path put the trailer at 1071, making the file 1087 bytes. The path
            // length counts characters, which equal bytes only for an ASCII temp path.
            int offset = exeBytes.Length + firmwareBytes.Length + firmware.Length;
            Assert.Equal(offset + 16, written.Length);
            Assert.Equal(exeBytes, written.Take(exeBytes.Length));
            Assert.Equal(firmwareBytes, written.Skip(exeBytes.Length).Take(firmwareBytes.Length));
            Assert.Equal(firmware, Encoding.ASCII.GetString(written, exeBytes.Length + firmwareBytes.Length, firmware.Length));
            // The trailer holds the path length, the program length, the firmware length and then
            // the marker, read in the machine's byte order.
            Assert.Equal(firmware.Length, BitConverter.ToInt32(written, offset));
            Assert.Equal(exeBytes.Length, BitConverter.ToInt32(written, offset + 4));
            Assert.Equal(firmwareBytes.Length, BitConverter.ToInt32(written, offset + 8));
            Assert.Equal(marker, BitConverter.ToInt32(written, offset + 12));
        }

        [Fact]
        public void SlashCWithoutAFileGoesToTheMessage()
        {
            // With no display the message box cannot open, so its call shows in the error output.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(EverestHW).Assembly.Location + "\" /c");
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            start.EnvironmentVariables.Remove("DISPLAY");
            Process process = Process.Start(start);
            // Standard error is read to its end before the wait, so the child cannot block on a
            // full pipe.
            string error = process.StandardError.ReadToEnd();
            Assert.True(process.WaitForExit(60000));

            Assert.DoesNotContain("IndexOutOfRangeException", error);
            Assert.Contains("MessageBox.Show", error);
        }
    }
}
