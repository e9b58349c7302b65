/*
 * Checks how KBpPresu turns service faults and local exceptions into COMException, and how
 * sessions that outlived a server restart either log in again or report an error. Both tests share
 * the hosted service with TrabajosTests through the "Servidor" collection, so they store deltas
 * only under "Caida", which no other test uses.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KBpPresuBD.Tests
{
    /// <summary>How KBpPresu reports failures and recovers a dropped session.</summary>
    [Collection("Servidor")]
    public class ReglasTests
    {
        readonly Servidor servidor;

        public ReglasTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void Las_fallas_llegan_como_COMException()
        {
            using (KBpPresu presu = servidor.Conectar("ana"))
            {
                int recsOut;
                object parametros = DBNull.Value, ownerData = "";
                // "Nadie" never received a delta, so the service throws a fault naming it, and
                // that name is expected in the COMException message.
                COMException falla = Assert.Throws<COMException>(() => presu.AS_GetRecords("Nadie", -1, out recsOut, 0, "", ref parametros, ref ownerData));
                Assert.Contains("Nadie", falla.Message);

                falla = Assert.Throws<COMException>(() => presu.AS_DataRequest("Info", "no es arreglo"));
                Assert.StartsWith("System.InvalidCastException", falla.Message);
            }
            // This instance is never given an app server, so the call is expected to fail with a
            // NullReferenceException text.
            using (KBpPresu presu = new KBpPresu())
            {
                COMException falla = Assert.Throws<COMException>(() => presu.BuscarFechaServidor());
                Assert.StartsWith("System.NullReferenceException  ", falla.Message);
            }
        }

        [Fact]
        public void Tras_una_caida_del_servidor_se_reconecta_o_se_avisa()
        {
            using (KBpPresu lector = servidor.Conectar("luis"))
            using (KBpPresu otro = servidor.Conectar("luis"))
            using (KBpPresu rechazado = servidor.Conectar(""))
            {
                int errorCount, recsOut;
                object ownerData = "", parametros = DBNull.Value;
                lector.AS_ApplyUpdates("Caida", "antes", 0, out errorCount, ref ownerData);
                // Aborting the host ends the open sessions; the delta stored before survives
                // because the service's store is static in this same process.
                servidor.Reiniciar();

                Assert.Equal("antes", lector.AS_GetRecords("Caida", -1, out recsOut, 0, "", ref parametros, ref ownerData));
                // The last login logged before the restart was rechazado's, with an empty user, so
                // a "luis" line here shows that lector logged in again.
                Assert.Equal("ProgramLogin({\"luis\", \"clave\"})", servidor.Linea("ProgramLogin"));

                // The second session for the same user is expected to report the timeout notice
                // instead of logging in again.
                COMException falla = Assert.Throws<COMException>(() => otro.BuscarFechaServidor());
                Assert.EndsWith("  El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", falla.Message);

                falla = Assert.Throws<COMException>(() => rechazado.AS_GetRecords("Caida", -1, out recsOut, 0, "", ref parametros, ref ownerData));
                Assert.Equal("Usuario no indicado", falla.Message);
            }
        }
    }
}
