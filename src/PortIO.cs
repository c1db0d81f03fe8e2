/*
 * Imports native I/O port read and write calls, which the EC reset routines use with a size of 2.
 */
using System;
using System.Runtime.InteropServices;

namespace EverestFirmwareDownload
{
    public class PortIO
    {
        /// <summary>
        /// The port value comes back through the ref parameter.
        /// </summary>
        [DllImport("vgio32.dll")]
        extern internal static int GetPortVal(UInt16 wPortAddr, ref UInt16 pdwPortVal, byte bSize);

        [DllImport("vgio32.dll")]
        extern internal static int SetPortVal(UInt16 wPortAddr, UInt32 dwPortVal, byte bSize);
   
    }
}
