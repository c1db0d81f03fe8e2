using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;


namespace EverestFirmwareDownload
{
    /// <summary>
    /// Define all EC working modes, generally speaking it may return MODE_APP/MODE_DFU/MODE_NONE.
    /// </summary>
    public enum ECMode
    {
        MODE_NONE = 0, // Not found any useful mode compatible with bootloader
        MODE_NORMAL = 1, // Found EC is in normal working mode
        MODE_APP = 2, // Found EC is in application mode
        MODE_DFU = 3 // Found EC is in DFU mode (bootloader)
    };

    /// <summary>
    /// Detects the controller's mode from USB IDs and drives its reset lines through raw port I/O;
    /// every member is static.
    /// </summary>
    public class EverestHW
    {
        public const bool TABLET_MODE = true;
        public const bool DOCKING_MODE = false;
        #region 32bit API declaration
        [DllImport("kernel32.dll", ExactSpelling = true)]
        internal static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool OpenProcessToken(
        IntPtr h,
        int acc,
        ref IntPtr phtok);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool LookupPrivilegeValue(string host, string name,
            ref long pluid);

        /// <summary>
        /// Pack=1 gives a 16-byte layout (4 + 8 + 4) for a privilege list holding one LUID and its
        /// attributes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }

        internal const int SE_PRIVILEGE_ENABLED = 0x00000002;
        internal const uint EWX_POWEROFF = 8;
        internal const int TOKEN_QUERY = 0x00000008;
        internal const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;

        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(
        IntPtr htok,
        bool disall,
        ref TokPriv1Luid newst,
        int len,
        IntPtr prev,
        IntPtr relen);
     

        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool ExitWindowsEx(int flg, int rea);
        #endregion

      

        /// <summary>
        /// Detect EC is in which work mode, it could be normal mode, application mode, or DFU mode.
        /// </summary>
        /// <param name="bTabletMode">Work on tablet mode or on docking mode</param>
        public static ECMode GetECMode(bool bTabletMode)
        {
            string strData;
            ManagementObjectSearcher searcher;
            try
            {
                // Each row links a USB controller to a device; Dependent holds the device path,
                // which includes the VID and PID.
                searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_USBControllerDevice");

                // The first row matching either ID returns, so the result follows WMI enumeration
                // order.
                if (bTabletMode)
                {
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        strData = queryObj["Dependent"].ToString();
                        //PID_0500 :ME APP 
                        if (strData.Contains("VID_15A2&PID_0500"))
                        {
                            return ECMode.MODE_APP;                           
                        }
                        //PID_1000 : BL 
                        if (strData.Contains("VID_15A2&PID_1000"))
                        {
                            return ECMode.MODE_DFU;
                        }
                    }
                }
                else
                {
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        strData = queryObj["Dependent"].ToString();
                        //PID_0501 :ME APP 
                        if (strData.Contains("VID_15A2&PID_0501"))
                        {                          
                            return ECMode.MODE_APP;
                        }
                       
                        //PID_1001 : BL 
                        if (strData.Contains("VID_15A2&PID_1001"))
                        {
                            return ECMode.MODE_DFU;
                        }
                    }
                }
                // Reruns the query, so normal mode is reported only when no application or
                // bootloader ID matched.
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    strData = queryObj["Dependent"].ToString();

                    //PID_0800 :ME Normal mode
                    if (strData.Contains("VID_15A2&PID_0800"))
                    {
                        return ECMode.MODE_NORMAL;
                    }
                }
            }
            catch (ManagementException e)
            {
                MessageBox.Show("An error occurred while querying for WMI data: " + e.Message);
            }
            // Also returned after a WMI error, once the message box is closed.
            return ECMode.MODE_NONE;
        }



        public static void EcReset_EnterBootloader()
        {
            UInt16 port_addr_reset = 0x505; // port of EC reset register 
            UInt16 port_addr_bladdr = 0x50D; // port of EC BLADDR & BLPD# register
            UInt16 u16ReadData = 0;
            UInt16 u16WriteData = 0;
            const UInt16 u16ECBladdr = 0x40;
            const UInt16 u16ECBlpd = 0x80;
            // unchecked is required because ~0x40 is the int -65; the cast keeps 0xFFBF.
            const UInt16 u16Clr40 = unchecked((UInt16)~u16ECBladdr);
            const UInt16 u16Clr80 = unchecked((UInt16)~u16ECBlpd);

            // Let hardware do EC reset. It depends on your HW design.
            
            //READ EC_30
            PortIO.GetPortVal(port_addr_reset, ref u16ReadData, 2);
            // CLEAR EC_30[6], EC_30[7]
            u16WriteData = (UInt16)(u16ReadData & u16Clr40 & u16Clr80);
            // Example: a read of 0x00C5 writes 0x0005, clearing bits 6 and 7.
            PortIO.SetPortVal(port_addr_reset, u16WriteData, 2);

            // CLEAR EC_31[7]=0 (BLPD#)
            PortIO.GetPortVal(port_addr_bladdr, ref u16ReadData, 2);
            // Starts from a fresh read of the BLADDR port, so its other bits are kept.
            u16WriteData = (UInt16)(u16ReadData & u16Clr80);
            PortIO.SetPortVal(port_addr_bladdr, u16WriteData, 2);


            Thread.Sleep(200);
            // Keeps the form responsive during the wait; UI events can run before the next port
            // write.
            Application.DoEvents();


            // CLEAR EC_31[6]=0 (BLADDR)
            u16WriteData &= u16Clr40;
            // Builds on the last value written, so BLPD# stays low while BLADDR drops.
            PortIO.SetPortVal(port_addr_bladdr, u16WriteData, 2);


            Thread.Sleep(100);
            Application.DoEvents();


            // SET EC_31[6]=1
            u16WriteData |= u16ECBladdr;
            PortIO.SetPortVal(port_addr_bladdr, u16WriteData, 2);


            Thread.Sleep(500);
            Application.DoEvents();

   
            //Waiting for 25 secs to detect USB connection with EC HID
            int nRetry = 25;
            // Post-decrement runs the body 25 times, about 25 seconds plus query time.
            while (0 < (nRetry--))
            {
                // Always queries the tablet IDs, whatever mode the caller uses.
                if (GetECMode(TABLET_MODE) == ECMode.MODE_DFU)
                {
                    // BLPD# is raised again only after bootloader mode is seen; on timeout it
                    // stays low.
                    u16WriteData |= u16ECBlpd;
                    PortIO.SetPortVal(port_addr_bladdr, u16WriteData, 2);
                    return;
                }
                    
                
                Thread.Sleep(1000);
                Application.DoEvents();
            }

            return;
        }

        public static void SystemPowerOff()
        {
            TokPriv1Luid tp;
            IntPtr htok = IntPtr.Zero;

            // ExitWindowsEx needs SeShutdownPrivilege enabled in this process's token.
            OpenProcessToken(GetCurrentProcess(), TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref htok);

            tp.Count = 1;
            tp.Luid = 0;
            tp.Attr = SE_PRIVILEGE_ENABLED;

            LookupPrivilegeValue(null, "SeShutdownPrivilege", ref tp.Luid);

            // A zero length and null output pointers mean the previous privilege state is not
            // returned.
            AdjustTokenPrivileges(htok, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);

            ExitWindowsEx((int)EWX_POWEROFF, 0);
        }

        public static void EcReset_EnterApplication()
        {
            UInt16 port_addr_reset = 0x505; // port of EC reset register 
            UInt16 port_addr_bladdr = 0x50D; // port of EC BLADDR & BLPD# register
            UInt16 u16ReadData = 0;
            UInt16 u16BladdrData = 0;
            UInt16 u16WriteData = 0;
            const UInt16 u16ECBladdr = 0x40;
            const UInt16 u16ECBlpd = 0x80;
            const UInt16 u16Clr40 = unchecked((UInt16)~u16ECBladdr);
            const UInt16 u16Clr80 = unchecked((UInt16)~u16ECBlpd);

            // Let hardware do EC reset. It depends on your HW design.

            //READ EC_30
            PortIO.GetPortVal(port_addr_reset, ref u16ReadData, 2);
            // CLEAR EC_30[6], EC_30[7]
            u16WriteData = (UInt16)(u16ReadData & u16Clr40 & u16Clr80);
            PortIO.SetPortVal(port_addr_reset, u16WriteData, 2);


            PortIO.GetPortVal(port_addr_bladdr, ref u16BladdrData, 2);

            // SET EC_31[7]=1 (BLPD#)
            u16WriteData = (UInt16)(u16BladdrData | u16ECBlpd);
            // Starts from the read of the BLADDR port, so its other bits are kept; BLPD# is then
            // set and BLADDR held low.
            u16WriteData &= u16Clr40;
            PortIO.SetPortVal(port_addr_bladdr, u16WriteData, 2);


            Thread.Sleep(100);
            Application.DoEvents();


            // SET EC_31[6]=1 (BLADDR)
            u16WriteData |= u16ECBladdr;
            // BLADDR rises 100 ms after BLPD#, and BLPD# stays high.
            PortIO.SetPortVal(port_addr_bladdr, u16WriteData, 2);


            Thread.Sleep(500);
            Application.DoEvents();

            // SET EC_30[6]=1
            u16WriteData = (UInt16)(u16ReadData | u16ECBladdr);
            // Restores the first reset-port read with bit 6 set; bit 7 keeps its read value, e.g.
            // 0x0005 becomes 0x0045.
            PortIO.SetPortVal(port_addr_reset, u16WriteData, 2);
        }
    }
}
