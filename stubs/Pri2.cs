// Stand-in for the maker's process framework Ixvera.IFace.Pri2: a module's phases, each confirmed
// by Confirm<Phase>(), and a runner that calls them in order, each after the previous one is confirmed.
using System;
using System.Threading;

namespace Ixvera.IFace.Pri2
{
	public enum Phase { Init, InfraRegister, Connect, Prepare, Start, Stop, Disconnect, Terminate }

	public abstract class Module
	{
		private readonly SemaphoreSlim mConfirmed = new SemaphoreSlim(0);
		private Phase mPhase;

		protected virtual void Init() { ConfirmInit(); }
		protected virtual void InfraRegister() { ConfirmInfraRegister(); }
		protected virtual void Connect() { ConfirmConnect(); }
		protected virtual void Prepare() { ConfirmPrepare(); }
		protected virtual void Start() { ConfirmStart(); }
		protected virtual void Stop() { ConfirmStop(); }
		protected virtual void Disconnect() { ConfirmDisconnect(); }
		protected virtual void Terminate() { ConfirmTerminate(); }

		protected void ConfirmInit() { Confirm(Phase.Init); }
		protected void ConfirmInfraRegister() { Confirm(Phase.InfraRegister); }
		protected void ConfirmConnect() { Confirm(Phase.Connect); }
		protected void ConfirmPrepare() { Confirm(Phase.Prepare); }
		protected void ConfirmStart() { Confirm(Phase.Start); }
		protected void ConfirmStop() { Confirm(Phase.Stop); }
		protected void ConfirmDisconnect() { Confirm(Phase.Disconnect); }
		protected void ConfirmTerminate() { Confirm(Phase.Terminate); }

		private void Confirm(Phase phase)
		{
			if (phase != mPhase)
			{
				throw new InvalidOperationException("Confirm" + phase + " during phase " + mPhase);
			}
			mConfirmed.Release();
		}

		internal void RunPhase(Phase phase)
		{
			mPhase = phase;
			Action[] phases = { Init, InfraRegister, Connect, Prepare, Start, Stop, Disconnect, Terminate };
			phases[(int)phase]();
			mConfirmed.Wait();
		}
	}

	public class Pri2Runner
	{
		private readonly Module mModule;

		public Pri2Runner(Module module) { mModule = module; }

		/// <summary>The last phase that was confirmed, or null before Init.</summary>
		public Phase? Confirmed { get; private set; }

		/// <summary>Runs the phases after the last confirmed one, up to and including <paramref name="last"/>.</summary>
		public void RunTo(Phase last)
		{
			for (Phase phase = Confirmed.HasValue ? Confirmed.Value + 1 : Phase.Init; phase <= last; phase++)
			{
				Console.Error.WriteLine("[PRI2] phase " + phase);
				mModule.RunPhase(phase);
				Confirmed = phase;
			}
		}
	}
}
