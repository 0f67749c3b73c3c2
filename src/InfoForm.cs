using System;
using System.Windows.Forms;

namespace VyrobniProcesy
{
    /// <summary>
    /// A modal message for the worker. It also closes by itself, because the idle logout and the
    /// countdowns show it with nobody at the terminal.
    /// </summary>
    public partial class InfoForm : Form
    {
        private const int SHOW_TIME = 3000;

        public InfoForm(string message)
        {
            InitializeComponent();
            messageLabel.Text = message;
            closeTimer.Interval = SHOW_TIME;
            closeTimer.Start();
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void closeTimer_Tick(object sender, EventArgs e)
        {
            closeTimer.Stop();
            Close();
        }
    }
}
