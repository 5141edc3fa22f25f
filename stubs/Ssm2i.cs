// Stand-in for the maker's system-mode server (Ixvera.IFace.Ssm2i), in process: clients register,
// register for system modes and ask for a shutdown; a shutdown request is traced and recorded (the
// real server restarts the machine); ChangeSystemMode tells the registered clients of a new mode.
using System;
using System.Collections.Generic;

namespace Ixvera.IFace.Ssm2i
{
	public enum SystemMode { Normal, SDS }

	public enum ShutdownMode { ShutdownModeRestartNoConfirm }

	public interface ISystemModeClient
	{
		void PrepareModuleMode(SystemMode moduleMode);
		void SystemModeChanged(SystemMode systemMode);
	}

	public interface ISystemModeServer
	{
		void ModuleModePrepared(SystemMode moduleMode);
	}

	public interface IServerSession
	{
		void ShutdownRequest(ShutdownMode mode);
		void UnregisterClient();
		ISystemModeServer RegisterSystemMode(ISystemModeClient client);
	}

	public interface ISsmManager
	{
		IServerSession RegisterClient(string clientName);
	}

	public static class SsmManagerConnector
	{
		public static SsmManager Manager { get; } = new SsmManager();

		public static ISsmManager Connect()
		{
			return Manager;
		}
	}

	public class SsmManager : ISsmManager, ISystemModeServer
	{
		private readonly List<ISystemModeClient> mSystemModeClients = new List<ISystemModeClient>();

		public List<ShutdownMode> ShutdownRequests { get; } = new List<ShutdownMode>();

		public IServerSession RegisterClient(string clientName)
		{
			return new Session(this, clientName);
		}

		public void ModuleModePrepared(SystemMode moduleMode)
		{
			Console.Error.WriteLine("[SSM] module mode prepared: " + moduleMode);
		}

		/// <summary>Tells every client registered for system modes that the system is now in the given mode.</summary>
		public void ChangeSystemMode(SystemMode systemMode)
		{
			List<ISystemModeClient> clients;
			lock (mSystemModeClients)
			{
				clients = new List<ISystemModeClient>(mSystemModeClients);
			}
			clients.ForEach(c => c.SystemModeChanged(systemMode));
		}

		private class Session : IServerSession
		{
			private readonly SsmManager mManager;
			private readonly string mClientName;
			private ISystemModeClient mClient;

			public Session(SsmManager manager, string clientName)
			{
				mManager = manager;
				mClientName = clientName;
			}

			public void ShutdownRequest(ShutdownMode mode)
			{
				Console.Error.WriteLine("[SSM] " + mClientName + " requests shutdown: " + mode);
				lock (mManager.ShutdownRequests)
				{
					mManager.ShutdownRequests.Add(mode);
				}
			}

			public ISystemModeServer RegisterSystemMode(ISystemModeClient client)
			{
				mClient = client;
				lock (mManager.mSystemModeClients)
				{
					mManager.mSystemModeClients.Add(client);
				}
				return mManager;
			}

			public void UnregisterClient()
			{
				lock (mManager.mSystemModeClients)
				{
					mManager.mSystemModeClients.Remove(mClient);
				}
			}
		}
	}
}
