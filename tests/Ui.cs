using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SqlServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VyrobniProcesy.Tests
{
    /// <summary>
    /// Runs the program's screens on one UI thread, as a worker would use them: the SQL Server stand-in on a
    /// free port and a socat pty as the barcode reader, both written into Config.xml before the program
    /// reads it; every message that opens is recorded and closed.
    /// </summary>
    public static class Ui
    {
        public static readonly TdsServer Server;
        public static readonly string Scanner;

        private static readonly BlockingCollection<Action> Jobs = new BlockingCollection<Action>();

        static Ui()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            Server = new TdsServer(0, Path.Combine(dir, "VyrobniProcesy.sql"), Path.Combine(dir, "sample.sql"));
            string pty = Path.Combine(Path.GetTempPath(), "vyrobniprocesy-" + Process.GetCurrentProcess().Id);
            Scanner = pty + "-scanner";
            Process socat = Process.Start("socat", "pty,raw,echo=0,link=" + pty + "-reader pty,raw,echo=0,link=" + Scanner);
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => socat.Kill();
            while (!File.Exists(Scanner))
            {
                Thread.Sleep(50);
            }
            File.WriteAllText(Path.Combine(dir, "Config.xml"), "<ConfigInfo><Server>127.0.0.1," + Server.Port + "</Server><ConfigDatabase>VyrobniProcesy</ConfigDatabase>"
                + "<Readers><BarCodeReader><PortName>" + pty + "-reader</PortName><BaudRate>9600</BaudRate><Parity>None</Parity><DataBits>8</DataBits>"
                + "<StopBits>One</StopBits></BarCodeReader></Readers></ConfigInfo>");
            Thread thread = new Thread(() =>
            {
                foreach (Action job in Jobs.GetConsumingEnumerable())
                {
                    job();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// The program's start for a worker whose const is worker.
        /// </summary>
        public static Action Start(string worker)
        {
            return () => Program.Main(new[] { "Jan Novák", "1", worker });
        }

        /// <summary>
        /// Runs start on the UI thread until it returns. Every 200 ms a message that is open is recorded and
        /// closed, or else the next step whose screen is open runs. After 60 s every screen is closed.
        /// Returns the messages, and any exception of the screens as "EXCEPTION: ...".
        /// </summary>
        public static List<string> Run(Action start, params Func<Action>[] steps)
        {
            List<string> messages = new List<string>();
            ManualResetEvent done = new ManualResetEvent(false);
            Jobs.Add(() =>
            {
                int next = 0;
                DateTime deadline = DateTime.Now.AddSeconds(60);
                ThreadExceptionEventHandler onException = (sender, e) => messages.Add("EXCEPTION: " + e.Exception);
                Application.ThreadException += onException;
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (sender, e) =>
                {
                    List<Form> open = Application.OpenForms.Cast<Form>().Where(form => form.Visible).ToList();
                    Form message = open.FirstOrDefault(form => form is InfoForm || form.GetType().Name == "MessageBoxForm");
                    if (message != null)
                    {
                        messages.Add(message is InfoForm ? Text(message, "messageLabel") : (string)Field(message, "msgbox_text"));
                        message.Close();
                    }
                    else if (DateTime.Now > deadline)
                    {
                        open.ForEach(form => form.Close());
                    }
                    else if (next < steps.Length)
                    {
                        Action act = steps[next]();
                        if (act != null)
                        {
                            next++;
                            act();
                        }
                    }
                };
                timer.Start();
                try
                {
                    start();
                }
                catch (Exception x)
                {
                    messages.Add("EXCEPTION: " + x);
                }
                timer.Dispose();
                Application.ThreadException -= onException;
                done.Set();
            });
            done.WaitOne();
            return messages;
        }

        /// <summary>
        /// A step that runs act once the screen of that name is open. It runs from the screen's message loop,
        /// not inside the timer's tick, which Mono does not raise again while a tick runs.
        /// </summary>
        public static Func<Action> On(string form, Action<Form> act)
        {
            return () =>
            {
                Form open = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == form && f.Visible);
                return open == null ? null : (Action)(() => open.BeginInvoke(act, open));
            };
        }

        public static Func<Action> Click(string form, params string[] buttons)
        {
            return On(form, open => Array.ForEach(buttons, button => ((Button)open.Controls.Find(button, true)[0]).PerformClick()));
        }

        public static string Text(Form form, string control)
        {
            return form.Controls.Find(control, true)[0].Text;
        }

        public static object Field(object target, string name)
        {
            return target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Runs sql on the stand-in with @p0, @p1... bound to values, and returns what it selects.
        /// </summary>
        public static DataTable Query(string sql, params object[] values)
        {
            using (SqlConnection connection = new SqlConnection("Data Source=127.0.0.1," + Server.Port + ";User ID=test;Password=test"))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                DataTable table = new DataTable();
                new SqlDataAdapter(command).Fill(table);
                return table;
            }
        }
    }
}
