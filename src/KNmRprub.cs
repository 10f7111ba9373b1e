/*
 * Exposes a COM class that forwards each call to a sessionful WCF service through the channel in
 * com, turning COM variants such as DBNull or non-array values into the object arrays the contract
 * takes and turning WCF errors into COMException. Set_Appserver must run first to build the
 * channel and record host and port. ProgramLogin saves its input so InicializaServer can rebuild
 * the channel and log in again. Some methods reconnect and retry once on connection errors or
 * timeouts. Others report an inactivity message instead, and Dispose closes or aborts the channel.
 */
using System;

using System.Runtime.InteropServices;
#region WCF
using System.ServiceModel;
using KNmRprubBD.ServiceReference;
using KactusDiscovery;
#endregion
namespace KNmRprubBD
{
    /// <summary>
    /// AutoDual generates a dual class interface, so COM clients can call the public members,
    /// including the AS_ methods, by name or through the vtable.
    /// </summary>
    [Guid("278A4182-A2B1-46A1-9882-7229941F922A")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KNmRprubBD.KNmRprub")]
    public class KNmRprub : IDataGateway, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Replaced on every Set_Appserver call; the previous channel is aborted.
        /// </summary>
        IKNmRprubWCF com;
        /// <summary>
        /// Last login input, kept so InicializaServer can replay ProgramLogin on a new channel
        /// after a connection failure.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// g_data_out and g_Txterror hold the outputs of that replayed login; only InicializaServer
        /// writes and reads them.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Endpoint values from the last Set_Appserver call, reused by InicializaServer to rebuild
        /// the channel.
        /// </summary>
        string g_host;
        string g_port;

        /// <summary>
        /// A null service result is returned as DBNull.Value so COM clients receive a Null variant.
        /// FaultException is caught before CommunicationException because it derives from it; with
        /// the order reversed, service faults would take the reconnect path.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {

            try
            {
                 var result= com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                 return (result == null) ? DBNull.Value : result;
            }
            catch (FaultException exFault)
            {   
               throw new COMException(exFault.Message);
            }

            catch (CommunicationException)
            {
               // Reconnects, logs in again and retries once. The retry runs outside the try, so an
               // error on it reaches the caller as the raw WCF exception rather than a
               // COMException.
               InicializaServer();
               var result= com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                
                
               return (result == null) ? DBNull.Value : result;
            }
            catch (TimeoutException)
            {
               // A timeout is handled like a broken connection here: new channel, replayed login,
               // one retry.
               InicializaServer();
               var result= com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

               return (result == null) ? DBNull.Value : result;
            }

            catch (Exception ex)
            {
                // Any other error becomes a COMException whose message is the exception type name
                // directly followed by its message, with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes COM input first: a null CommandText becomes an empty string and a DBNull
        /// Params becomes an empty string. Any non-array value is then wrapped in a one-element
        /// array because the contract takes object[]. For example, Params = 5 is sent as {5} and
        /// DBNull is sent as {""}.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
             
             object[] pArrParams;

            if (!(Params is object[]))
            {
                pArrParams = new object[1];
                pArrParams[0] = Params;
            }
            else pArrParams = (object[])Params;


            try
            {
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pArrParams, ref OwnerData);
                // The ref Params handed back to the caller is reset to an empty string; whatever
                // the service wrote into pArrParams is not returned.
                Params = "";
                return result;
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

            }
             catch (CommunicationException)
            {
               // Retries once on a fresh, logged-in channel with the already normalized
               // pArrParams.
               InicializaServer();
               var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pArrParams, ref OwnerData);
               Params = "";
               return result;

            }

            catch (TimeoutException)
            {
                InicializaServer();
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pArrParams, ref OwnerData);
                Params = "";
                return result;
                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);


            }

        }
        
        /// <summary>
        /// A DBNull Data is sent as {""}. Any other value is cast to object[] before the try, so a
        /// non-array value throws InvalidCastException straight to the caller instead of a
        /// COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {       
            object[] pArrData;

            if (!(Data is DBNull)) pArrData = (object[])Data;
            else
            {
                pArrData = new object[1];
                pArrData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, pArrData);

            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

            }
             catch (CommunicationException)
            {
               // Only connection errors are retried here; a timeout is reported with
               // InactivityMessage instead.
               InicializaServer();
               return com.AS_DataRequest(ProviderName, pArrData);
               

            }

            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);


            }
        }

        /// <summary>
        /// Spanish user-facing text appended to the exception type name when a call times out or,
        /// in some methods, loses its connection.
        /// </summary>
        private string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Like AS_GetParams and AS_RowRequest, retries once after a reconnect on
        /// CommunicationException but does not retry timeouts.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();

            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

            }
             catch (CommunicationException)
            {
               InicializaServer();
               return com.AS_GetProviderNames();
               

            }
            catch (TimeoutException ex)
            {
                
                throw new COMException(ex.GetType().FullName + InactivityMessage);

            }
            catch (Exception ex)
            {                
                throw new COMException(ex.GetType().FullName + ex.Message);


            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

            }
             catch (CommunicationException)
            {
               InicializaServer();
               return com.AS_GetParams(ProviderName, ref OwnerData);
               

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);


            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
             catch (CommunicationException)
            {
               InicializaServer();
               return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
               

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);


            }
        }
        /// <summary>
        /// No retry: connection errors and timeouts both become COMException, so the caller has to
        /// recover on its own.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

            }
             catch (CommunicationException exCom)
            {
                throw new COMException(exCom.Message);                   
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);


            }
        }

        /// <summary>
        /// Stores the input in g_data_in before the call, so even a failed attempt becomes the
        /// login that InicializaServer replays. Connection errors and timeouts do not throw: the
        /// method returns 0, sets p_data_out to a boxed 0 and puts the message in p_txtError. A
        /// non-array input fails the cast and surfaces through the last catch as a COMException
        /// carrying only the message.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] param = (object[])p_data_in;
                object[] p_dataOut;
                int result = com.ProgramLogin(param, out p_dataOut, out p_txtError);
                p_data_out = p_dataOut;
                return result;
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

               
                
            }
             catch (CommunicationException exCom)
            {
               p_data_out = 0;
               p_txtError = exCom.Message;
               return 0;


            }
            catch (TimeoutException exTimeout)
            {
               p_data_out = 0;
               p_txtError = exTimeout.Message;
               return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        
        /// <summary>
        /// A DBNull input is sent as {""}. Other values are cast outside the try, so a non-array
        /// throws InvalidCastException unwrapped. No reconnect takes place: connection errors and
        /// timeouts both give the type name plus InactivityMessage.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] param;

            if (pDataIN is DBNull)
            {
                param = new object[1];
                param[0] = "";
            }
            else param = (object[])pDataIN;        
            try
            {
                object[] p_dataOut;
                int result = com.Generic(param, out p_dataOut);
                pDataOUT = p_dataOut;
                return result;
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
                
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);


            }
            catch (TimeoutException ex)
            {
                
                throw new COMException(ex.GetType().FullName + InactivityMessage);
                

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
                

            }
        }

        /// <summary>
        /// This method and the ones after it up to EjecutarSQL never retry, and they separate the
        /// type name from the message with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

            }
             catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);

            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] p_dataOut;
                // The cast is inside the try, so a non-array pArrPrograma arrives as a
                // COMException from the last catch, with its type name included.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out p_dataOut);
                pDataOUT = p_dataOut;
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
                

            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                

            }
        }


        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // A non-array pDataIN fails this cast inside the try and is reported by the last
                // catch.
                return com.GenerarRMT((object[])pDataIN);
            }

            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

            }
            catch (CommunicationException ex)
            {
          
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);


            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                

            }
        }

        public void AsignaEmpresa(object pDataIN)
        { 
            try
            {
                // The cast sits inside the try, so a wrong input type ends as a COMException with
                // the type name.
                com.AsignaEmpresa((object[])pDataIN);

            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

                
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                

            }
        }
        /// <summary>
        /// Reconnects and retries once on both connection errors and timeouts. The retry repeats
        /// the cast and call outside the try, so its failures reach the caller unwrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pArrError;
                int response = com.EjecutarSQL((object[])pDataIN, out pArrError, out pStError);
                pDataOUT = pArrError;
                return response;
            }
            
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);


            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] pArrError;
                int response = com.EjecutarSQL((object[])pDataIN, out pArrError, out pStError);
                pDataOUT = pArrError;
                return response;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pArrError;
                int response = com.EjecutarSQL((object[])pDataIN, out pArrError, out pStError);
                pDataOUT = pArrError;
                return response;
            }
            catch (Exception ex)
            {
                
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);


            }
        }

        /// <summary>
        /// Rebuilds the channel from the saved host and port, then repeats the last ProgramLogin,
        /// so Set_Appserver and ProgramLogin must both have run earlier. The contract requires
        /// sessions, so the new channel starts a new server session that needs this login. A return
        /// of 1 is raised with the server's error text. ProgramLogin returns 0 on connection
        /// errors, so a reconnect that cannot reach the server does not throw here and the caller's
        /// retry still runs.
        /// </summary>
        void InicializaServer()
        {             
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);

       }        
        /// <summary>
        /// Records the endpoint for later reconnects and creates the new wrapper before touching
        /// the old channel, so com keeps its previous channel if construction throws. Abort is used
        /// rather than Close because the old channel may be faulted.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_host = valueA;
            g_port = valueB;

            var client = new ServiceWrapper<IKNmRprubWCF>(valueA, valueB);
            if (com != null) ((IClientChannel)com).Abort();
            com = client.Channel;

        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Aborts a faulted channel, since Close on a faulted WCF channel throws, and closes it
        /// otherwise.
        /// </summary>
        public void Dispose()
        {

            if (com != null)
                if(((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
        }
       
    }
}
