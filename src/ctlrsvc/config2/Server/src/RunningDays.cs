/*
 * Counts the days the system has been running and pushes each new count to observers. The
 * constructor first takes over the backup count when it is higher than the registry count, then
 * starts a day clock whose timer checks the date every two minutes and raises NewDay when it
 * changes. Each new day adds one to the persisted count and sends the result to every registered
 * observer, and each observer schedules the update on its own active object.
 */
using System.Collections.Generic;

using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;
using Ixvera.IFace.AO;

namespace Ixvera.Ctlrsvc.Config2 {
    public class RunningDays {
        private readonly PersistClient mPersistClient;
        /// <summary>
        /// The observer list lives inside the active object and is read or changed only while
        /// holding a lock from mActiveObject.Lock.
        /// </summary>
        private readonly Outer<List<RunningDaysObserver>> mOuterRunningDaysObservers;
        private readonly IActiveObject mActiveObject = ActiveObjectFactory.CreateActiveObject ();
        private DayClock clock;
         public RunningDays () {
            mOuterRunningDaysObservers = mActiveObject.CreateOuter (new List<RunningDaysObserver> ());
            mPersistClient = ConfigServer.Instance.GetPersistClient ();

            // CR 68: 
            // If the given back-up value of the running days is higher than the
            // one from the registry back-up that means that the the computing
            // system's technical stuff and registry has been replaced (either by  new or
            // other). In that case we will continue at the value of the back-up value
            // (so then the back-up will be leading for the running days).
            int runningDaysBackup = mPersistClient.GetRunningDaysNoBackUp ();
            int runningDaysRegistry = mPersistClient.GetRunningDays ();

            // For example, backup 500 and registry 120 sets the registry to 500; a backup of 100
            // would leave the registry at 120.
            if (runningDaysBackup > runningDaysRegistry) {
                mPersistClient.SetRunningDays (runningDaysBackup);
            }

            clock = new DayClock ();
            clock.NewDay += OnNewDay;
        }

        public void Stop () {
            // Only the clock is stopped; registered observers stay in the list.
            clock.Stop ();
        }

        private void OnNewDay (object sender, System.EventArgs e) {
            Dus.Trace2 ("New day has arrived");
            // Read, add one, write back: a stored 41 becomes 42, and 42 is sent to each observer.
            int daycount = mPersistClient.GetRunningDays () + 1;
            mPersistClient.SetRunningDays (daycount);
            using (IActiveLock activeLock = mActiveObject.Lock ()) {
                mOuterRunningDaysObservers.Get (activeLock).ForEach (o => o.SendUpdate (daycount));
            }
        }

        public void RegisterRunningDaysObserver (RunningDaysObserver observer) {
            Dus.Trace2 ("");
            using (IActiveLock activeLock = mActiveObject.Lock ()) {
                mOuterRunningDaysObservers.Get (activeLock).Add (observer);
            }
            // The current count is sent right after registering, outside the lock, so a new
            // observer has a value without waiting for the next day.
            observer.SendUpdate (mPersistClient.GetRunningDays ());
        }

        public void ClearRunningDaysObservers () {
            Dus.Trace2 ("");
            using (IActiveLock activeLock = mActiveObject.Lock ()) {
                mOuterRunningDaysObservers.Get (activeLock).Clear ();
            }
        }
    }

    class DayClock {
        public event System.EventHandler NewDay;
        /// <summary>
        /// 120 * 1000 milliseconds is two minutes, so a date change is noticed up to two minutes
        /// late.
        /// </summary>
        private readonly System.Timers.Timer _timer = new System.Timers.Timer (120 * 1000);
        /// <summary>
        /// Starts at today's date, so ticks on the same day raise nothing.
        /// </summary>
        private System.DateTime _yesturday = System.DateTime.Today;

        public DayClock () {
            _timer.Elapsed += Timer_Elapsed;
            _timer.Start ();
        }

        public void Stop()
        {
            _timer.Stop ();
            _timer.Dispose ();
        }

        private void Timer_Elapsed (object sender, System.Timers.ElapsedEventArgs e) {
            // Compares dates instead of counting hours, so a jump of several days still raises
            // NewDay once and adds only one day.
            if (_yesturday != System.DateTime.Today) {
                NewDay?.Invoke (this, System.EventArgs.Empty);
                _yesturday = System.DateTime.Today;
            }
        }
    }

    public class RunningDaysObserver {
        private IRunningDaysNotifications mRunningDaysNotifications;
        private readonly IActiveObject mActiveObject;

        public RunningDaysObserver (IRunningDaysNotifications runningDaysNotifications, IActiveObject activeObject) {
            mRunningDaysNotifications = runningDaysNotifications;
            mActiveObject = activeObject;
        }

        public void SendUpdate (int runningDays) {
            // The update runs on the observer's active object rather than on the timer thread or
            // the thread that registered it.
            mActiveObject.Schedule (() => {
                Dus.Trace2 ("Updating observer");
                mRunningDaysNotifications.RunningDaysUpdated (runningDays);
            });
        }
    }

}
