using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace VyrobniProcesy
{
    public static class Program
    {
        /// <summary>
        /// Takes the worker from the command line; a worker with a running operation gets the screen that
        /// finishes it, any other the screen that starts one. The program ends when that screen closes.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("Použití: VyrobniProcesy.exe <jméno> <id> <const>");
                return;
            }
            UserObject user = new UserObject(args[0], args[1], args[2]);

            SqlParameter[] sparams = new SqlParameter[] { new SqlParameter("@Worker", user.Const) };
            DataTable dataTable = SqlHelper.Query("SELECT VTbProdProcpolView.vID, VTbProdProcView.vCislo, VTbProdProcpolView.vVPrOperationCode FROM VTbProdProcpolView "
                + "INNER JOIN VTbProdProcView ON VTbProdProcView.vID = VTbProdProcpolView.vRefAg WHERE VTbProdProcpolView.vRefVPrWorker = @Worker AND VTbProdProcpolView.vRefVPrResult = 1", sparams);
            if (dataTable.Rows.Count != 0)
            {
                DataRow row = dataTable.Rows[0];
                UserWorkStruct work = new UserWorkStruct { Id = row["vID"].ToString(), ZakazkaCislo = row["vCislo"].ToString(), OperationCode = row["vVPrOperationCode"].ToString() };
                Application.Run(new ProbihajiciOperace(user, work));
            }
            else
            {
                Application.Run(new Operace(user));
            }
        }
    }
}
