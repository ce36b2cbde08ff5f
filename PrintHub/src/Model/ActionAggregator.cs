using System;
using System.Timers;
using PrintHub.Model.Wrappers.Modules;

namespace PrintHub.Model
{
    /// <summary>
    /// Holds the last value the user entered and hands it to the action once the user has been
    /// quiet for a moment, so a run of quick edits sends one command.
    /// </summary>
    public class ActionAggregator<T> : IEditValues where T : struct
    {
        private readonly Action<T> _action;
        private readonly Timer _timer;
        private readonly object _lock = new object();
        private T? _lastValue;

        /// <param name="action">Sends a value</param>
        /// <param name="quietMilliseconds">How long no edit must come before the value is sent</param>
        public ActionAggregator(Action<T> action, double quietMilliseconds = 1000)
        {
            _action = action;
            _timer = new Timer(quietMilliseconds) { AutoReset = false };
            _timer.Elapsed += (sender, args) => Send();
        }

        public event EventHandler IsEditingChanged;

        public bool IsEditing => LastValue != null;

        /// <summary>
        /// The edit not yet sent, or null.
        /// </summary>
        public T? LastValue
        {
            get { lock (_lock) return _lastValue; }
            set
            {
                lock (_lock)
                {
                    _lastValue = value;
                    _timer.Stop();
                    if (value != null) _timer.Start();
                }
                IsEditingChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Send()
        {
            T? value;
            lock (_lock)
            {
                value = _lastValue;
                if (value == null) return;
            }
            _action(value.Value);
            lock (_lock)
            {
                // A newer edit that came while sending stays pending.
                if (Equals(_lastValue, value) && !_timer.Enabled) _lastValue = null;
            }
            IsEditingChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
