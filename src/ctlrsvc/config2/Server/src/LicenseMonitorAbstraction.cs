using System;
using System.Collections.Generic;
using System.Linq;
using Ixvera.Proglibs.Dus;
using Ixvera.IFace.Systemconfig;

namespace Ixvera.Ctlrsvc.Config2
{
	/// <summary>
	/// Abstraction for licenseMonitor (predecessor of licenseService after AO removal)
	/// </summary>
	public abstract class LicenseMonitorAbstraction
	{
		/// <summary>
		/// Returns whether the feature is valid. As with any C# out parameter, every override must
		/// assign all of them before returning.
		/// </summary>
		public abstract bool GetValidFeature(FeatureInfo featureInfo, out bool errorDetected,
			out string serialNumber, out string noticeText, out long daysLeft, out bool isCounter,
			out bool isExpirable, out int counterValue, out LicenseActivationState userData);

		public abstract Ixvera.IFace.Systemconfig.LicenseInstallResult SetLicenseFile(string licenseFile);

		/// <summary>
		/// Because this member is internal abstract, it can only be overridden inside this
		/// assembly, so every concrete subclass must live here too.
		/// </summary>
		internal abstract bool LicenseFileExists();

		public abstract bool GetContextFiles(string folder, out List<string> fileList);

		public abstract string GetContainerId(FeatureInfo featureInfo);

		public abstract int GetCounterValue(FeatureInfo productFeatureInfo);

		public abstract string GetBindingString();

		public abstract void WaitForLicenseEvents();

		public abstract bool SetLicenseActivationState(FeatureInfo featureInfo, LicenseActivationState activationState);

		public abstract bool IsLicenseDonglePresent(FeatureInfo featureInfo);

		/// <summary>
		/// Declared abstract, so each subclass supplies its own storage and add/remove handling for
		/// subscribers.
		/// </summary>
		public abstract event EventHandler OnLicenseEvent;

		public abstract bool UpdateBindingString();

		/// <summary>
		/// Gets empty containers which are not initialized.
		/// </summary>
		public abstract bool GetEmptyContainers(out List<string> dongleIDs);

		// FB #189995: to return not existing license feature info
		public abstract void GetLicenseNumberFromLicense(FeatureInfo featureInfo, out string licenseNumber);

		/// <summary>
		/// Gets dongle by product code. Optionally filters that dongle by license binding information
		/// from config and depends on bool value in input or not. Optionally accepts empty dongles.
		/// </summary>
		/// <remarks>
		/// LicenseServiceProxy: no client code
		/// LicenseCsharp: ConfigServer to determine empty license containers.
		/// </remarks>
		public abstract string GetContainerIdFromProductCode(string productCode, bool useLicenseBindingInfo = true,
			bool acceptEmptyDongles = true);

		/// <summary>
		/// This is a nested delegate type; from outside it is referenced as
		/// LicenseMonitorAbstraction.UpdateLicenses.
		/// </summary>
		public delegate void UpdateLicenses();

	}
}
