/*
 * Exposes a COM-visible class that forwards each call from a COM client to a WCF channel typed by
 * IKNmConanWCF and turns WCF failures into COMException. Set_Appserver must run first to create
 * the channel. ProgramLogin then stores its payload so that InicializaServer can later rebuild the
 * channel and log in again. Several methods react to a CommunicationException by calling
 * InicializaServer and repeating the call once, while the others only report it. COM values such
 * as DBNull or a single value are reshaped into object arrays before they cross the channel, and
 * Dispose closes the channel or aborts it when it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using KNmConanBD.ServiceReference;

namespace KNmConanBD
{
    [Guid("7237FF65-FE9A-453D-8B24-7E1AE0EE4B8D")]
    [ProgId("KNmConanBD.KNmConan")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class KNmConan : IKNmConan, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// The channel that every forwarding method calls. It is null until Set_Appserver runs, so
        /// a call made before that throws NullReferenceException, which the catch-all blocks raise
        /// as a COMException.
        /// </summary>
        IKNmConanWCF com;
        /// <summary>
        /// Fixed text appended after the exception type name in timeout and communication errors
        /// sent to COM; some methods put two spaces between the two parts and others none.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Payload of the latest ProgramLogin call, replayed by InicializaServer.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// These two receive the outputs of the replayed login; g_Txterror becomes the COMException
        /// text when that login returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// These two hold the arguments of the latest Set_Appserver call and are reused unchanged
        /// when reconnecting.
        /// </summary>
        string g_valueA;
        string g_valueB; 
        /// <summary>
        /// Leaves com null; Set_Appserver has to be called before any forwarding method.
        /// </summary>
        public KNmConan()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the stored settings and logs in again with the stored payload.
        /// This only works after one earlier Set_Appserver and ProgramLogin. A login result of 1 is
        /// raised as a COMException that carries the error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            // ProgramLogin reports channel failures as 1 instead of throwing, so a reconnect to a
            // service that is still unreachable ends here as a COMException carrying that
            // failure's message.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);

        }
  



        /// <summary>
        /// Creates a new channel every time it is called and aborts the channel it replaces. The
        /// arguments are stored for later reconnects.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Abort drops the old channel at once without the close handshake, which throws on a
            // faulted channel.
            if (com != null)
                ((IClientChannel)com).Abort();
            // The casts to IClientChannel in this method and in Dispose assume that the channel
            // returned here also implements that interface.
            com = new ServiceWrapper<IKNmConanWCF>(valueA, valueB).Channel;
        }

   
        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sends a delta to the provider. After a communication failure or timeout it reconnects
        /// once. Only after a communication failure is the call repeated: a timed-out delta may
        /// already be applied, so the timeout reaches COM as an error. A second failure is not
        /// caught here.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object returnValue;
            try
            {
                returnValue = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result would marshal to COM as an empty variant; DBNull.Value marshals as
                // a null variant instead.
                return returnValue == null ? DBNull.Value : returnValue;
            }
            catch (FaultException ex)
            { throw new COMException(ex.Message); }
            catch (CommunicationException)
            {
                // This catch must stay after the FaultException one: FaultException derives from
                // CommunicationException, so moving it would make a service fault reconnect and
                // resend the delta.
                InicializaServer();
                returnValue = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return returnValue == null ? DBNull.Value : returnValue;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                // The reconnect happens before the throw, so the caller's next call runs on a new,
                // logged-in channel.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                // Anything else, such as a null channel, reaches COM as the exception type name
                // followed directly by its message, with no separator.
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Fetches records from a provider. It reshapes the variant Params into the object array
        /// that the contract needs, and it repeats the request once after either a communication
        /// failure or a timeout.
        /// </summary>
        public object AS_GetRecords(
                 string ProviderName,
                 int Count,
                 out int RecsOut,
                 int Options,
                 string CommandText,
                 ref object Params,
                 ref object OwnerData)
        {
            if (CommandText == null) { CommandText = ""; }
            // DBNull becomes empty text here, and the test below then wraps it. Params = DBNull
            // gives Params2 = { "" }, an object[] passes through as it is, and a single value such
            // as 5 gives { 5 }.
            if (Params is DBNull) { Params = ""; }

            object[] Params2;

            if ((Params is object[]) && (!(Params is DBNull)))
            {
                Params2 = (object[])Params;
            }
            else
            {
                Params2 = new object[1];
                Params2[0] = Params;
            }

            object returnValue;

            try
            {
                returnValue = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                // Params is reset to empty text, so whatever the service returned in Params2 is
                // not copied back to the caller's ref argument.
                Params = "";
                return returnValue;
            }
            catch (FaultException ex)
            { throw new COMException(ex.Message); }
            catch (CommunicationException)
            {
                // Like the one in AS_ApplyUpdates, this catch has to follow the FaultException
                // catch.
                InicializaServer();
                returnValue = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                Params = "";
                return returnValue;
            }
            catch (TimeoutException)
            {
                // A timeout also leads to one repeated request after the reconnect. If that repeat
                // fails too, its exception leaves this catch block without passing through the
                // catch-all below.
                InicializaServer();
                returnValue = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                Params = "";
                return returnValue;
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }

        }
        /// <summary>
        /// DBNull is replaced by { "" }, and any other Data must already be an object[]. The cast
        /// runs before the try, so a wrong type leaves as an InvalidCastException and is not
        /// wrapped in a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Data1;
            if (!(Data is DBNull))
            {
                Data1 = (object[])Data;
            }
            else
            {
                Data1 = new object[1];
                Data1[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, Data1);
            }
            catch (FaultException ex)
            { throw new COMException(ex.Message); }
            catch (CommunicationException)
            {
                // Only a communication failure leads to a reconnect and one repeated call; unlike
                // AS_ApplyUpdates, a timeout is reported without reconnecting.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Data1);
            }
            catch (TimeoutException ex)
            { throw new COMException(ex.GetType().FullName + Message); }

            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }
        public object AS_GetProviderNames()
        {

            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            { throw new COMException(ex.Message); }
            catch (CommunicationException)
            {
                // The same reconnect-and-repeat pattern is used here; a failure of the repeated
                // call is not caught by this method.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            { throw new COMException(ex.GetType().FullName + Message); }

            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }
        /// <summary>
        /// Passes the request on unchanged, with OwnerData travelling by ref through the channel.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            { throw new COMException(ex.Message); }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            { throw new COMException(ex.GetType().FullName + Message); }

            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }
        /// <summary>
        /// Row goes to the channel as it is, with none of the DBNull handling that AS_DataRequest
        /// applies.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            { throw new COMException(ex.Message); }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            { throw new COMException(ex.GetType().FullName + Message); }

            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }
        /// <summary>
        /// Never reconnects. A communication failure reaches COM with its own message, and the
        /// channel stays broken until a reconnecting method or Set_Appserver rebuilds it.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            { throw new COMException(ex.Message); }
            catch (TimeoutException ex)
            { throw new COMException(ex.GetType().FullName + Message); }

            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }
        /// <summary>
        /// Logs in over the current channel. Channel failures and timeouts are not thrown: they
        /// come back as 1, with the error text and 0 in p_data_out, and InicializaServer relies on
        /// that to detect them.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The payload is stored before the cast, so a replayed login uses the payload of
                // the latest attempt, even an attempt that failed.
                g_data_in = p_data_in;
                // A payload that is not an array throws InvalidCastException, which the last catch
                // raises as a COMException with only its message.
                object[] data_in1 = (object[])p_data_in;
                object[] data_out1;
                int cod_result = com.ProgramLogin(data_in1, out data_out1, out p_txtError);
                p_data_out = data_out1;
                return cod_result;

            }
            catch (FaultException ex)
            { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }

            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }
        /// <summary>
        /// As in AS_DataRequest, DBNull becomes { "" }, other input must be an object[], and the
        /// cast runs outside the try. Generic never reconnects: communication failures and timeouts
        /// both reach COM as the type name followed by Message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] data_in1;

            if (pDataIN is DBNull)
            {
                data_in1 = new object[1];
                data_in1[0] = "";
            }
            else
            {
                data_in1 = (object[])pDataIN;
            }

            try
            {
                object[] data_out1;
                int cod_result = com.Generic(data_in1, out data_out1);
                pDataOUT = data_out1;
                return cod_result;
            }
            catch (FaultException ex)
            { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            { throw new COMException(ex.GetType().FullName + Message); }
            catch (TimeoutException ex)
            { throw new COMException(ex.GetType().FullName + Message); }

            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's date and time. This method and the others down to AsignaEmpresa do
        /// not reconnect; each one reports every failure as a COMException.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException Ex)
            {
                throw new COMException(Ex.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            { throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message); }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException Ex)
            {
                throw new COMException(Ex.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            { throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message); }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast runs inside the try, so an argument that is not an array reaches COM as
                // a COMException naming InvalidCastException.
                object[] pArrPrograma1 = (object[])pArrPrograma;
                object[] pDataOUT1;
                com.BuscarPathProgramaArreglo(pArrPrograma1, pStParams, pStTipUsua, pStCodUsua, out pDataOUT1);
                pDataOUT = pDataOUT1;
            }
            catch (FaultException Ex)
            {
                throw new COMException(Ex.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            { throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message); }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged; pDataIN must be an object[].
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pDataIN1 = (object[])pDataIN;
                return com.GenerarRMT(pDataIN1);
            }
            catch (FaultException Ex)
            {
                throw new COMException(Ex.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            { throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message); }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns nothing, so the caller can tell success only by the absence of a COMException.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pDataIN1 = (object[])pDataIN;
                com.AsignaEmpresa(pDataIN1);
            }
            catch (FaultException Ex)
            {
                throw new COMException(Ex.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            { throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Message); }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Reconnects once after a communication failure or timeout. Only after a communication
        /// failure is the whole call repeated, including the input cast: a timed-out statement may
        /// already have run, so the timeout reaches COM as an error.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataIN1 = (object[])pDataIN;
                object[] pDataOUT1;
                int codResult = com.EjecutarSQL(pDataIN1, out pDataOUT1, out pStError);
                pDataOUT = pDataOUT1;
                return codResult;
            }
            catch (FaultException ex)
            { throw new COMException(ex.Message); }
            catch (CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because the variables declared in the try block are out of
                // scope in this catch.
                object[] pDataIN1 = (object[])pDataIN;
                object[] pDataOUT1;
                int codResult = com.EjecutarSQL(pDataIN1, out pDataOUT1, out pStError);
                pDataOUT = pDataOUT1;
                return codResult;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                throw new COMException(ex.GetType().FullName + Message);
            }

            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// Close would throw on a faulted channel, so a faulted channel is aborted instead. com is
        /// not cleared, so any later call on this object goes to the closed channel until
        /// Set_Appserver replaces it.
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
