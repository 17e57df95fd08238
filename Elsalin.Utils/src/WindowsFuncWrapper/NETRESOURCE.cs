/*
 * Managed mirror of the native Win32 NETRESOURCE structure, for use in platform calls.
 */
using System.Runtime.InteropServices;


namespace Elsalin.Utils.WindowsFuncWrapper
{
    #region NETRESOURCE
    /// <summary>
    /// Sequential layout keeps the fields in declared order, and each string is marshaled as a
    /// pointer to a wide-character string, so the field order must not change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct NETRESOURCE
    {
        public int dwScope; 
        public int dwType; 
        public int dwDisplayType; 
        public int dwUsage; 
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpLocalName; 
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpRemoteName; 
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpComment; 
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpProvider; 
    } 
    #endregion
    
}
