/*
 * Runs the terminal's jobs end to end as xUnit facts. Each fact uses worker numbers of its own, so
 * the rows one fact inserts or changes in VTbProdProcpol don't disturb the others. Running inserts
 * the running rows a fact needs on order ZK99999. Lookup and Scan feed an operation code to
 * Operace, either typed into the text box or written to the scanner and handed to its data
 * handler. Two facts depend on wall-clock time: the idle logout takes about 15 seconds, and the
 * clock fact waits until late in a minute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace VyrobniProcesy.Tests
{
    /// <summary>
    /// The jobs of the terminal, each from the program's start for its own worker, on the stand-in's sample
    /// data (order ZK12345 in state 7 with operations 001 and 002, order ZK99999 in state 5).
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The logout text. It also ends the combined messages such as "Operace
        /// ukončena.\nOdhlašování...".
        /// </summary>
        private const string LOGOUT = "Odhlašování...";

        [Fact]
        public void StartOpensTheScreenForTheWorkerAndLogoutLeavesTheRunningRow()
        {
            string opened = null;
            Assert.Equal(new[] { LOGOUT }, Ui.Run(Ui.Start("111"), Ui.On("Operace", form => opened = form.Name), Ui.Click("Operace", "logoutBtn")));
            Assert.Equal("Operace", opened);

            // Worker 112 gets a running row first, so this start expects ProbihajiciOperace rather
            // than Operace, as Program chooses by a row with result 1.
            Running(112);
            string info = null;
            Assert.Equal(new[] { LOGOUT }, Ui.Run(Ui.Start("112"),
                Ui.On("ProbihajiciOperace", form => info = Ui.Text(form, "infoLabel")), Ui.Click("ProbihajiciOperace", "logoutBtn")));
            Assert.Equal("Číslo zak: ZKPRO99999\nNázev zak: Kryt\nNázev operace: Svařování\nStav operace: Probíhá", info);
            // Logging out must leave the row running: result 1, its text unchanged, and no finish
            // date or time.
            DataRow row = Ui.Query("SELECT RefVPrResult, VPrResultText, VPrFinishDate, VPrFinishTime FROM VTbProdProcpol WHERE RefVPrWorker = 112").Rows[0];
            Assert.Equal(new object[] { 1, "Probíhá", DBNull.Value, DBNull.Value }, row.ItemArray);
        }

        [Fact]
        public void KeyboardTypesTheCodeAndItsDashKeyDeletes()
        {
            string code = null;
            List<string> messages = Ui.Run(Ui.Start("201"),
                Ui.Click("Operace", "keyZ", "keyK", "key1", "key2", "key-", "key3"),
                Ui.On("Operace", form => code = Ui.Text(form, "kodTextBox")),
                Ui.Click("Operace", "logoutBtn"));
            // Z, K, 1, 2 type ZK12, the '-' key removes the 2, and 3 follows, giving ZK13.
            Assert.Equal("ZK13", code);
            Assert.Equal(new[] { LOGOUT }, messages);
        }

        [Fact]
        public void LookupWantsACodeLongerThanTheOrder()
        {
            // An empty code gives the must-enter message, and the bare order number, with no
            // operation part, is not found.
            Assert.Equal(new[] { "Musíte zadat kód operace!", "Operace nenalezena!", LOGOUT },
                Ui.Run(Ui.Start("301"), Lookup(""), Lookup("ZK12345"), Ui.Click("Operace", "logoutBtn")));
        }

        [Fact]
        public void LookupOpensLoadingWithTheOrderAndCancelWritesNothing()
        {
            // Operation 002 is already finished on the order.
            Ui.Query("INSERT INTO VTbProdProcpol (RefAg, RefVPrWorker, VPrOperationId, RefVPrResult) VALUES (1, 300, 12, 20)");
            // The row count before the lookups; cancelling on Loading must leave it unchanged.
            object rows = Ui.Query("SELECT COUNT(*) FROM VTbProdProcpol").Rows[0][0];
            string info = null;
            // Back on Operace after the cancel, the idle logout counts again.
            List<string> messages = Ui.Run(Ui.Start("302"), Lookup("ZK99999001"), Lookup("ZK12345002"),
                Lookup("ZK12345001"), Ui.On("Loading", form => info = Ui.Text(form, "infoLabel")), Ui.Click("Loading", "cancelBtn"));
            Assert.Equal("Číslo zak: ZKPRO12345\nNázev zak: Rám stroje\nNázev operace: Svařování\nStav operace: Zahajování", info);
            Assert.Equal(new[] { "Zakázku nelze načíst!", "Operace nenalezena!", "Operace zrušena.", LOGOUT }, messages);
            Assert.Equal(rows, Ui.Query("SELECT COUNT(*) FROM VTbProdProcpol").Rows[0][0]);
        }

        [Fact]
        public void ZahajitAndTheCountdownRecordTheStartOnePastTheOrdersMaximum()
        {
            // The OrderFld the first start must get: one past the order's current maximum, or 1
            // when the order has no rows. For example, a maximum of 3 gives 4 for worker 401 and 5
            // for worker 402.
            int next = (int)Ui.Query("SELECT ISNULL(MAX(OrderFld), 0) + 1 FROM VTbProdProcpol WHERE RefAg = 1").Rows[0][0];
            // Worker 401 clicks runBtn on Loading. Worker 402 clicks nothing, so its start must
            // come from the Loading countdown.
            List<string> messages = Ui.Run(Ui.Start("401"), Lookup("ZK12345001"), Ui.Click("Loading", "runBtn"));
            messages.AddRange(Ui.Run(Ui.Start("402"), Lookup("ZK12345001")));
            Assert.Equal(new[] { "Změna úspěšně provedena.\nOdhlašování...", "Změna úspěšně provedena.\nOdhlašování..." }, messages);
            DataTable rows = Ui.Query("SELECT RefVPrWorker, VPrOperationId, VPrOperationCode, VPrOperationName, RefVPrResult, VPrResultText, OrderFld FROM VTbProdProcpol "
                + "WHERE RefVPrWorker IN (401, 402) AND VPrStartDate IS NOT NULL AND VPrStartTime IS NOT NULL ORDER BY ID");
            Assert.Equal(new object[] { 401, 11, "SVAR", "Svařování", 1, "Probíhá", next }, rows.Rows[0].ItemArray);
            Assert.Equal(new object[] { 402, 11, "SVAR", "Svařování", 1, "Probíhá", next + 1 }, rows.Rows[1].ItemArray);
        }

        [Fact]
        public void OperaceLogsOutAfterFifteenIdleSeconds()
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Nothing is clicked, so the logout must come from the idle timer.
            Assert.Equal(new[] { LOGOUT }, Ui.Run(Ui.Start("601")));
            // The upper bound of 25 seconds leaves room for the program's start on top of the 15
            // idle seconds.
            Assert.InRange(watch.Elapsed.TotalSeconds, 15, 25);
        }

        [Fact]
        public void ResultButtonAndCountdownFinishTheRunningOperation()
        {
            Running(701);
            Running(702);
            // Worker 701 clicks prerBtn and expects result 10 (Přerušeno). Worker 702 clicks
            // nothing, and the countdown on ProbihajiciOperace must end it with result 20
            // (Ukončeno).
            List<string> messages = Ui.Run(Ui.Start("701"), Ui.Click("ProbihajiciOperace", "prerBtn"));
            messages.AddRange(Ui.Run(Ui.Start("702")));
            Assert.Equal(new[] { "Operace přerušena.\nOdhlašování...", "Operace ukončena.\nOdhlašování..." }, messages);
            DataTable rows = Ui.Query("SELECT RefVPrResult, VPrResultText FROM VTbProdProcpol "
                + "WHERE RefVPrWorker IN (701, 702) AND VPrFinishDate IS NOT NULL AND VPrFinishTime IS NOT NULL ORDER BY RefVPrWorker");
            Assert.Equal(new object[] { 10, "Přerušeno" }, rows.Rows[0].ItemArray);
            Assert.Equal(new object[] { 20, "Ukončeno" }, rows.Rows[1].ItemArray);
        }

        [Fact]
        public void ScannedCodeIsLookedUpOnOperace()
        {
            string info = null;
            List<string> messages = Ui.Run(Ui.Start("901"), Ui.On("Operace", Scan),
                Ui.On("Loading", form => info = Ui.Text(form, "infoLabel")), Ui.Click("Loading", "cancelBtn"), Ui.Click("Operace", "logoutBtn"));
            Assert.StartsWith("Číslo zak: ZKPRO12345\nNázev zak: Rám stroje\nNázev operace: Svařování", info);
            Assert.Equal(new[] { "Operace zrušena.", LOGOUT }, messages);
        }

        [Fact]
        public void ClockShowsTheTimeAndFollowsTheMinute()
        {
            // Starts late in a minute, so that the minute changes before Operace's idle logout.
            while (DateTime.Now.Second < 50 || DateTime.Now.Second > 55)
            {
                Thread.Sleep(200);
            }
            int minute = DateTime.Now.Minute;
            List<string> shown = new List<string>();
            // Each read joins the label's text to the current HH:mm, so the assertion below
            // compares Substring(0, 5), the label, with Substring(6), the real time, and expects a
            // five-character label.
            Action<Form> read = form => shown.Add(Ui.Text(form, "timeLabel") + " " + DateTime.Now.ToString("HH:mm"));
            Ui.Run(Ui.Start("1001"), Ui.On("Operace", read),
                () => DateTime.Now.Minute != minute && DateTime.Now.Second >= 2 ? Ui.On("Operace", read)() : null,
                Ui.Click("Operace", "logoutBtn"));
            // Exactly two reads, one on opening and one after the minute changed, and the two must
            // differ.
            Assert.Equal(2, shown.Count);
            Assert.All(shown, label => Assert.Equal(label.Substring(6), label.Substring(0, 5)));
            Assert.NotEqual(shown[0], shown[1]);
        }

        [Fact]
        public void UnreachableServerAndFailingStatementShowTheError()
        {
            // A failing statement must give exactly one message, starting CHYBA: and naming the
            // missing table.
            List<string> messages = Ui.Run(() => SqlHelper.Query("SELECT * FROM NoSuchTable", new SqlParameter[0]));
            Assert.StartsWith("CHYBA:", Assert.Single(messages));
            Assert.Contains("NoSuchTable", messages[0]);

            ConfigInfo config = ConfigInfo.GetInstatnce();
            string server = config.Server;
            // The test expects nothing to answer on port 1 of the loopback, so every connection
            // fails.
            config.Server = "127.0.0.1,1";
            // The failed statement left the connection open, and an open connection is kept.
            SqlHelper.Dispose();
            List<string> finish;
            try
            {
                messages = Ui.Run(Ui.Start("1101"), Ui.Click("Operace", "logoutBtn"));
                // The server goes away while the running operation is on the screen.
                config.Server = server;
                Running(1102);
                // The address is broken once ProbihajiciOperace is up, so endBtn must first give
                // the connect error, then the finished and logout message, while the row keeps
                // result 1.
                finish = Ui.Run(Ui.Start("1102"), Ui.On("ProbihajiciOperace", form => config.Server = "127.0.0.1,1"), Ui.Click("ProbihajiciOperace", "endBtn"));
            }
            finally
            {
                // Restored in finally, so a failing step can't leave the shared ConfigInfo
                // pointing at the dead port for later facts.
                config.Server = server;
            }
            Assert.StartsWith("CHYBA: Nepodařilo se připojit k databázi.", messages[0]);
            Assert.Equal(LOGOUT, messages.Last());
            Assert.StartsWith("CHYBA: Nepodařilo se připojit k databázi.", finish[0]);
            Assert.Equal(new[] { "Operace ukončena.\nOdhlašování..." }, finish.Skip(1));
            Assert.Equal(1, Ui.Query("SELECT RefVPrResult FROM VTbProdProcpol WHERE RefVPrWorker = 1102").Rows[0][0]);
        }

        /// <summary>
        /// A running row on order ZK99999, which no lookup loads, so finishing it leaves the lookups of the
        /// other tests as they were.
        /// </summary>
        private static void Running(int worker)
        {
            // Result 1 with the text Probíhá makes this the running row that Program's query finds
            // for the worker.
            Ui.Query("INSERT INTO VTbProdProcpol (RefAg, RefVPrWorker, VPrOperationId, VPrOperationCode, VPrOperationName, RefVPrResult, OrderFld, VPrResultText) "
                + "VALUES (2, @p0, 11, 'SVAR', 'Svařování', 1, 1, 'Probíhá')", worker);
        }

        private static Func<Action> Lookup(string code)
        {
            return Ui.On("Operace", form =>
            {
                // Sets the text directly rather than through the keyboard, then clicks loadBtn.
                form.Controls.Find("kodTextBox", true)[0].Text = code;
                ((Button)form.Controls.Find("loadBtn", true)[0]).PerformClick();
            });
        }

        /// <summary>
        /// Mono never raises DataReceived: the line goes into the reader's pty, and Operace's handler is
        /// called off the UI thread with the configured reader, as the event would.
        /// </summary>
        private static void Scan(Form operace)
        {
            using (FileStream scanner = new FileStream(Ui.Scanner, FileMode.Open, FileAccess.Write))
            {
                // The same code, ZK12345001, that opens Loading in the lookup facts, ended by a
                // newline.
                byte[] line = System.Text.Encoding.ASCII.GetBytes("ZK12345001\n");
                scanner.Write(line, 0, line.Length);
            }
            // Single throws unless exactly one reader is configured and open.
            object reader = ((IEnumerable)Ui.Field(ReaderHelper.GetInstance(), "_readers")).Cast<object>().Single();
            MethodInfo handler = typeof(Operace).GetMethod("sp_DataReceived", BindingFlags.NonPublic | BindingFlags.Instance);
            // The sender is the configured reader object and the event args are null.
            ThreadPool.QueueUserWorkItem(state => handler.Invoke(operace, new[] { reader, null }));
        }
    }
}
