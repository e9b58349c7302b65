using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Xunit;

namespace KBpPresuBD.Tests
{
    /// <summary>
    /// Hosts the stand-in's service class on a loopback net.tcp address and keeps what it prints.
    /// </summary>
    public class Servidor : IDisposable
    {
        public const string Base = "net.tcp://localhost:8524/";
        readonly StringWriter log = new StringWriter();
        ServiceHost host;

        public Servidor()
        {
            Console.SetOut(log);
            host = KBpPresuWCF.KBpPresuWCF.Hospedar(Base);
        }

        /// <summary>The server goes away and comes back at the same address.</summary>
        public void Reiniciar()
        {
            host.Abort();
            host = KBpPresuWCF.KBpPresuWCF.Hospedar(Base);
        }

        /// <summary>The last line the service printed for the operation.</summary>
        public string Linea(string operacion)
        {
            return log.ToString().Split('\n').Last(l => l.StartsWith(operacion + "(")).TrimEnd('\r');
        }

        public KBpPresu Conectar(object usuario)
        {
            // Mono's net.tcp listener drops a connection that comes in while it still holds the
            // session an earlier test has just closed; the pause lets it finish that close.
            Thread.Sleep(200);
            KBpPresu presu = new KBpPresu();
            presu.Set_Appserver(Base, "KBpPresuWCF");
            object dataOut;
            string error;
            presu.ProgramLogin(new object[] { usuario, "clave" }, out dataOut, out error);
            return presu;
        }

        public void Dispose()
        {
            host.Abort();
        }
    }

    [CollectionDefinition("Servidor")]
    public class ServidorCollection : ICollectionFixture<Servidor>
    {
    }
}
