/*
 * Exposes the controller's license queries and actions through the ILicenseConfig interface by
 * passing each call to one shared LicenseMonitor. Each call traces its name and then forwards.
 * Yes/no feature checks use the monitor's feature check, and the named page-description-language
 * checks use its PDL check. Speed, counter, product-code and container queries return the
 * monitor's cached or freshly read values. Observers are wrapped in LicenseObserver or
 * SpeedObserver before the monitor stores them. Container file creation reports its outcome
 * through callbacks on the supplied client instead of a return value.
 */
using System.Collections.Generic;
using Ixvera.IFace.Licenses;
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;


namespace Ixvera.Ctlrsvc.Config2
{
	public class LicenseConfig : ILicenseConfig
	{
		private readonly string mClientName;
		private LicenseMonitor mLicenseMonitor;

		/// <summary>
		/// Constructor of the LicenseConfig
		/// </summary>
		public LicenseConfig(string clientName)
		{
			Dus.Trace2("Constructor");
			mClientName = clientName;
			// The monitor is fetched once here, and every later call goes through this same
			// instance. Its caches are filled only by LicenseMonitor.Start, so queries made before
			// that return empty or unlicensed results.
			mLicenseMonitor = ConfigServer.Instance.GetLicenseMonitor();
		}

		/// <summary>
		/// The monitor takes its lock and picks base speeds by printer family, or by product name
		/// when the family has no entry. When the base license is held, it raises the result by
		/// each licensed speed upgrade in turn.
		/// </summary>
		int ILicenseConfig.GetLicensedSpeedDuplexPpm()
		{
			int speed = mLicenseMonitor.GetLicensedSpeed(true);
			Dus.Trace2("GetLicensedSpeedDuplexPpm is " + speed);
			return speed;
		}

		/// <summary>
		/// Same path as the duplex query with duplex false, so the simplex figure of the same
		/// settings entry is chosen.
		/// </summary>
		int ILicenseConfig.GetLicensedSpeedSimplexPpm()
		{
			int speed = mLicenseMonitor.GetLicensedSpeed(false);
			Dus.Trace2("GetLicensedSpeedSimplexPpm is " + speed);
			return speed;
		}

		/// <summary>
		/// The monitor's overview reports a feature as licensed only when the base license is also
		/// held. From its PDL entries it returns either the high-speed tiers or the low-speed
		/// tiers, never both.
		/// </summary>
		List<LicenseInfo> ILicenseConfig.GetLicenseOverview()
		{
			Dus.Trace2("GetLicenseOverview");
			return mLicenseMonitor.GetLicenseOverview();
		}

		#region Licensed interface methods

		/// <summary>
		/// Each IsFeatureLicensed call below is true only when BASE is licensed and the named entry
		/// exists in the cached feature overview and is licensed. A name missing from the overview
		/// gives false.
		/// </summary>
		bool ILicenseConfig.IsAccountingLicensed()
		{
			Dus.Trace2("IsAccountingLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.Accounting);
		}

		bool ILicenseConfig.IsAdvancedColorLicensed()
		{
			Dus.Trace2("IsAdvancedColorLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.AdvancedColor);
		}

		bool ILicenseConfig.IsAppeTrappingLicensed()
		{
			Dus.Trace2("IsAppeTrappingLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.AppeTrapping);
		}

		bool ILicenseConfig.IsBaseLicensed()
		{
			Dus.Trace2("IsBaseLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.Base);
		}

		bool ILicenseConfig.IsBlackSheetsLicensed()
		{
			Dus.Trace2("IsBlackSheetsLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.BlackSheets);
		}

		bool ILicenseConfig.IsCanonServiceInteroperabilityLicensed()
		{
			Dus.Trace2("IsCanonServiceInteroperabilityLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.CanonServiceInteroperability);
		}

		bool ILicenseConfig.IsColorScanningLicensed()
		{
			Dus.Trace2("IsColorScanningLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.ColorScanning);
		}

		bool ILicenseConfig.IsConfigurablePocLicensed()
		{
			Dus.Trace2("IsConfigurablePocLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.ConfigurablePoc);
		}

		bool ILicenseConfig.IsDocboxLicensed()
		{
			Dus.Trace2("IsDocboxLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.Docbox);
		}

		/// <summary>
		/// Routed to the monitor's PDL check, which resolves the name through its own switch to a
		/// speed-tier PDL license and ANDs the result with the base license. A name that switch
		/// does not list is reported with Dus.Fatal.
		/// </summary>
		bool ILicenseConfig.IsDpAppePdfLicensed()
		{
			Dus.Trace2("IsDpAppePdfLicensed");
			return mLicenseMonitor.IsPDLLicensed(LicenseName.DpAppePdf);
		}

		bool ILicenseConfig.IsDpPclLicensed()
		{
			Dus.Trace2("IsDpPclLicensed");
			return mLicenseMonitor.IsPDLLicensed(LicenseName.DpPcl);
		}

		bool ILicenseConfig.IsDpPpmlLicensed()
		{
			Dus.Trace2("IsDpPpmlLicensed");
			return mLicenseMonitor.IsPDLLicensed(LicenseName.DpPpml);
		}

		bool ILicenseConfig.IsDpPsLicensed()
		{
			Dus.Trace2("IsDpPsLicensed");
			return mLicenseMonitor.IsPDLLicensed(LicenseName.DpPs);
		}

		bool ILicenseConfig.IsDpXpsLicensed()
		{
			Dus.Trace2("IsDpXpsLicensed");
			return mLicenseMonitor.IsPDLLicensed(LicenseName.DpXps);
		}

		bool ILicenseConfig.IsTpIpdsLicensed()
		{
			Dus.Trace2("IsTpIpdsLicensed");
			return mLicenseMonitor.IsPDLLicensed(LicenseName.TpIpds);
		}

		bool ILicenseConfig.IsTpPclLicensed()
		{
			Dus.Trace2("IsTpPclLicensed");
			return mLicenseMonitor.IsPDLLicensed(LicenseName.TpPcl);
		}

		bool ILicenseConfig.IsDplinkLicensed()
		{
			Dus.Trace2("IsDplinkLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.Dplink);
		}

		bool ILicenseConfig.IsEcoModeLicensed()
		{
			Dus.Trace2("IsEcoModeLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.EcoMode);
		}

		bool ILicenseConfig.IsEshreddingLicensed()
		{
			Dus.Trace2("IsEshreddingLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.Eshredding);
		}

		bool ILicenseConfig.IsExtendedKomLicensed()
		{
			Dus.Trace2("IsExtendedKomLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.ExtendedKom);
		}

		bool ILicenseConfig.IsIntegrityCheckLicensed()
		{
			Dus.Trace2("IsIntegrityCheckLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.IntegrityCheck);
		}

		bool ILicenseConfig.IsTunableProcessLicensed()
		{
			Dus.Trace2("IsTunableProcessLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.TunableProcess);
		}

		bool ILicenseConfig.IsJapanesePsFontsLicensed()
		{
			Dus.Trace2("IsJapanesePsFontsLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.JapanesePsFonts);
		}

		bool ILicenseConfig.IsKodakTicketLicensed()
		{
			Dus.Trace2("IsKodakTicketLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.KodakTicket);
		}

		bool ILicenseConfig.IsKoreanPsFontsLicensed()
		{
			Dus.Trace2("IsKoreanPsFontsLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.KoreanPsFonts);
		}

		bool ILicenseConfig.IsMicrLicensed()
		{
			Dus.Trace2("IsMicrLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.Micr);
		}

		bool ILicenseConfig.IsMultipleQueuesLicensed()
		{
			Dus.Trace2("IsMultipleQueuesLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.MultipleQueues);
		}

		bool ILicenseConfig.IsPageProgrammingLicensed()
		{
			Dus.Trace2("IsPageProgrammingLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.PageProgramming);
		}

		bool ILicenseConfig.IsRegionCnLicensed()
		{
			Dus.Trace2("IsRegionCnLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.RegionCn);
		}

		bool ILicenseConfig.IsRegionKrLicensed()
		{
			Dus.Trace2("IsRegionKrLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.RegionKr);
		}

		bool ILicenseConfig.IsRemoteManagerLicensed()
		{
			Dus.Trace2("IsRemoteManagerLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.RemoteManager);
		}

		bool ILicenseConfig.IsRemoteMeterReadingLicensed()
		{
			Dus.Trace2("IsRemoteMeterReadingLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.RemoteMeterReading);
		}

		bool ILicenseConfig.IsRemoteServicesLicensed()
		{
			Dus.Trace2("IsRemoteServicesLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.RemoteServices);
		}

		bool ILicenseConfig.IsResetBillingCounterLicensed()
		{
			Dus.Trace2("IsResetBillingCounterLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.ResetBillingCounter);
		}

		bool ILicenseConfig.IsScanToFileLicensed()
		{
			Dus.Trace2("IsScanToFileLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.ScanToFile);
		}

		bool ILicenseConfig.IsScheduleLicensed()
		{
			Dus.Trace2("IsScheduleLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.Schedule);
		}

		bool ILicenseConfig.IsSimpleChinesePsFontsLicensed()
		{
			Dus.Trace2("IsSimpleChinesePsFontsLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.SimpleChinesePsFonts);
		}

		bool ILicenseConfig.IsStreamingLicensed()
		{
			Dus.Trace2("IsStreamingLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.Streaming);
		}

		/// <summary>
		/// This name is checked in the feature table, not through the PDL check used by the entries
		/// above.
		/// </summary>
		bool ILicenseConfig.IsTpIpdspdfLicensed()
		{
			Dus.Trace2("IsTpIpdspdfLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.TpIpdspdf);
		}

		bool ILicenseConfig.IsTraditionalChinesePsFontsLicensed()
		{
			Dus.Trace2("IsTraditionalChinesePsFontsLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.TraditionalChinesePsFonts);
		}

		/// <summary>
		/// Activate a license file
		/// </summary>
		/// <param name="licenseFile">The path to the license file to activate</param>
		/// <returns>Status of the operation</returns>
		LicenseInstallResult ILicenseConfig.SetLicenseFile(string licenseFile)
		{
			Dus.Trace2("SetLicenseFile");
			// The monitor briefly unsubscribes from license events during the install. On success
			// it marks the file as newly installed, so the next refresh sets newly gained licenses
			// to Inactive.
			return mLicenseMonitor.SetLicenseFile(licenseFile);
		}

		/// <summary>
		/// Get the remaining VolumePac counter
		/// </summary>
		/// <returns>The remaining VolumePac counter</returns>
		int ILicenseConfig.GetVolumePacCounter()
		{
			Dus.Trace2("GetVolumepacCounter");
			// Reads the live counter of the first VolumePac entry through the license abstraction,
			// not the cache. When VolumePac is not among the configured feature names, the monitor
			// returns 0.
			return mLicenseMonitor.GetCounterValue(LicenseName.VolumePac);
		}

		/// <summary>
		/// Is VolumePac licensed
		/// </summary>
		/// <returns>true if VolumePac is licensed otherwise false</returns>
		bool ILicenseConfig.IsVolumePacLicensed()
		{
			Dus.Trace2("IsVolumePacLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.VolumePac);
		}

		/// <summary>
		/// Is RollPlanner licensed
		/// </summary>
		/// <returns>true if RollPlanner is licensed otherwise false</returns>
		bool ILicenseConfig.IsRollPlannerLicensed()
		{
			Dus.Trace2("IsRollPlannerLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.RollPlanner);
		}

		/// <summary>
		/// Is Encrypted Disk licensed
		/// </summary>
		/// <returns>true if Encrypted Disk is licensed otherwise false</returns>
		bool ILicenseConfig.IsEncryptedDiskLicensed()
		{
			Dus.Trace2("IsEncryptedDiskLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.EncryptedDisk);
		}

		bool ILicenseConfig.IsPinCuringLicensed()
		{
			Dus.Trace2("IsPinCuringLicensed");
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.PinCuring);
		}

		/// <summary>
		/// Get the VolumePac product code from the license file
		/// </summary>
		/// <returns>The VolumePac product code if a VolumePac license is present in the license file,
		///	null otherwise</returns>
		string ILicenseConfig.GetVolumePacProductCode()
		{
			Dus.Trace2("GetVolumePacProductCode");
			// The monitor returns the product code of the first configured VolumePac entry, and
			// String.Empty when VolumePac is not a configured name.
			return mLicenseMonitor.GetProductCode(LicenseName.VolumePac);
		}

		/// <summary>
		/// Get the license container id from the license file
		/// </summary>
		/// <returns>The license container id if a context license is present in the license file,
		///	null otherwise</returns>
		string ILicenseConfig.GetLicenseContainerId()
		{
			Dus.Trace2("GetLicenseContainerId");
			// The monitor ignores the type argument and returns the first non-empty container id
			// found among the BASE license entries, or an empty string.
			return mLicenseMonitor.GetContainerId(SummaryFileType.ContextLicense);
		}
		/// <summary>
		/// Create all files used to retrieve the license container,
		/// and notify the client of the result
		/// </summary>
		/// <param name="folder">The folder where the container files should be created</param>
		/// <param name="client">The client to be notified</param>
		void ILicenseConfig.CreateContainerContextFiles(string folder, ICreateContainerContextFilesClient client)
		{
			Dus.Trace2("CreateContainerContextFiles");
			List<string> filePaths;
			// The monitor gives only a success flag, so a failure is always reported with
			// LicenseSummaryFileCreationResult.Unknown.
			if (mLicenseMonitor.GetContainerContextFiles(folder, out filePaths))
			{
				Dus.Trace2("Container files successfully created");
				client.ContainerContextFilesCreated(filePaths);
			}
			else
			{
				Dus.Trace2("Failed to create container files");
				client.ContainerContextFilesFailed(LicenseSummaryFileCreationResult.Unknown);
			}
		}

		/// <summary>
		/// Get the type of the license
		/// </summary>
		/// <returns>License type</returns>
		LicenseType ILicenseConfig.GetLicenseType()
		{
			return mLicenseMonitor.GetLicenseType();
		}

		/// <summary>
		/// Register a observer that will be notified upon changes in the license state
		/// </summary>
		/// <param name="observer">The observer to register</param>
		void ILicenseConfig.RegisterLicenseObserver(ILicenseNotifications observer)
		{
			// If the monitor has already started, the wrapped observer receives the full current
			// overview right after it is registered.
			mLicenseMonitor.RegisterLicenseObserver(new LicenseObserver(observer));
		}

		List<string> ILicenseConfig.GetAllFeatures()
		{
			// Lists features from the Features table that the monitor loaded at construction, not
			// the enum-keyed cache.
			return mLicenseMonitor.Features.GetFeatures();
		}

		public bool IsFeatureLicensed(string featureName)
		{
			// Checks the string-named Features table directly, so the monitor's enum-based
			// base-license AND is not applied here.
			return mLicenseMonitor.Features.IsFeatureLicensed(featureName);
		}

		bool ILicenseConfig.EnableLicenseForFeature(string featureName)
		{
			// Enabling maps to Features.RestoreLicense; the boolean result is passed back
			// unchanged.
			return mLicenseMonitor.Features.RestoreLicense(featureName);
		}

		bool ILicenseConfig.DisableLicenseForFeature(string featureName)
		{
			return mLicenseMonitor.Features.DisableLicense(featureName);
		}

		void ILicenseConfig.RegisterSpeedObserver(ISpeedNotifications observer)
		{
			// As with license observers, a started monitor sends the current simplex and duplex
			// speeds to the new observer at once.
			mLicenseMonitor.RegisterSpeedObserver(new SpeedObserver(observer));
		}

		void ILicenseConfig.CreateContainerSummaryFile(string folder, SummaryFileType type, ICreateContainerContextFilesClient client, OptionalString productCode, bool enforceUserInformationPresence)
		{
			Dus.Trace2();

			List<string> filePaths;
			// Any result other than Ok, including early exits such as BaseLicenseRequired or
			// DongleNotFound, is passed as-is to ContainerContextFilesFailed.
			var result = mLicenseMonitor.GetContainerSummaryFile(folder, out filePaths, type, productCode, enforceUserInformationPresence);
			if (result == LicenseSummaryFileCreationResult.Ok)
			{
				Dus.Trace2("Container summary file successfully created");
				client.ContainerContextFilesCreated(filePaths);
			}
			else
			{
				Dus.Trace2("Failed to create container summary file");
				client.ContainerContextFilesFailed(result);
			}
		}

		bool ILicenseConfig.IsMo7Licensed()
		{
			Dus.Trace2();
			return mLicenseMonitor.IsFeatureLicensed(LicenseName.Mo7Accounting);
		}

		string ILicenseConfig.GetContainerId(string productCode)
		{
			Dus.Trace2();
			bool baseLicensed = false;
			// The base state is read without the monitor lock. It decides whether dongles without
			// licenses may be accepted: an unlicensed base rejects them.
			if (mLicenseMonitor.IsBaseLicensedNoLock())
				baseLicensed = true;

			// License binding info is never used here, unlike the monitor method's default of
			// true.
			return mLicenseMonitor.GetContainerIdFromProductCode(productCode, false, baseLicensed);
		}

		#endregion
	}
}
