/*
 * Runs a save about once a minute on a System.Timers thread pool thread and raises Saving before
 * each save and Saved after it. The save uses the registered action when one is set and otherwise
 * the registered ISave object, and either can be replaced at any time. Start and Stop set a
 * volatile flag that each tick checks, so a tick that still arrives after Stop does nothing.
 */
using System;
using System.Timers;

namespace ElreVel.Utilities
{
    public interface ISave
    {
        void Save();
    }

    public class AutosaveTimer
    {
        private Timer _timer = new Timer();
        private ISave _saveObject;
        private volatile bool _requestStop = false;
        private Action saveAction;

        public event EventHandler Saving;
        public event EventHandler Saved;

        public AutosaveTimer()
        {
            // One minute is 60000 milliseconds between ticks.
            _timer.Interval = TimeSpan.FromMinutes(1).TotalMilliseconds;
            _timer.Elapsed += OnTimerElapsed;
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs args)
        {
            if (!_requestStop)
            {
                Saving?.Invoke(this, new EventArgs());
                // This runs on the timer thread, so saveAction must not touch UI controls
                // directly. Without a save action the save object is saved.
                if (saveAction != null) saveAction();
                else _saveObject?.Save();
                _timer.Start();
                Saved?.Invoke(this, new EventArgs());
            }
        }

        public void UpdateSaveObject(ISave newObject)
        {
            _saveObject = newObject;
        }

        public void UpdateSaveAction(Action newSaveAction)
        {
            saveAction = newSaveAction;
        }

        public void Stop()
        {
            _requestStop = true;
            _timer.Stop();
        }

        public void Start()
        {
            _requestStop = false;
            _timer.Start();
        }
    }
}
