// Stand-in for the maker's active-object library Ixvera.IFace.AO: an active object is one worker
// thread that runs scheduled actions in order; Lock() takes a re-entrant lock that the worker also
// holds while it runs an action.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Ixvera.IFace.AO
{
	public interface IActiveLock : IDisposable { }

	public interface IActiveObject
	{
		void Schedule(Action action);
		IActiveLock Lock();
		Inner<T> CreateInner<T>(T value);
		Outer<T> CreateOuter<T>(T value);
	}

	public class Inner<T>
	{
		internal Inner(T value) { Value = value; }
		public T Value { get; }
	}

	public class Outer<T>
	{
		private T mValue;
		internal Outer(T value) { mValue = value; }
		public T Get(IActiveLock activeLock) { return mValue; }
		public void Set(IActiveLock activeLock, T value) { mValue = value; }
	}

	public static class ActiveObjectFactory
	{
		public static IActiveObject CreateActiveObject() { return new ActiveObject(); }

		private class ActiveObject : IActiveObject
		{
			private readonly object mSync = new object();
			private readonly BlockingCollection<Action> mQueue = new BlockingCollection<Action>();

			public ActiveObject()
			{
				new Thread(Run) { IsBackground = true, Name = "ActiveObject" }.Start();
			}

			private void Run()
			{
				foreach (Action action in mQueue.GetConsumingEnumerable())
				{
					lock (mSync)
					{
						try
						{
							action();
						}
						catch (Exception e)
						{
							Console.Error.WriteLine("[ACTIVEOBJECT] scheduled action failed: " + e);
						}
					}
				}
			}

			public void Schedule(Action action) { mQueue.Add(action); }

			public IActiveLock Lock()
			{
				Monitor.Enter(mSync);
				return new ActiveLock(mSync);
			}

			public Inner<T> CreateInner<T>(T value) { return new Inner<T>(value); }
			public Outer<T> CreateOuter<T>(T value) { return new Outer<T>(value); }
		}

		private class ActiveLock : IActiveLock
		{
			private object mSync;
			public ActiveLock(object sync) { mSync = sync; }

			public void Dispose()
			{
				if (mSync != null)
				{
					Monitor.Exit(mSync);
					mSync = null;
				}
			}
		}
	}
}
