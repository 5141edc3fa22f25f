// Stand-in for the maker's licence library Ixvera.Proglibs.wso (Wibu/CodeMeter). It ALWAYS REFUSES:
// every licence is absent, installing a licence file fails, no dongle or container is found, counters
// are 0 and WaitForWibuEvents blocks. It reads no key, file, setting or date.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixvera.Proglibs.wso
{
	[Flags]
	public enum wsoLicenseBindingType
	{
		None = 1, SerialNumber = 2, HardwareHash = 4,
		bindNone = None, bindSerialNumber = SerialNumber, bindHardwareHash = HardwareHash,
	}

	public enum LicenseResult
	{
		LICENSE_RESULT_VALID_DEFAULT_SERVER, LICENSE_RESULT_ABSENT, LICENSE_RESULT_RESALE, LICENSE_RESULT_INVALID, Correct,
	}

	public enum LicenseInstallationResult
	{
		LICENSE_INSTALLATION_RESULT_APPLICABLE, LICENSE_INSTALLATION_RESULT_ERROR_IO, LICENSE_INSTALLATION_RESULT_INVALID,
		LICENSE_INSTALLATION_RESULT_INTERNAL_ERROR, LICENSE_INSTALLATION_RESULT_SUCCESS, LICENSE_INSTALLATION_RESULT_UNKNOWN,
		LICENSE_INSTALLATION_RESULT_VALIDATION_ERROR, LICENSE_INSTALLATION_RESULT_INVALID_FORMAT,
	}

	public enum ProductItemAccessResult { PRODUCT_ITEM_ACCESS_RESULT_SUCCESS, PRODUCT_ITEM_ACCESS_RESULT_FAILURE }

	public enum GetEmptyDonglesResult
	{
		GET_EMPTY_DONGLES_RESULT_SUCCESS, GET_EMPTY_DONGLES_RESULT_NOT_FOUND, GET_EMPTY_DONGLES_RESULT_ERROR_AMBIGUOUS,
		GET_EMPTY_DONGLES_RESULT_ERROR_MULTIPLE_EMPTY_DONGLES, GET_EMPTY_DONGLES_RESULT_SERIAL_NUMBER_NOT_DEFINED,
	}

	public class WibuEvent { }

	/// <summary>What a licence is bound to; updateBindingInfo refreshes it through the two delegates.</summary>
	public class BindingInfo
	{
		public wsoLicenseBindingType bindingType;
		public string hardwareHash;
		public string serialNumber;
		public Action updateHardwareHash;
		public Action updateSerialNumber;

		/// <summary>Refreshes the hardware hash and serial number; true when either changed.</summary>
		public bool updateBindingInfo()
		{
			string before = ToString();
			updateHardwareHash?.Invoke();
			updateSerialNumber?.Invoke();
			return before != ToString();
		}

		public override string ToString()
		{
			return bindingType + " hash=" + hardwareHash + " serial=" + serialNumber;
		}
	}

	public class LicenseInfo
	{
		public LicenseResult licenseResult;
		public string licenseNotice;
		public bool isCounterLicense;
		public bool isExpirableLicense;
		public int licenseCounterValue;
		public string userData;
		public DateTime licenseExpirationDate;
		public string licenseNumber;
		public string dongleId;
	}

	public class WibuLicenseManager
	{
		public void ListAllAvailableLicenses() { }

		public LicenseInfo GetLicenseInfo(int productCode, BindingInfo bindingInfo, bool acceptEmptyDongles = false)
		{
			return new LicenseInfo { licenseResult = LicenseResult.LICENSE_RESULT_ABSENT, licenseNumber = "", dongleId = "" };
		}

		public LicenseInstallationResult SetWibuLicense(string licenseFile)
		{
			return LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_INVALID;
		}

		public bool GetWibuContextFiles(string folder, string prefix) { return false; }

		public int GetLicenseCounterValue(int productCode, out bool result)
		{
			result = false;
			return 0;
		}

		/// <summary>Blocks: no licence event ever comes.</summary>
		public WibuEvent WaitForWibuEvents()
		{
			Thread.Sleep(Timeout.Infinite);
			return null;
		}

		public ProductItemAccessResult WriteToProductItemUserData(uint productCode, string userData)
		{
			return ProductItemAccessResult.PRODUCT_ITEM_ACCESS_RESULT_FAILURE;
		}

		public GetEmptyDonglesResult GetEmptyIxveraDonglesPresent(ref List<string> dongleIds)
		{
			return GetEmptyDonglesResult.GET_EMPTY_DONGLES_RESULT_NOT_FOUND;
		}

		public LicenseResult CheckLicense(int samId, BindingInfo bindingInfo, ref string issuerName)
		{
			return LicenseResult.LICENSE_RESULT_ABSENT;
		}
	}
}
