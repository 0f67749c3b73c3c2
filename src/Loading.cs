/*
 * Shows the chosen operation's order number, order name, operation name and state, and runs a
 * worker thread, given LOAD_TIME and UpdateProgressBar, that advances the progress bar. The
 * operation is recorded as started either when the worker raises WorkerDone, which End posts back
 * through BeginInvoke, or at once when the run button is pressed. The cancel button stops the
 * worker, sets Canceled and closes without writing anything. Closing waits in onClosing for the
 * worker thread to end, so the worker must be stopped or finished before Close.
 */
using System;

using System.Windows.Forms;
using System.IO.Ports;
using System.Data.SqlClient;
using System.Threading;
using System.Data;

namespace VyrobniProcesy
{
    public partial class Loading : Form
    {
        
        private const int LOAD_TIME = 10000;
        /// <summary>
        /// Set to true only by the cancel button, and before Close, so Operace can read it after
        /// ShowDialog returns to tell a cancel from a completed start.
        /// </summary>
        public bool Canceled { get; set; }
        private UserObject _user;
        private OperationStruct _opStruct;
        private BackgroundWorker _worker;
        private Thread _workerThread;

        public Loading(UserObject user, OperationStruct opStruct)
        {
            InitializeComponent();
            _user = user;
            _opStruct = opStruct;
            loadProgressBar.Value = 0;
            Closing += new System.ComponentModel.CancelEventHandler(onClosing);
            Canceled = false;
            // Hands this form's empty handler to the readers, so scans made while this screen is
            // open do nothing here; Operace passes its own handler again after a cancel.
            ReaderHelper.GetInstance().ResetReaders(sp_DataReceived);
            statusLabel.Text = "Uživatel: " + _user.UserName;
            infoLabel.Text = "Číslo zak: " + opStruct.CisloZakazky + "\nNázev zak: " + opStruct.NazevZakazky + "\nNázev operace: " + opStruct.Name + "\nStav operace: " + opStruct.Stav;
        }



        

        private void sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
        }

        private void clockChange(object sender, EventArgs e)
        {
            timeLabel.Text = Time.GetInstance().ActTime.Hours.ToString("D2") + ":" + Time.GetInstance().ActTime.Minutes.ToString("D2");
        }

        /// <summary>
        /// Callback given to the worker; each call moves the bar one step.
        /// </summary>
        public void UpdateProgressBar()
        {
            loadProgressBar.Value = loadProgressBar.Value + 1;
        }

        private void Loading_Load(object sender, EventArgs e)
        {
            TopMost = true;
            MaximizeBox = true;
            _worker = new BackgroundWorker(LOAD_TIME, UpdateProgressBar, this);
            _worker.WorkerDone += End;
            // The worker runs on its own thread, which is kept so onClosing can Join it.
            _workerThread = new Thread(_worker.DoWork);
            _workerThread.Start();

            timeLabel.Text = Time.GetInstance(clockChange).ActTime.Hours.ToString("D2") + ":" + Time.GetInstance().ActTime.Minutes.ToString("D2");
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            _worker.RequestStop();
            InfoForm info = new InfoForm("Operace zrušena.");
            info.ShowDialog();

            // Set after the dialog closes but before Close, so the caller sees it once its
            // ShowDialog returns.
            Canceled = true;
            Close();
        }

        private void runBtn_Click(object sender, EventArgs e)
        {
            // Stops the countdown and writes the record at once instead of waiting for WorkerDone.
            _worker.RequestStop();
            RunOperation();
        }

        private void onClosing(object sender, EventArgs e)
        {
            // Blocks the UI thread until the worker thread ends; both button paths call
            // RequestStop first and End runs after the worker is done.
            _workerThread.Join();
        }

        private void End(object sender, EventArgs e)
        {
           
            // Posting through BeginInvoke makes RunOperation, which shows a dialog and closes the
            // form, run on the UI thread whichever thread raised WorkerDone.
            BeginInvoke(new Action(RunOperation));
        }

        private void RunOperation()
        {
            // The record is written before the success message, so the message appears only after
            // SqlHelper.Query returns.
            InsertOperation();
            InfoForm info = new InfoForm("Změna úspěšně provedena.\nOdhlašování...");
            info.ShowDialog();
            Close();
        }

        private void InsertOperation()
        {
            SqlParameter[] sparams = new SqlParameter[1];
            sparams[0] = new SqlParameter();
            sparams[0].ParameterName = "@RefAg";
            sparams[0].Value = _opStruct.IdProcesu;

            int orderFld = 1;
            // Next position within the process: the highest existing vOrderFld plus one, or 1 when
            // there are none because MAX gives NULL and ISNULL falls back; rows 1, 2 and 3 give 4.
            DataTable dataTableOrderFld = SqlHelper.Query("SELECT ISNULL((SELECT MAX(vOrderFld) FROM VtbProdProcpolView WHERE vRefAg=@RefAg)+1,1)", sparams);
            // On a null or empty result orderFld keeps its default of 1.
            if (dataTableOrderFld != null && dataTableOrderFld.Rows.Count != 0)
            {
                orderFld = (int)dataTableOrderFld.Rows[0][0];
            }
            
            // Start date comes from GETDATE() and start time from style 8 of CONVERT, which is
            // hh:mi:ss; the result is fixed to 1 with its text from convertIntToStav.
            string VtbProdProcPolInsert = "INSERT INTO VTbProdProcpol(RefAg, RefVPrWorker, VPrOperationId, VPrOperationCode, VPrOperationName, VPrStartDate, VPrStartTime, RefVPrResult, OrderFld, VPrResultText) "+
                                          "VALUES(@RefAg, @Worker, @OperationId, @OperationCode, @OperationName, GETDATE(), convert(varchar(10),getdate(),8), @Result, @OrderFld, @ResultText);";

            SqlParameter[] insertParams = new SqlParameter[]
            {
                new SqlParameter("@RefAg", _opStruct.IdProcesu),
                new SqlParameter("@Worker", (object)_user.Const ?? DBNull.Value),
                new SqlParameter("@OperationId", _opStruct.Id),
                new SqlParameter("@OperationCode", _opStruct.Code ?? string.Empty),
                new SqlParameter("@OperationName", _opStruct.Name ?? string.Empty),
                new SqlParameter("@Result", 1),
                new SqlParameter("@OrderFld", orderFld),
                new SqlParameter("@ResultText", convertIntToStav(1))
            };

            SqlHelper.Query(VtbProdProcPolInsert, insertParams);
        }

        /// <summary>
        /// Maps a result code to its Czech state text: 20, 10, 5 and 1 each have a text, any other
        /// code gives an empty string.
        /// </summary>
        private string convertIntToStav(int stavConst)
        {
            switch (stavConst)
            {
                case 20:
                    return "Ukončeno";
                case 10:
                    return "Přerušeno";
                case 5:
                    return "Neplánovaně přerušeno";
                case 1:
                    return "Probíhá";
                default:
                    return string.Empty;
            }
        }
    }
}
