using System;
using System.Xml.Serialization;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

/* Config2.cs
  THis consists of a number of sections:
    1. (internal) NetUser class.
    2. PocEntry and SummaryFileContainerType:
        Hold values.
 */
namespace Ixvera.Ctlrsvc.Config2 {
    // (1)
    
    internal static class NetUser
    {
        #region netapi32.dll definitions
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern NET_API_STATUS NetUserSetInfo([MarshalAs(UnmanagedType.LPWStr)] string servername, string username, int level, ref USER_INFO_1003 buf, out uint parm_err);
        public enum NET_API_STATUS : uint
        {
            NERR_Success = 0,
            NERR_InvalidComputer = 2351,
            NERR_NotPrimary = 2226,
            NERR_SpeGroupOp = 2234,
            NERR_LastAdmin = 2452,
            NERR_BadPassword = 2203,
            NERR_PasswordTooShort = 2245,
            NERR_UserNotFound = 2221,
            ERROR_ACCESS_DENIED = 5,
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct USER_INFO_1003
            {
                public string sPassword;
            
        }
        #endregion
    }

    // (2)
    public struct PocEntry
    { public int Id; public string Description; public string Mri; public bool Enabled; public bool Configurable; }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    public enum SummaryFileContainerType {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Cm-Dongle")]
        CmDongle,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Cm-Act")]
        CmAct,
    }

}
