/*
 * Declares license binding flags, license type names and locate modes.
 */
using System;
using Ixvera.IFace.Systemconfig;

namespace Ixvera.Ctlrsvc.Config2
{
    [Flags]
    public enum ConfigLicenseBindingType
    {
        /// <summary>
        /// None is a real bit, not zero, so GetWsoBindingType can match it with a bitwise AND like
        /// the other flags.
        /// </summary>
        None = 1,
        SerialNumber = 2,
        HardwareHash = 4
    }

    public enum ConfigLicenseType
    {
        Flexlm,
        Codemeter,
        WIBU = Flexlm,
    }

    internal enum LocateMode
    {
        LOCATE_PARTIAL = 0,
        LOCATE_EXACT = 1,
        LOCATE_CREATE = 2,
        LOCATE_CONFIGURE = 3,
    }
}
