using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KBpPresuBD.Tests
{
    /// <summary>One test a job, each through KBpPresu against the stand-in.</summary>
    [Collection("Servidor")]
    public class TrabajosTests
    {
        readonly Servidor servidor;

        public TrabajosTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void ProgramLogin_devuelve_los_datos_o_el_error_del_servicio()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                object dataOut;
                string error;
                Assert.Equal(0, presu.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
                Assert.Equal(new object[] { "ana", "clave" }, (object[])dataOut);
                Assert.Equal("", error);

                // An empty user makes the service return 1, an empty array and its error text, and
                // all three must come through unchanged.
                Assert.Equal(1, presu.ProgramLogin(new object[] { "" }, out dataOut, out error));
                Assert.Empty((object[])dataOut);
                Assert.Equal("Usuario no indicado", error);
            }
        }

        [Fact]
        public void AS_GetRecords_envia_los_parametros_como_arreglo_y_los_deja_vacios()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                int errorCount, recsOut;
                object ownerData = "";
                presu.AS_ApplyUpdates("Lectura", "uno", 0, out errorCount, ref ownerData);
                presu.AS_ApplyUpdates("Lectura", "dos", 0, out errorCount, ref ownerData);

                object parametros = DBNull.Value;
                // Count 1 keeps only the first of the two deltas. The log line shows that the null
                // CommandText arrived as "" and the DBNull parameters as a one-element array
                // holding "".
                Assert.Equal("uno", presu.AS_GetRecords("Lectura", 1, out recsOut, 0, null, ref parametros, ref ownerData));
                Assert.Equal(1, recsOut);
                Assert.Equal("AS_GetRecords(\"Lectura\", 1, 0, \"\", {\"\"}, \"\")", servidor.Linea("AS_GetRecords"));

                parametros = 5;
                // Count -1 returns both deltas joined by "\n". The plain value 5 reaches the
                // service wrapped in a one-element array, and parametros comes back as "".
                Assert.Equal("uno\ndos", presu.AS_GetRecords("Lectura", -1, out recsOut, 0, "SELECT", ref parametros, ref ownerData));
                Assert.Equal(2, recsOut);
                Assert.Equal("", parametros);
                Assert.Equal("AS_GetRecords(\"Lectura\", -1, 0, \"SELECT\", {5}, \"\")", servidor.Linea("AS_GetRecords"));
            }
        }

        [Fact]
        public void AS_ApplyUpdates_devuelve_DBNull_y_guarda_el_delta()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                // errorCount starts at -1 so the assertion shows that the call set it to 0. The
                // service returns null, which KBpPresu is expected to hand back as DBNull.
                int errorCount = -1, recsOut;
                object ownerData = "";
                Assert.Equal(DBNull.Value, presu.AS_ApplyUpdates("Guardado", "delta", 0, out errorCount, ref ownerData));
                Assert.Equal(0, errorCount);

                object parametros = DBNull.Value;
                Assert.Equal("delta", presu.AS_GetRecords("Guardado", -1, out recsOut, 0, "", ref parametros, ref ownerData));
            }
        }

        [Fact]
        public void Informacion_y_pedidos_del_proveedor()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                int errorCount;
                object ownerData = "";
                presu.AS_ApplyUpdates("Info", "a", 0, out errorCount, ref ownerData);
                presu.AS_ApplyUpdates("Info", "b", 0, out errorCount, ref ownerData);

                Assert.Contains("Info", ((string)presu.AS_GetProviderNames()).Split(','));
                // The service answers AS_GetParams with the number of deltas stored for "Info",
                // here the two sent just above.
                Assert.Equal(2, presu.AS_GetParams("Info", ref ownerData));
                Assert.Equal("fila", presu.AS_RowRequest("Info", "fila", 0, ref ownerData));
                Assert.Equal(3, presu.AS_DataRequest("Info", new object[] { 1, 2, 3 }));
                // DBNull reaches the service as a one-element array, so its length, 1, comes back,
                // as the log line below confirms.
                Assert.Equal(1, presu.AS_DataRequest("Info", DBNull.Value));
                Assert.Equal("AS_DataRequest(\"Info\", {\"\"})", servidor.Linea("AS_DataRequest"));
            }
        }

        [Fact]
        public void AS_Execute_devuelve_los_parametros_del_servicio()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                object parametros = "", ownerData = "";
                presu.AS_Execute("Info", "EXEC p", ref parametros, ref ownerData);
                Assert.Equal("EXEC p", parametros);
            }
        }

        [Fact]
        public void Generic_envia_DBNull_como_arreglo_y_devuelve_los_datos()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                object dataOut;
                Assert.Equal(2, presu.Generic(new object[] { "x", 7 }, out dataOut));
                Assert.Equal(new object[] { "x", 7 }, (object[])dataOut);
                // DBNull goes out as an array holding one empty string, so the count is 1 and that
                // array returns as dataOut.
                Assert.Equal(1, presu.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, (object[])dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidor_devuelve_el_reloj_del_servidor()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                // The service and the test run on the same machine, so a minute either side leaves
                // room for the call's duration.
                Assert.InRange(presu.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void ActualizarSalidas_llega_al_servicio()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                // A void call returns nothing to check, so the test reads the line the service
                // printed instead.
                presu.ActualizarSalidas("PRG01");
                Assert.Equal("ActualizarSalidas(\"PRG01\")", servidor.Linea("ActualizarSalidas"));
            }
        }

        [Fact]
        public void BuscarPathProgramaArreglo_devuelve_los_programas()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                object dataOut;
                presu.BuscarPathProgramaArreglo(new object[] { "PRG01", "PRG02" }, "", "A", "ana", out dataOut);
                Assert.Equal(new object[] { "PRG01", "PRG02" }, (object[])dataOut);
            }
        }

        [Fact]
        public void GenerarRMT_devuelve_el_resultado_del_servicio()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                Assert.Equal(3, presu.GenerarRMT(new object[] { 1, 2, 3 }));
            }
        }

        [Fact]
        public void AsignaEmpresa_llega_al_servicio()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                presu.AsignaEmpresa(new object[] { "EMP01" });
                Assert.Equal("AsignaEmpresa({\"EMP01\"})", servidor.Linea("AsignaEmpresa"));
            }
        }

        [Fact]
        public void EjecutarSQL_devuelve_codigo_datos_y_error()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                object dataOut;
                string error;
                Assert.Equal(0, presu.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            KBpPresu presu = servidor.Conectar("ana");
            presu.Dispose();
            // Once the session is disposed, any further call is expected to fail as a
            // COMException.
            Assert.Throws<COMException>(() => presu.BuscarFechaServidor());
        }
    }
}
