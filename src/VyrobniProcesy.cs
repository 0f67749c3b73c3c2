/*
 * A full-screen form for finishing a production operation, plus the shared SQL helper it writes
 * through. On load it starts a worker on its own thread that ticks the progress bar, reads the
 * operation's details and shows them with a clock. Each button, or the worker's WorkerDone event,
 * stops the worker, writes a result code (20, 10 or 5) to the operation row, shows a message
 * dialog and closes the form, and closing waits for the worker thread. SqlHelper keeps one static
 * connection for every caller; Query and updateQuery close it after a successful command, so the
 * next call opens a fresh one through Connect.
 */
using System;
using System.Data.SqlClient;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace VyrobniProcesy
{
    public class ProbihajiciOperace : Form
    {
        /// <summary>
        /// Timing passed to the worker in the Load handler.
        /// </summary>
        private const int LOAD_TIME = 10000;

        private UserWorkStruct _work;
        private UserObject _user;
        private OperationStruct _operation;
        private BackgroundWorker _worker;
        /// <summary>
        /// Thread running _worker.DoWork; onClosing joins it, so the worker must have been asked to
        /// stop before the form closes.
        /// </summary>
        private Thread _workerThread;

        private System.ComponentModel.IContainer components = null;
        private Button logoutBtn;
        private Label infoLabel;
        private Panel panel1;
        private ProgressBar loadProgressBar;
        private Label statusLabel;
        private Label label2;
        private Button prerBtn;
        private Button nPrerBtn;
        private Button endBtn;
        private Label timeLabel;

        public ProbihajiciOperace(UserObject user, UserWorkStruct work)
        {
            InitializeComponent();
            _user = user;
            _work = work;
            loadProgressBar.Value = 0;

            this.Closing += onClosing;

            // Re-registers the serial readers with a handler that does nothing, so barcode input
            // received while this form is open is ignored.
            ReaderHelper.GetInstance().ResetReaders(new SerialDataReceivedEventHandler(sp_DataReceived));  
        }

        private void sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
        }

        /// <summary>
        /// Called through the worker's delegate; each call adds one, and Maximum keeps its default
        /// of 100, so the bar is full after 100 calls.
        /// </summary>
        public void UpdateProgressBar()
        {
            loadProgressBar.Value = loadProgressBar.Value + 1;
        }

        private void logoutBtn_Click(object sender, EventArgs e)
        {
            _worker.RequestStop();
            InfoForm info = new InfoForm("Odhlašování...");
            info.ShowDialog();
            this.Close();
        }

        /// <summary>
        /// Blocks closing until the worker thread has ended; every button path calls RequestStop
        /// before Close for this reason.
        /// </summary>
        private void onClosing(object sender, EventArgs e)
        {
            _workerThread.Join();
        }

        /// <summary>
        /// BeginInvoke queues EndOperation on the form's UI thread, whichever thread raises
        /// WorkerDone, so the dialog and Close run there.
        /// </summary>
        private void End(object sender, EventArgs e)
        {
            this.BeginInvoke(new Action(EndOperation));
        }

        /// <summary>
        /// Same steps as the end button: stop the worker, record code 20, show the dialog, then
        /// close.
        /// </summary>
        private void EndOperation()
        {
            _worker.RequestStop();
            UpdateStav(20);
            InfoForm info = new InfoForm("Operace ukončena.\nOdhlašování...");
            info.ShowDialog();
            this.Close();
        }

        /// <summary>
        /// Records code 10, interrupted, for the current operation before logging out.
        /// </summary>
        private void prerBtn_Click(object sender, EventArgs e)
        {
            _worker.RequestStop();
            UpdateStav(10);
            InfoForm info = new InfoForm("Operace přerušena.\nOdhlašování...");
            info.ShowDialog();
            this.Close();
        }

        /// <summary>
        /// Records code 5, unplanned interruption.
        /// </summary>
        private void nPrerBtn_Click(object sender, EventArgs e)
        {
            _worker.RequestStop();
            UpdateStav(5);
            InfoForm info = new InfoForm("Operace neplánovaně\npřerušena.\nOdhlašování...");
            info.ShowDialog();
            this.Close();
        }

        private void endBtn_Click(object sender, EventArgs e)
        {
            _worker.RequestStop();
            UpdateStav(20);
            InfoForm info = new InfoForm("Operace ukončena.\nOdhlašování...");
            info.ShowDialog();
            this.Close();
        }

        /// <summary>
        /// Builds the UPDATE as plain text: apostrophes in the Id are doubled and a null Id becomes
        /// empty, e.g. Id A'B gives WHERE ID = 'A''B'. The result text is the sVPULpol row under
        /// the sVPUL entry with IDS 'OperKonec' whose ConstID equals stav, and finish date and time
        /// come from the server clock.
        /// </summary>
        private void UpdateStav(int stav)
        {
            string id = (_work.Id ?? string.Empty).Replace("'", "''");
            string query = "UPDATE VTbProdProcpol SET RefVPrResult=" + stav + ", VPrFinishDate=GETDATE(), VPrFinishTime=convert(varchar(10),getdate(),8), VPrResultText=(select sVPULpol.SText from sVPULpol "
                + "  INNER JOIN sVPUL ON sVPUL.ID = sVPULpol.RefAg where sVPUL.IDS = 'OperKonec' and ConstID = " + stav + ") WHERE ID = '" + id + "'";
            SqlHelper.updateQuery(query);
        }

        private OperationStruct loadOperationInfo(UserWorkStruct work)
        {
            SqlParameter[] parameters = new SqlParameter[1];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@ID";
            parameters[0].Value = work.Id;

            OperationStruct operation = new OperationStruct();

            var dt = SqlHelper.Query("SELECT VTbProdProcpolView.vVPrOperationId, VTbProdProcView.vVPrADName, VTbProdProcpolView.vVPrOperationName, VtbProdProcpolView.vVPrResultText " +
                 " FROM VTbProdProcpolView INNER JOIN VTbProdProcView ON VTbProdProcView.vID = VTbProdProcpolView.vRefAg where VTbProdProcpolView.vID = @ID", parameters);
            // With no row, or a failed conversion (a DBNull vVPrOperationId makes Convert.ToInt32
            // throw), the exception is swallowed and the fields not yet set keep their defaults:
            // Id 0 and empty strings.
            if (dt != null && dt.Rows.Count > 0)
            {
                try
                {
                    operation.Id = Convert.ToInt32(dt.Rows[0]["vVPrOperationId"]);
                    operation.Code = work.OperationCode;
                    operation.Name = dt.Rows[0]["vVPrOperationName"].ToString();
                    operation.Stav = dt.Rows[0]["vVPrResultText"].ToString();
                    operation.NazevZakazky = dt.Rows[0]["vVPrADName"].ToString();
                    operation.CisloZakazky = work.ZakazkaCislo;
                }
                catch { }
            }

            return operation;
        }

        private void ProbihajiciOperace_Load(object sender, EventArgs e)
        {
            // TopMost keeps this borderless form above other windows.
            this.TopMost = true;
            this.MaximizeBox = true;
            
            _worker = new BackgroundWorker(LOAD_TIME, new BackgroundWorker.WorkDelegate(UpdateProgressBar), this);
            _worker.WorkerDone += End;

            // The worker starts before the database read, so the bar already advances while
            // loadOperationInfo runs.
            _workerThread = new Thread(_worker.DoWork);
            _workerThread.Start();

            _operation = loadOperationInfo(_work);
           
            statusLabel.Text = "Uživatel: " + _user.UserName;
            infoLabel.Text = "Číslo zak: " + _operation.CisloZakazky + "\nNázev zak: " + _operation.NazevZakazky
                 + "\nNázev operace: " + _operation.Name + "\nStav operace: " + _operation.Stav;
            // clockChange is passed to Time.GetInstance here and later calls it with no argument;
            // D2 pads, e.g. 9 hours 5 minutes shows 09:05.
            timeLabel.Text = Time.GetInstance(clockChange).ActTime.Hours.ToString("D2") + ":" + Time.GetInstance().ActTime.Minutes.ToString("D2");
        }

        /// <summary>
        /// Maps the same result codes the buttons write, plus 1 for an operation still running; any
        /// other value gives an empty string.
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
            }
            return string.Empty;
        }

        /// <summary>
        /// Redraws the clock in the same HH:MM form used on load.
        /// </summary>
        private void clockChange(object sender, EventArgs e)
        {
            timeLabel.Text = Time.GetInstance().ActTime.Hours.ToString("D2") + ":" + Time.GetInstance().ActTime.Minutes.ToString("D2");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.logoutBtn = new System.Windows.Forms.Button();
            this.infoLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.loadProgressBar = new System.Windows.Forms.ProgressBar();
            this.statusLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.prerBtn = new System.Windows.Forms.Button();
            this.nPrerBtn = new System.Windows.Forms.Button();
            this.endBtn = new System.Windows.Forms.Button();
            this.timeLabel = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // logoutBtn
            // 
            this.logoutBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.logoutBtn.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
            this.logoutBtn.Location = new System.Drawing.Point(15, 372);
            this.logoutBtn.Name = "logoutBtn";
            this.logoutBtn.Size = new System.Drawing.Size(147, 61);
            this.logoutBtn.TabIndex = 20;
            this.logoutBtn.Text = "Odhlásit";
            this.logoutBtn.Click += new System.EventHandler(this.logoutBtn_Click);
            // 
            // infoLabel
            // 
            this.infoLabel.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.infoLabel.Location = new System.Drawing.Point(25, 22);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(542, 135);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.infoLabel);
            this.panel1.Controls.Add(this.loadProgressBar);
            this.panel1.Location = new System.Drawing.Point(23, 79);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(593, 247);
            // 
            // loadProgressBar
            // 
            this.loadProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.loadProgressBar.Location = new System.Drawing.Point(25, 160);
            this.loadProgressBar.Name = "loadProgressBar";
            this.loadProgressBar.Size = new System.Drawing.Size(542, 65);
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.statusLabel.BackColor = System.Drawing.Color.Black;
            this.statusLabel.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
            this.statusLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.statusLabel.Location = new System.Drawing.Point(0, 436);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(641, 45);
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.Font = new System.Drawing.Font("Tahoma", 32F, System.Drawing.FontStyle.Regular);
            this.label2.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(641, 57);
            this.label2.Text = "Ukončování operace";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // prerBtn
            // 
            this.prerBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.prerBtn.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
            this.prerBtn.Location = new System.Drawing.Point(168, 372);
            this.prerBtn.Name = "prerBtn";
            this.prerBtn.Size = new System.Drawing.Size(147, 61);
            this.prerBtn.TabIndex = 24;
            this.prerBtn.Text = "Přerušit";
            this.prerBtn.Click += new System.EventHandler(this.prerBtn_Click);
            // 
            // nPrerBtn
            // 
            this.nPrerBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.nPrerBtn.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Regular);
            this.nPrerBtn.Location = new System.Drawing.Point(321, 372);
            this.nPrerBtn.Name = "nPrerBtn";
            this.nPrerBtn.Size = new System.Drawing.Size(151, 61);
            this.nPrerBtn.TabIndex = 25;
            this.nPrerBtn.Text = "Nepl. přer.";
            this.nPrerBtn.Click += new System.EventHandler(this.nPrerBtn_Click);
            // 
            // endBtn
            // 
            this.endBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.endBtn.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
            this.endBtn.Location = new System.Drawing.Point(479, 372);
            this.endBtn.Name = "endBtn";
            this.endBtn.Size = new System.Drawing.Size(146, 61);
            this.endBtn.TabIndex = 26;
            this.endBtn.Text = "Ukončit";
            this.endBtn.Click += new System.EventHandler(this.endBtn_Click);
            // 
            // timeLabel
            // 
            this.timeLabel.BackColor = System.Drawing.Color.Black;
            this.timeLabel.Font = new System.Drawing.Font("Tahoma", 28F, System.Drawing.FontStyle.Regular);
            this.timeLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.timeLabel.Location = new System.Drawing.Point(0, 7);
            this.timeLabel.Name = "timeLabel";
            this.timeLabel.Size = new System.Drawing.Size(119, 47);
            this.timeLabel.Text = "23:59";
            // 
            // ProbihajiciOperace
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 481);
            this.Controls.Add(this.timeLabel);
            this.Controls.Add(this.endBtn);
            this.Controls.Add(this.nPrerBtn);
            this.Controls.Add(this.prerBtn);
            this.Controls.Add(this.logoutBtn);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ProbihajiciOperace";
            this.Text = "ProbihajiciOperace";
            this.Load += new System.EventHandler(this.ProbihajiciOperace_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Identifies the work item: Id selects the operation row for reading and updating, and the
    /// other two are copied into OperationStruct.
    /// </summary>
    public class UserWorkStruct
    {
        public string Id = string.Empty;
        public string ZakazkaCislo = string.Empty;
        public string OperationCode = string.Empty;
    }

    class ZakOpStruct
    {
        public string Zakazka = string.Empty;
        public string Operation = string.Empty;
    }

    /// <summary>
    /// A SerialPort that also carries the BarCodeReader it belongs to.
    /// </summary>
    public class BCReader : SerialPort
    {
        public BarCodeReader BCR { get; set; }

        public BCReader(string portName, Int32 baudRate, Parity parity, Int32 dataBits, StopBits stopBits,
            BarCodeReader bcr) : base(portName, baudRate, parity, dataBits, stopBits)
        {
            this.BCR = bcr;
        }
    }

    /// <summary>
    /// Display data for one operation; strings start empty and numbers at zero, which is what the
    /// form shows when the lookup finds nothing.
    /// </summary>
    public class OperationStruct
    {
        public int Id;
        public int IdProcesu;
        public string BarCode = string.Empty;
        public string Code = string.Empty;
        private string name = string.Empty;
        public string Name = string.Empty;
        public string Stav = string.Empty;
        public string CisloZakazky = string.Empty;
        public string NazevZakazky = string.Empty;
    }

    public class SqlHelper
    {
        /// <summary>
        /// One connection shared by every static method here; it is not thread-bound, so calls from
        /// different threads use the same object.
        /// </summary>
        public static System.Data.SqlClient.SqlConnection sConn = null;
        public static string DBName = string.Empty;

        public static bool Connect()
        {
            // A connection is opened only when none exists or the current one is not open; an open
            // connection is reused as is.
            if (sConn == null || sConn.State != System.Data.ConnectionState.Open)
            {
                try
                {
                    ConfigInfo configInfo = ConfigInfo.GetInstatnce();
                    // Server and catalog come from ConfigInfo; an empty User or Password there is
                    // replaced by a fixed value.
                    string connectionString = "Data Source=" + configInfo.Server + ";Initial Catalog=" + configInfo.ConfigDatabase + 
                        ";User ID=" + (string.IsNullOrEmpty(configInfo.User) ? "SQL_USER_PLACEHOLDER" : configInfo.User) + 
                        ";Password=" + (string.IsNullOrEmpty(configInfo.Password) ? "SQL_PASSWORD_PLACEHOLDER" : configInfo.Password) + ";";
                    sConn = new System.Data.SqlClient.SqlConnection(connectionString);

                    sConn.Open();
                }
                catch (Exception x)
                {
                    // Failures are reported to the worker and return false; Query then lets Fill
                    // try the connection again, updateQuery and insertQuery skip their command.
                    MessageBox.Show("CHYBA: Nepodařilo se připojit k databázi. Zkontrolujte připojení k síti! - " + x.Message);
                    return false;
                }
            }
            return true;
        }

        private static void SqlConnection_InfoMessage(object sender, System.Data.SqlClient.SqlInfoMessageEventArgs e)
        {
        }

        /// <summary>
        /// Closes without clearing sConn, so Connect later sees a closed state and builds a new
        /// connection.
        /// </summary>
        public static void Dispose()
        {
            if (sConn != null)
            {
                sConn.Close();
            }
        }


        /// <summary>
        /// parameters must not be null, as it is enumerated. On a SqlException the message is shown
        /// and the returned table is empty or partly filled; other exceptions reach the caller.
        /// </summary>
        public static System.Data.DataTable Query(string query, System.Data.SqlClient.SqlParameter[] parameters)
        {
            if (sConn == null || sConn.State != System.Data.ConnectionState.Open)
            {
                Connect();
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                System.Data.SqlClient.SqlCommand sCmd = new System.Data.SqlClient.SqlCommand();
                sCmd.CommandText = query;

                foreach (System.Data.SqlClient.SqlParameter param in parameters)
                {
                    sCmd.Parameters.Add(param);
                }

                sCmd.Connection = sConn;

                System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter(sCmd);
                adapter.Fill(dt);
                // Closes the shared connection after each successful read, leaving it closed for
                // the next caller.
                Dispose();
            }
            catch (System.Data.SqlClient.SqlException x)
            {
                MessageBox.Show("CHYBA:" + x.Message);
            }

            return dt;
        }

        public static void updateQuery(string query)
        {
            if (!Connect())
            {
                return;
            }

            try
            {
                System.Data.SqlClient.SqlCommand sCmd = new System.Data.SqlClient.SqlCommand();
                sCmd.CommandText = "PROC_Update";
                sCmd.CommandType = System.Data.CommandType.StoredProcedure;
                sCmd.Parameters.Add("@cmd", System.Data.SqlDbType.NVarChar).Value = query;
                sCmd.Connection = sConn;
                sCmd.ExecuteNonQuery();

                // Closed only on success; after a SqlException the connection stays open for
                // reuse.
                Dispose();
            }
            catch (System.Data.SqlClient.SqlException x)
            {
                MessageBox.Show("CHYBA:" + x.Message);
            }
        }

       
        /// <summary>
        /// Like updateQuery but through PROC_Insert, and it never closes the connection, so the
        /// next Connect reuses it.
        /// </summary>
        public static void insertQuery(string query)
        {
            if (!Connect())
            {
                return;
            }

            try
            {
                System.Data.SqlClient.SqlCommand sCmd = new System.Data.SqlClient.SqlCommand();
                sCmd.CommandText = "PROC_Insert";
                sCmd.CommandType = System.Data.CommandType.StoredProcedure;
                sCmd.Parameters.Add("@cmd", System.Data.SqlDbType.NVarChar).Value = query;
                sCmd.Connection = sConn;
                sCmd.ExecuteNonQuery();
            }
            catch (System.Data.SqlClient.SqlException x)
            {
                MessageBox.Show("CHYBA:" + x.Message);
            }
        }
    }
} 
