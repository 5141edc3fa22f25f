using System;
using Ixvera.IFace.Pri2;
using Ixvera.IFace.Systemconfig;
using Xunit;

namespace Config2.Tests
{
	/// <summary>Boots the service once, as the start does, and connects a client to it; shuts it down at the end.</summary>
	public class ServiceFixture : IDisposable
	{
		public Pri2Runner Runner { get; } = Ixvera.Pri2Host.Program.Boot();

		public IServerSession Session { get; } = SystemConfigConnector.Connect().RegisterClient("Config2.Tests");

		public void Dispose()
		{
			Runner.RunTo(Phase.Terminate);
		}
	}

	[CollectionDefinition("service")]
	public class ServiceCollection : ICollectionFixture<ServiceFixture> { }
}
