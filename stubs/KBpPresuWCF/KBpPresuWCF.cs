// Plain stand-in for the real app server's IKBpPresuWCF service, which can't be had here.
// It hosts the service over net.tcp, prints each call, and keeps per provider the deltas that
// AS_ApplyUpdates received, in one store shared by all sessions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KBpPresuBD.ServiceReference;

namespace KBpPresuWCF
{
    // Mono sends the message of a FaultException thrown here only with exception details on.
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class KBpPresuWCF : IKBpPresuWCF
    {
        static readonly Dictionary<string, List<object>> Registros = new Dictionary<string, List<object>>();

        static void Log(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", args.Select(Format)) + ")");
        }

        static string Format(object value)
        {
            if (value is object[] items)
            {
                return "{" + string.Join(", ", items.Select(Format)) + "}";
            }
            if (value is string)
            {
                return "\"" + value + "\"";
            }
            return value == null ? "null" : value.ToString();
        }

        static List<object> RegistrosDe(string ProviderName)
        {
            lock (Registros)
            {
                List<object> registros;
                if (!Registros.TryGetValue(ProviderName, out registros) || registros.Count == 0)
                {
                    return new List<object>();
                }
                return registros.ToList();
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (Registros)
            {
                if (!Registros.ContainsKey(ProviderName))
                {
                    Registros[ProviderName] = new List<object>();
                }
                Registros[ProviderName].Add(Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            List<object> registros = RegistrosDe(ProviderName);
            if (registros.Count == 0)
            {
                throw new FaultException("El proveedor " + ProviderName + " no tiene registros");
            }
            if (Count != -1)
            {
                registros = registros.Take(Count).ToList();
            }
            RecsOut = registros.Count;
            return string.Join("\n", registros);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            lock (Registros)
            {
                return string.Join(",", Registros.Where(p => p.Value.Count > 0).Select(p => p.Key));
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName, OwnerData);
            return RegistrosDe(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pDataOUT = new object[0];
                pStError = "Usuario no indicado";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        /// <summary>Opens the service at baseAddress + "KBpPresuWCF" over net.tcp.</summary>
        public static ServiceHost Hospedar(string baseAddress)
        {
            ServiceHost host = new ServiceHost(typeof(KBpPresuWCF), new Uri(baseAddress));
            host.AddServiceEndpoint(typeof(IKBpPresuWCF), new NetTcpBinding(SecurityMode.None), "KBpPresuWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            ServiceHost host = Hospedar(args.Length > 0 ? args[0] : "net.tcp://localhost:8523/");
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
