/*
 * Adapts the Module lifecycle to the ConfigServer singleton. Each phase override traces the call,
 * forwards to the matching OnPri2 handler, then confirms the phase to the base class. Confirmation
 * therefore waits until the handler returns and is skipped if it throws.
 */
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;

namespace Ixvera.Ctlrsvc.Config2
{
	using Ixvera.IFace.Pri2;

	public class ConfigModule : Module
	{
		private ConfigServer mConfigServer;

		public ConfigModule()
		{
			Dus.Trace2();
		}

		protected override void Init()
		{
			Dus.Trace2();
			// Init must run before any other phase, since it alone sets mConfigServer.
			// Registration with SystemConfigConnector happens before OnPri2Init.
			mConfigServer = ConfigServer.Instance;
			SystemConfigConnector.RegisterServer(mConfigServer);
			mConfigServer.OnPri2Init();
			base.ConfirmInit();
		}

		protected override void InfraRegister()
		{
			Dus.Trace2();
			mConfigServer.OnPri2InfraRegister();
			base.ConfirmInfraRegister();
		}

		protected override void Connect()
		{
			Dus.Trace2();
			mConfigServer.OnPri2Connect();
			base.ConfirmConnect();
		}

		protected override void Prepare()
		{
			Dus.Trace2();
			mConfigServer.OnPri2Prepare();
			base.ConfirmPrepare();
		}

		protected override void Start()
		{
			Dus.Trace2();
			mConfigServer.OnPri2Start();
			base.ConfirmStart();
		}

		protected override void Stop()
		{
			Dus.Trace2();
			mConfigServer.OnPri2Stop();
			base.ConfirmStop();
		}

		protected override void Disconnect()
		{
			Dus.Trace2();
			mConfigServer.OnPri2Disconnect();
			base.ConfirmDisconnect();
		}

		protected override void Terminate()
		{
			Dus.Trace2();
			mConfigServer.OnPri2Terminate();
			base.ConfirmTerminate();
		}
	}
}
