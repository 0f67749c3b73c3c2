/*
 * Lets a signed-in user type or scan a combined order-and-operation code, looks the order and then
 * the operation up in the database, and opens the Loading screen for it. A worker thread given
 * LOGIN_TIME logs the user out through End and Logout when it raises WorkerDone. load stops that
 * worker first, and each path that stays on this form starts a fresh one with startTimer. Scans
 * arrive in sp_DataReceived, are posted to the UI thread and run the same load path as the load
 * button.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using System.IO.Ports;

namespace VyrobniProcesy
{
    public partial class Operace : Form
    {
        /// <summary>
        /// Passed to the worker as its time limit; when the worker raises WorkerDone the form logs
        /// out.
        /// </summary>
        private const int LOGIN_TIME = 15000;

        private UserObject _user;
        private BackgroundWorker _worker;
        private Thread _workerThread;

        public Operace(UserObject user)
        {
            InitializeComponent();
            _user = user;
            Closing += new System.ComponentModel.CancelEventHandler(onClosing);
            // Points the readers at this form's handler; Loading replaces it with its own, so load
            // sets it again after a cancel.
            ReaderHelper.GetInstance().ResetReaders(sp_DataReceived);
            statusLabel.Text = "Uživatel: " + _user.UserName;
            keyboard1.KeyPressed += new KeyPressEventHandler(keyboard1_KeyPressed);
        }

        /// <summary>
        /// The on-screen keyboard sends '-' as backspace: it drops the last character and does
        /// nothing on an empty box. Every other character is appended, so "12" plus '3' gives
        /// "123".
        /// </summary>
        void keyboard1_KeyPressed(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '-')
            {
                if (!String.IsNullOrEmpty(kodTextBox.Text))
                {
                    kodTextBox.Text = kodTextBox.Text.Substring(0, kodTextBox.Text.Length - 1);
                }
            }
            else
            {
                
                kodTextBox.Text += e.KeyChar;
            }
        }

        public void Operace_Load(object sender, EventArgs e)
            {
            // The idle countdown starts as soon as the form loads.
            startTimer();
            TopMost = true;
            MaximizeBox = true;
            timeLabel.Text = Time.GetInstance(clockChange).ActTime.Hours.ToString("D2") + ":" + Time.GetInstance().ActTime.Minutes.ToString("D2");
            kodTextBox.Focus();
        }

        /// <summary>
        /// Callback given to the worker; its empty body means the countdown matters only through
        /// WorkerDone.
        /// </summary>
        public void TimerRunning()
        {
            
        }

        /// <summary>
        /// Signature matching DataReceived so a scan can be posted to the UI thread with
        /// BeginInvoke.
        /// </summary>
        private delegate void UpdateKod(string ean,BarCodeReader bcr);

        /// <summary>
        /// Stops and waits for the worker; after stopTimer has already run, Join on the finished
        /// thread returns at once, so closing does not block a second time.
        /// </summary>
        private void onClosing(object sender, EventArgs e)
        {
            _worker.RequestStop();
            _workerThread.Join();
        }

        private void logoutBtn_Click(object sender, EventArgs e)
        {
            stopTimer();
            Logout();
        }

        private void clockChange(object sender,EventArgs e)
        {
            timeLabel.Text = Time.GetInstance().ActTime.Hours.ToString("D2") + ":" + Time.GetInstance().ActTime.Minutes.ToString("D2");
        }

        /// <summary>
        /// Must run before startTimer creates a new worker, because _worker and _workerThread are
        /// overwritten and the old thread would no longer be joined.
        /// </summary>
        private void stopTimer()
        {
            _worker.RequestStop();
            _workerThread.Join();
        }

        private void startTimer()
        {
            _worker = new BackgroundWorker(LOGIN_TIME, TimerRunning, this);
            _worker.WorkerDone += End;
            _workerThread = new Thread(_worker.DoWork);
            _workerThread.Start();
        }

        private void End(object sender, EventArgs e)
        {
            // Posts Logout to the UI thread, since it shows a dialog and closes the form.
            BeginInvoke(new Action(Logout));
        }

        private void Logout()
        {
            InfoForm info = new InfoForm("Odhlašování...");
            info.ShowDialog();
            Close();
        }

        private void load()
        {
            // The countdown is stopped while the lookup and any dialogs run; every outcome except
            // a successful start calls startTimer again.
            stopTimer();
            if(!String.IsNullOrEmpty(kodTextBox.Text))
            {
                ZakOpStruct zakOpStruct = parseZakOpCode(kodTextBox.Text);
                if (!String.IsNullOrEmpty(zakOpStruct.Zakazka) && !String.IsNullOrEmpty(zakOpStruct.Operation))
                {
                   
                    
                        // nacteni informaci o zakazce, idcko procesu atd.
                        SqlParameter[] sparams = new SqlParameter[1];
                        sparams[0] = new SqlParameter();
                        sparams[0].ParameterName = "@Kod";
                    // The order number in the database has "PRO" after its first two characters,
                    // so "1234567" becomes "12PRO34567"; a value shorter than two characters is
                    // used unchanged.
                    sparams[0].Value = (zakOpStruct.Zakazka.Length>=2? zakOpStruct.Zakazka.Substring(0, 2) + "PRO" + zakOpStruct.Zakazka.Substring(2, zakOpStruct.Zakazka.Length - 2) : zakOpStruct.Zakazka); // z toho prvniho critu zakazka

                    // Only orders whose vRefVPrState is '7' or '3' can be loaded; the first
                    // matching row supplies the process id and name.
                    DataTable dataTable = SqlHelper.Query("SELECT vID, vVPrADName FROM VTbProdProcView WHERE vCislo = @Kod AND (vRefVPrState='7' OR vRefVPrState='3')", sparams);

                        int idProc=0;
                        string vVPrADName=string.Empty;
                        if (dataTable != null && dataTable.Rows.Count != 0)
                        {
                            DataRow row1 = dataTable.Rows[0];
                            idProc = Convert.ToInt32(row1["vID"]);
                            vVPrADName = (row1["vVPrADName"]).ToString();
                        }
                        else
                        {
                            InfoForm info = new InfoForm("Zakázku nelze načíst!");
                            info.ShowDialog();
                            startTimer();
                            return;
                        }

                        sparams = new SqlParameter[2];
                        sparams[0] = new SqlParameter();
                        sparams[0].ParameterName = "@ID";
                        sparams[0].Value = idProc;
                        sparams[1] = new SqlParameter();
                        sparams[1].ParameterName = "@Kod";
                    sparams[1].Value = zakOpStruct.Operation;

                        OperationStruct op = new OperationStruct();

                    dataTable.Dispose();
                       
                    // CanBeOpened is 0 only when a record with result 20 is joined for this
                    // operation, on a process whose vVPrSKzIDS is not 'R'; otherwise it is 1.
                    dataTable = SqlHelper.Query("select VTbOPERSView.*,VTbProdProcpolView.vRefVPrResult, CASE VTbProdProcpolView.vRefVPrResult WHEN 20 THEN 0 ELSE 1 END as CanBeOpened from VTbProdProcView left join VTbTECHORDView on VTbTECHORDView.vID=VTbProdProcView.vVPrTechOrdID left join VTbTECHORDpolView on VTbTECHORDpolView.vRefAg=VTbTECHORDView.vID left join VTbProdProcpolView on (VTbProdProcpolView.vRefAg=VTbProdProcView.vID and VTbProdProcpolView.vVPrOperationId=VTbTECHORDpolView.vVPrOpID and VTbProdProcpolView.vRefVPrResult=20 and VTbProdProcView.vVPrSKzIDS<>'R') left join VTbOPERSView on VTbOPERSView.vID=VTbTECHORDpolView.vVPrOpID where VTbProdProcView.vID=@ID and VTbOPERSView.vVPrBarCode=@Kod", sparams);
                        if (dataTable != null)
                        {
                            if (dataTable.Rows.Count != 0)
                            {
                                // operace nalezena -> nacist pro ni potrebne informace a jit na dalsi obrazovku..
                                DataRow row = dataTable.Rows[0];
                                string state = (row["CanBeOpened"]).ToString();
                                // An operation already recorded with result 20 gets the same
                                // not-found message and cannot be opened.
                                if (state == "0")
                                {
                                    InfoForm info = new InfoForm("Operace nenalezena!");
                                    info.ShowDialog();
                                    startTimer();
                                    return;
                                }
                                
                                op.Id = (int)row["vID"];
                                op.Code = (row["vVPrCode"]).ToString();
                                op.BarCode = zakOpStruct.Operation;
                                op.Name = (row["vVPrName"]).ToString();
                                // A null vRefVPrResult means no record with result 20 was joined,
                                // and the state shows as "Zahajování".
                                op.Stav = row["vRefVPrResult"] == System.DBNull.Value ? "Zahajování" : convertIntToStav(Convert.ToInt32(row["vRefVPrResult"]));
                                op.NazevZakazky = vVPrADName;
                                // Same "PRO" insertion as the lookup key, so "1234567" gives
                                // "12PRO34567".
                                op.CisloZakazky = zakOpStruct.Zakazka.Substring(0, 2) + "PRO" + zakOpStruct.Zakazka.Substring(2, zakOpStruct.Zakazka.Length - 2);
                                op.IdProcesu = idProc; // pkey z vtbprod

                                // na loading screen preda vyse uvedene udaje
                                Loading loading = new Loading(_user, op);
                                // Modal, so the code below runs only after Loading has closed.
                                loading.ShowDialog();

                            // pokud se loading preruší == zruší, tak se v tomto formu (operace) přepíšou údaje z času atd..
                                if (loading.Canceled) // zruseno v Loading screen
                                {
                                    // Takes the readers and the clock back from Loading and
                                    // restarts the countdown, as the constructor and Operace_Load
                                    // do.
                                    ReaderHelper.GetInstance().ResetReaders(sp_DataReceived);
                                    timeLabel.Text = Time.GetInstance(clockChange).ActTime.Hours.ToString("D2") + ":" + Time.GetInstance().ActTime.Minutes.ToString("D2");
                                    startTimer();
                                }
                                else // proveden LOAD
                                {
                                    // After a successful start this form closes as well.
                                    Close();
                                }
                            }
                            else
                            {
                                InfoForm info = new InfoForm("Operace nenalezena!");
                                info.ShowDialog();
                                startTimer();
                            }

                        }
                        else
                        {
                            // operace nenalezena -> InfoBox
                            InfoForm info = new InfoForm("Operace nenalezena!");
                            info.ShowDialog();
                            startTimer();
                        }
                                          
       
                }
                else
                {
                    // nenalezen odkaz na zakazku a operaci -> INFOBOX
                    InfoForm info = new InfoForm("Operace nenalezena!");
                    info.ShowDialog();
                    startTimer();
                }
            }
            else
            {
                // textbox je prazdny -> INFOBOX
                InfoForm info = new InfoForm("Musíte zadat kód operace!");
                info.ShowDialog();
                startTimer();
            }
            
            // Runs after every path except the early returns, clearing the code for the next
            // entry.
            kodTextBox.Text = String.Empty;
            kodTextBox.Focus();
        }

        /// <summary>
        /// Splits a code longer than seven characters into its first seven as the order and the
        /// rest as the operation: "1234567AB" gives "1234567" and "AB". Shorter codes leave both
        /// fields null, which load reports as not found.
        /// </summary>
        private ZakOpStruct parseZakOpCode(String code)
        {
            ZakOpStruct retVal = new ZakOpStruct();
            // proběhne jen v případě zadání regulérní hodnoty
            if (code.Length > 7)
            {
                try
                {
                    retVal.Zakazka = code.Substring(0, 7);
                    retVal.Operation = code.Substring(7, code.Length - 7);
                }
                catch 
                {
                    
                }
            }
            return retVal;
        }

        /// <summary>
        /// Waits one second, reads a line from the reader that raised the event and posts it with
        /// that reader's BCR to DataReceived on the UI thread. Any exception is swallowed, so a
        /// failed read leaves the form unchanged.
        /// </summary>
        private void sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                Thread.Sleep(1000);
                BCReader serialReceived = (BCReader) sender;
                string updatedText = serialReceived.ReadLine();

                UpdateKod updateKod = DataReceived;
                BeginInvoke(updateKod, updatedText, serialReceived.BCR);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Empty or null reads are ignored; otherwise the scan replaces the box's text with the
        /// line feeds removed and runs load as the button does.
        /// </summary>
        private void DataReceived(string pEAN,BarCodeReader bcr)
        {
            if (!string.IsNullOrEmpty(pEAN))
            {
                // smazani konce radku
                string eanText = pEAN.Replace("\n", "");
                kodTextBox.Text = eanText;
                load();
            }
        }

        private void loadBtn_Click(object sender, EventArgs e)
        {
           load();
        }

        private string convertIntToStav(int stavConst)
        {
            switch(stavConst)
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
