/*
 * Checks the shared service after boot: its runner has confirmed the Start phase, the controller
 * reports the Seneca family at the 110 product, and with nothing licensed both licensed speeds sit
 * at the base 60 ppm under CodeMeter licensing.
 */
using Ixvera.IFace.Pri2;
using Ixvera.IFace.Systemconfig;
using Xunit;

namespace Config2.Tests
{
	[Collection("service")]
	public class BootTests
	{
		private readonly ServiceFixture mService;

		public BootTests(ServiceFixture service) { mService = service; }

		[Fact]
		public void BootsTheShippedPrinterToStartAtItsBaseSpeed()
		{
			Assert.Equal(Phase.Start, mService.Runner.Confirmed);
			var controller = mService.Session.GetControllerConfiguration();
			Assert.Equal(FamilyType.FamilyTypeSeneca, controller.GetFamilyType());
			Assert.Equal(ProductName.SenecaSpeed110, controller.GetProductName());
			Assert.Equal("varioPRINT 110", controller.GetProductPresentationName());
			var licences = mService.Session.GetLicenseConfiguration();
			Assert.Equal(60, licences.GetLicensedSpeedSimplexPpm());
			Assert.Equal(60, licences.GetLicensedSpeedDuplexPpm());
			Assert.Equal(LicenseType.CODEMETER, licences.GetLicenseType());
		}
	}
}
