// Plays the COM host's part: creates KBpPresu as the host would and makes a few of its calls.
using System;
using KBpPresuBD;

class Example
{
    static void Main(string[] args)
    {
        using (KBpPresu presu = new KBpPresu())
        {
            // The tests pass the loopback net.tcp base address and the service name "KBpPresuWCF"
            // here, so args[0] and args[1] take those two values.
            presu.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            int login = presu.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + string.Join(",", (object[])dataOut) + " '" + error + "'");

            int errorCount;
            object ownerData = "";
            // Stores "Rubro 100" as a delta under the "Presupuesto" provider; the tests expect
            // DBNull back, hence the check on the next line.
            object updates = presu.AS_ApplyUpdates("Presupuesto", "Rubro 100", 0, out errorCount, ref ownerData);
            Console.WriteLine("AS_ApplyUpdates: " + (updates is DBNull ? "DBNull" : updates) + ", errores " + errorCount);

            int recsOut;
            object parametros = DBNull.Value;
            // A Count of -1 asks for every record stored for the provider.
            object records = presu.AS_GetRecords("Presupuesto", -1, out recsOut, 0, null, ref parametros, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + recsOut + " registros:\n" + records);

            Console.WriteLine("BuscarFechaServidor: " + presu.BuscarFechaServidor());
        }
    }
}
