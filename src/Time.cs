/*
 * Keeps one Windows Forms timer that ticks each second. When the current minute differs from the
 * minute last seen, it calls the one handler set most recently through GetInstance(handler).
 * Screens read the clock text from ActTime. Only one handler is held, so a new screen's handler
 * replaces the previous one's.
 */
using System;
using System.Windows.Forms;

namespace VyrobniProcesy
{
    /// <summary>
    /// The clock of the screens' corner: it calls the handler of the screen that asked for it last
    /// whenever the minute changes.
    /// </summary>
    public class Time
    {
        private static Time _instance;

        private Timer _timer = new Timer();
        private EventHandler _handler;
        /// <summary>
        /// Taken when the instance is built, so the first call comes at the next minute change, not
        /// at once. For example, built at 10:05:40, the first call comes near 10:06:00.
        /// </summary>
        private int _minute = DateTime.Now.Minute;

        public TimeSpan ActTime
        {
            get { return DateTime.Now.TimeOfDay; }
        }

        private Time()
        {
            // With a one-second interval, a call can come up to about a second after the minute
            // changes.
            _timer.Interval = 1000;
            _timer.Tick += timer_Tick;
            _timer.Start();
        }

        public static Time GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Time();
            }
            return _instance;
        }

        /// <summary>
        /// Creates the instance if needed, then replaces whatever handler was held. Passing null
        /// stops the calls.
        /// </summary>
        public static Time GetInstance(EventHandler handler)
        {
            GetInstance()._handler = handler;
            return _instance;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (DateTime.Now.Minute != _minute)
            {
                _minute = DateTime.Now.Minute;
                if (_handler != null)
                {
                    _handler(this, EventArgs.Empty);
                }
            }
        }
    }
}
