/*
 * Either restores an already open window titled "Firmware Download" or, given "/c" and a .bin or
 * .zed file, writes a copy of the running executable with that file appended, or else opens
 * MainForm. ParseCmdLineOption decides whether the form runs, returning true only when the first
 * argument is not "/c". The appended trailer ends in a marker value, which is also how an already
 * packed executable is recognized.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

namespace EverestFirmwareDownload
{
    static class Program
    {
        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        internal static extern IntPtr FindWindow(string lpClassName,
           string lpWindowName);

        [DllImport("USER32.DLL")]
        internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Every "/c" path, success or error, returns false, so the program ends after the message
        /// or the file write instead of opening the form.
        /// </summary>
        private static bool ParseCmdLineOption()
        {

            String[] args = Environment.GetCommandLineArgs();

            if ((args.Length > 1) && args[1].ToLower().Equals("/c"))
            {

                if (args.Length < 3)
                {
                    MessageBox.Show("No firmware file given!");
                    return false;
                }

                if (!File.Exists(args[2]))
                {
                    MessageBox.Show(args[2] + " does not exist!");
                    return false;
                }

                bool isSystem;

                FileInfo appFileInfo = new FileInfo(args[0]);
                FileInfo firmwareFileInfo = new FileInfo(args[2]);

                // The extension picks which of the two marker values ends the trailer; any other
                // extension is rejected.
                if (firmwareFileInfo.Extension.ToLower().Equals(".bin"))
                    isSystem = true;
                else if (firmwareFileInfo.Extension.ToLower().Equals(".zed"))
                    isSystem = false;
                else
                {
                    MessageBox.Show(args[2] + " is an invalid file!");
                    return false;
                }

                // Layout: executable bytes, firmware bytes, the firmware path in ASCII, then 16
                // trailer bytes written at 4-byte steps with the marker last. For example, a
                // 1000-byte exe, a 200-byte firmware and the path "a.bin" give 1000+200+5+16 =
                // 1221 bytes.
                byte[] buffer = new byte[appFileInfo.Length + firmwareFileInfo.Length + args[2].Length + (4 * 4)];
                File.ReadAllBytes(args[0]).CopyTo(buffer, 0);

                // The running executable's last 4 bytes are checked against both markers, so a
                // packed output cannot be packed again.
                Int32 magic = BitConverter.ToInt32(buffer, (int)appFileInfo.Length - 4);
                if ((magic == 0x7b68ce10) || (magic == 0x7b6812a6))
                {
                    MessageBox.Show("Current file already has a firmware embedded");
                    return false;
                }

                File.ReadAllBytes(args[2]).CopyTo(buffer, appFileInfo.Length);
 
                long Offset = appFileInfo.Length + firmwareFileInfo.Length;
                Encoding.ASCII.GetBytes(args[2]).CopyTo(buffer, Offset);
                Offset += args[2].Length;

                
                BitConverter.GetBytes(args[2].Length).CopyTo(buffer, Offset);
                Offset += 4;
                
                BitConverter.GetBytes(appFileInfo.Length).CopyTo(buffer, Offset);
                Offset += 4;

                BitConverter.GetBytes(firmwareFileInfo.Length).CopyTo(buffer, Offset);
                Offset += 4;

                if (isSystem)
                    BitConverter.GetBytes(0x7b68ce10).CopyTo(buffer, Offset);
                else
                    BitConverter.GetBytes(0x7b6812a6).CopyTo(buffer, Offset);

                // The output is named after the firmware path plus ".exe".
                File.WriteAllBytes(args[2] + ".exe", buffer);

                return false;

            }

            return true;
        }

        [STAThread]
        static void Main()
        {
            // Matching is by window title only, so any top-level window with this exact title
            // counts as a running instance.
            IntPtr hWnd = FindWindow(null, "Firmware Download");

            if (hWnd != IntPtr.Zero)
            {
                ShowWindow(hWnd, 9); // SW_RESTORE
            }
            else
            {
                if (ParseCmdLineOption())
                {
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new MainForm());
                }
            }

        }
    }
}
