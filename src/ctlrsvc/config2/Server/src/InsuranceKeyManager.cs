/*
 * Checks whether the manufacturing SAM key of the current user carries a correct license. Start
 * fetches the persistence client from the config server and creates a Wibu license manager, and
 * IsManufacturingSamKeyCorrect uses both, so Start must run first; Disconnect clears them again.
 * The check reads the user id, then that user's SAM binding type and SAM id, and passes them to
 * the Wibu manager.
 */
using Ixvera.IFace.Licenses;
using Ixvera.Proglibs.wso;
using Ixvera.Proglibs.Dus;

namespace Ixvera.Ctlrsvc.Config2 {
    public class InsuranceKeyManager {
        private PersistClient PersistClient { get; set; }

        private WibuLicenseManager WibuMgr { get; set; }

        public InsuranceKeyManager () {
        }

        public void Start ()
        {
            Dus.Trace2 ("");
            PersistClient = ConfigServer.Instance.GetPersistClient ();
            WibuMgr = new WibuLicenseManager ();
        }

        public void Disconnect ()
        {
            PersistClient = null;
            WibuMgr = null;
        }

        /// <summary>
        /// Maps the persistence client's binding type onto the wso binding type; any other value is
        /// reported as fatal and an exception follows, so no unmapped value is ever returned.
        /// </summary>
        private wsoLicenseBindingType GetWsoLicenseBindingType (PersistClient.LicenseBindingType aLicenseBindingTypeValue)
        {
            switch (aLicenseBindingTypeValue)
            {
                case PersistClient.LicenseBindingType.SerialNumber:
                    return wsoLicenseBindingType.bindSerialNumber;

                case PersistClient.LicenseBindingType.None:
                    return wsoLicenseBindingType.bindNone;

                case PersistClient.LicenseBindingType.HardwareHash:
                    return wsoLicenseBindingType.bindHardwareHash;

                default:
                    Dus.Fatal ("Unexpected value RemLicenseBindingTypeEnum." + aLicenseBindingTypeValue);
                    throw new System.Exception ();
            }
        }

        public bool IsManufacturingSamKeyCorrect ()
        {
            Dus.Trace2 (string.Format ("Checking if SAM key is valid" ));
            bool success = false;
            // No need to check wether the SAM key is Ixvera Brand.
            // In the worst case the server would return Unknown BIndingType anyway
            int userId = PersistClient.GetUserId (out success);
            // When the user id cannot be read, the key counts as not correct instead of raising an
            // error.
            if (success == false)
            {
                return false;
            }

            var samLicenseBindingTypeValue = PersistClient.GetSamBindingType (userId);
            var samWsoLicenseBindingTypeValue = GetWsoLicenseBindingType (samLicenseBindingTypeValue);
            // Only an unbound SAM key is expected, which is why the binding info below carries an
            // empty hardware hash and serial number.
            Dus.Assert (samWsoLicenseBindingTypeValue == wsoLicenseBindingType.bindNone, "Unknown binding for the SAM keys: " + samLicenseBindingTypeValue);
            Dus.Trace2 ("No additional binding required");
            BindingInfo sBindingInfo = new BindingInfo {
                bindingType = samWsoLicenseBindingTypeValue,
                hardwareHash = string.Empty,
                serialNumber = string.Empty
            };

            string pIssuerName = "";
            // The issuer name is filled by reference but not used here; only a Correct result
            // gives true.
            bool retval = WibuMgr.CheckLicense (PersistClient.GetSamId (userId), sBindingInfo, ref pIssuerName) == LicenseResult.Correct;
            Dus.Trace2 ("Correct = " + retval);
            return retval;
        }
    }
}
