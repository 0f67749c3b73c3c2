using System;
using System.Threading;
using System.Windows.Forms;

namespace VyrobniProcesy
{
    /// <summary>
    /// Counts a period down in 100 steps on its own thread, calls the screen's work after each step and
    /// raises WorkerDone at the end, unless it is asked to stop first.
    /// </summary>
    public class BackgroundWorker
    {
        private const int STEPS = 100;

        public delegate void WorkDelegate();

        public event EventHandler WorkerDone;

        private int _ms;
        private WorkDelegate _work;
        private Form _form;
        private volatile bool _stop;

        public BackgroundWorker(int ms, WorkDelegate work, Form form)
        {
            _ms = ms;
            _work = work;
            _form = form;
        }

        /// <summary>
        /// The thread body. The work goes to the form's thread with BeginInvoke, because the screens
        /// stop the worker and then Join it on that thread; WorkerDone is raised on this thread.
        /// </summary>
        public void DoWork()
        {
            for (int i = 0; i < STEPS; i++)
            {
                Thread.Sleep(_ms / STEPS);
                if (_stop)
                {
                    return;
                }
                _form.BeginInvoke(_work);
            }
            if (!_stop && WorkerDone != null)
            {
                WorkerDone(this, EventArgs.Empty);
            }
        }

        public void RequestStop()
        {
            _stop = true;
        }
    }
}
