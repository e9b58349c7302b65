/*
 * Exposes a COM-callable app-server object that forwards each call to a sessionful WCF channel of
 * type IKBpPresuWCF, both for the Midas.IAppServer members and for a set of program-specific
 * operations. Set_Appserver must run first to build the channel and remember its address.
 * ProgramLogin stores its input so that InicializaServer can later rebuild the channel and replay
 * the login. Most methods turn WCF failures into COMException for the COM client: service faults
 * pass their own message, and communication or timeout errors either cause one reconnect-and-retry
 * or report the stored inactivity message, depending on the method. Dispose closes or aborts the
 * current channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using KBpPresuBD.ServiceReference;

namespace KBpPresuBD
{
    /// <summary>
    /// COM interface published under a fixed GUID; COM clients bind to its method layout, so
    /// reordering or inserting members changes the slots they call through.
    /// </summary>
    [ComVisible(true)]
    [Guid("4FC02C2F-95E3-41D0-86B1-1BABCB444C8D")]
    public interface IKBpPresu
    {
        void Set_Appserver(string pStDireccion, string pStServicio);
        Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        Int32 Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

    /// <summary>
    /// Registered for COM under a fixed ProgId and GUID; AutoDual builds a class interface from the
    /// public members, so changing public members changes what COM clients see.
    /// </summary>
    [ComVisible(true)]
    [ProgId("KBpPresuBD.KBpPresu")]
    [Guid("6D17115E-05B3-4837-B4F4-B56B0EB5142A")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    
    public class KBpPresu : Midas.IAppServer, IKBpPresu, IDisposable
    {

        /// <summary>
        /// Current WCF channel, null until Set_Appserver runs and replaced on each reconnect. A
        /// call made before then raises NullReferenceException inside the try, which the general
        /// catch clause wraps into a COMException.
        /// </summary>
        IKBpPresuWCF com;
        /// <summary>
        /// Text sent to COM clients after a timeout, and in some methods after a communication
        /// failure, prefixed by the exception type name, for example "System.TimeoutException"
        /// followed by this text.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last input given to ProgramLogin; InicializaServer replays it after a reconnect so the
        /// new session is logged in with the same data.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receives the output of the login replayed by InicializaServer.
        /// </summary>
        object g_data_out;
        /// <summary>
        /// Error text of the replayed login; it becomes the COMException message when that login
        /// returns 1.
        /// </summary>
        string g_Txterror;
        /// <summary>
        /// Address and service last passed to Set_Appserver, kept so InicializaServer can rebuild
        /// the channel with the same values.
        /// </summary>
        string g_direccion;
        string g_servicio;


        public KBpPresu()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the stored address and service, then repeats ProgramLogin with
        /// the stored input before the caller retries its failed call. Only a login result of 1
        /// counts as failure here. ProgramLogin returns 0 when the login itself hits a
        /// communication or timeout error, so that case does not throw and the caller goes on to
        /// its retry.
        /// </summary>
        void InicializaServer()
        {

            //Re conecta
            Set_Appserver(g_direccion, g_servicio);
            //Login de programa
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }

        }

        public void Set_Appserver(string pStDireccion, string pStServicio)
        {
            // Stored before the channel is built, so they hold the new values even if building it
            // throws.
            g_direccion = pStDireccion;
            g_servicio = pStServicio;
            // The previous channel, faulted by a dropped connection or still open when the address
            // is set again, is aborted once the new one is made; Dispose closes the latest.
            IKBpPresuWCF anterior = com;
            // Built before the old channel is aborted; if construction throws, com still refers to
            // the previous channel.
            com = new ServiceWrapper<IKBpPresuWCF>(pStDireccion, pStServicio).Channel;
            if (anterior != null)
            {
                ((IClientChannel)anterior).Abort();
            }
        }


        #region Midas.IAppServer Members
        /// <summary>
        /// Forwards a delta to the service and reconnects and retries once on a communication or
        /// timeout error. A failure of the retry is thrown from inside its catch clause, so the
        /// later clauses do not wrap it and it reaches the caller as the raw exception.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {

            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result becomes DBNull.Value, which COM interop marshals as a Null variant
                // instead of an Empty one.
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                return (result);
            }
            catch (FaultException e)
            {
                // Clause order matters: FaultException derives from CommunicationException, so
                // this clause must stay first, or service faults would trigger a reconnect instead
                // of being reported.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                {
                    return System.DBNull.Value;
                }
                return (result);

            }
            catch (TimeoutException)
            {

                InicializaServer();

                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                {
                    return System.DBNull.Value;
                }
                return (result);

            }
            catch (Exception e)
            {
                // Any other exception, such as an invalid cast or a null channel, becomes a
                // COMException whose message is the type name followed directly by the original
                // message.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalizes COM arguments before forwarding: a null command becomes an empty string, and
        /// Params is always sent as an object array. For example, Params 5 is sent as {5}, DBNull
        /// becomes "" and is sent as {""}, and an object[] is sent unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            if (CommandText == null)
            {
                CommandText = "";
            }

            if (Params is System.DBNull)
            {
                Params = "";
            }

            object[] myparams;
            if ((Params is Object[]) && !(Params is System.DBNull))
            {
                myparams = (object[])Params;

            }
            else
            {
                myparams = new Object[1];
                myparams[0] = Params;
            }


            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref myparams, ref OwnerData);
                // Params goes back to the caller as an empty string, not as the array the service
                // returned by ref.
                Params = "";
                return result;

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Reuses the normalized myparams built before the try, so the retry sends the same
                // request.
                InicializaServer();

                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref myparams, ref OwnerData);
                Params = "";
                return result;

            }
            catch (TimeoutException)
            {

                InicializaServer();

                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref myparams, ref OwnerData);
                Params = "";
                return result;

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Data must be DBNull or an object array. DBNull is sent as {""}; any other non-array
        /// value fails the cast inside the try and is reported as a COMException naming
        /// InvalidCastException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            // Declared outside the try so the retry in the CommunicationException clause can
            // resend the same array.
            object[] myparams = null;
            try
            {
                if (!(Data is System.DBNull))
                {
                    myparams = (object[])Data;
                }
                else
                {
                    myparams = new Object[1];
                    myparams[0] = "";

                }

                return com.AS_DataRequest(ProviderName, myparams);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Only communication failures reconnect here; a timeout reports the inactivity
                // message without retrying.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, myparams);

            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Same handling as AS_DataRequest: one reconnect and retry on a communication failure, and
        /// the inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }

            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Handled like AS_GetProviderNames; OwnerData goes to the service by ref and comes back
        /// with whatever the service set.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }

            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Handled like AS_GetProviderNames; Row and RequestType are passed to the service
        /// unchanged.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }

            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Never retries. A communication failure is reported with its own message, and a timeout
        /// with the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }

            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region "Implementaciones "

        /// <summary>
        /// Sends the login and returns the service's result code. The input is stored before the
        /// call so InicializaServer can replay it even when this login fails. Communication and
        /// timeout errors are not thrown: they return 0, with p_data_out set to 0 and the exception
        /// text in p_txtError.
        /// </summary>
        public Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // A non-array input fails this cast after g_data_in is already set, and becomes a
                // COMException carrying only the exception message.
                object[] myparams = (object[])p_data_in;
                object[] myparamsout;
                Int32 myresult = com.ProgramLogin(myparams, out myparamsout, out p_txtError);
                p_data_out = myparamsout;
                return myresult;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }

            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }

            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }

            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// Forwards a generic request without any retry; both kinds of connection error report the
        /// inactivity message.
        /// </summary>
        public Int32 Generic(object pDataIN, out object pDataOUT)
        {

            object[] myparams;
            if (pDataIN is System.DBNull)
            {
                myparams = new Object[1];
                myparams[0] = "";

            }
            else
            {
                // This cast is outside the try, so an input that is neither DBNull nor an object
                // array throws InvalidCastException to the caller without being wrapped.
                myparams = (object[])pDataIN;
            }


            try
            {
                Object[] myparamsout;
                Int32 myresult = com.Generic(myparams, out myparamsout);
                pDataOUT = myparamsout;
                return myresult;

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Like the program operations below it, this does not reconnect; connection errors report
        /// the type name, two spaces, then the inactivity message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }


        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// pArrPrograma must be an object array, or the cast fails and is wrapped by the general
        /// clause; the service's array comes back through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] myparams = (object[])pArrPrograma;
                object[] myresult;

                com.BuscarPathProgramaArreglo(myparams, pStParams, pStTipUsua, pStCodUsua, out myresult);

                pDataOUT = myresult;

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }



        }
        /// <summary>
        /// Returns the service's integer result unchanged; a non-array input is reported through
        /// the general clause.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] myparams = (object[])pDataIN;
                return com.GenerarRMT(myparams);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Sends the input array to the service; there is no result to pass back.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] myparams = (object[])pDataIN;
                    com.AsignaEmpresa(myparams);

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Executes a request through the service with one reconnect-and-retry on communication or
        /// timeout errors. Each catch clause casts the input again because the array from the try
        /// is out of scope there. A failure of the retry leaves the method as the raw exception.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] myparams = (object[])pDataIN;
                object[] myresult;
                int myerror = com.EjecutarSQL(myparams, out myresult, out pStError);

                pDataOUT = myresult;
                return myerror;

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] myparams = (object[])pDataIN;
                object[] myresult;
                int myerror = com.EjecutarSQL(myparams, out myresult, out pStError);

                pDataOUT = myresult;
                return myerror;
            }

            catch (TimeoutException)
            {
                InicializaServer();
                object[] myparams = (object[])pDataIN;
                object[] myresult;
                int myerror = com.EjecutarSQL(myparams, out myresult, out pStError);

                pDataOUT = myresult;
                return myerror;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        

        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Close on a faulted channel throws, so a faulted channel is aborted and any other is
        /// closed gracefully. If Set_Appserver never ran, there is nothing to release.
        /// </summary>
        public void Dispose()
        {

            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }

        }



    }
}
