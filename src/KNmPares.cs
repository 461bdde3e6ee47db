/*
 * Exposes a WCF service to COM clients by forwarding each call to the IKNmParesWCF channel held in
 * com and turning exceptions into COMException for the caller. Set_Appserver must run first
 * because it builds the channel, and ProgramLogin stores its input so InicializaServer can rebuild
 * the channel and replay the same login. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL reconnect
 * and repeat the call once after a CommunicationException or TimeoutException. AS_DataRequest,
 * AS_GetProviderNames, AS_GetParams and AS_RowRequest reconnect only on CommunicationException,
 * and the other methods report failures without reconnecting. Variant inputs such as DBNull or
 * single values are reshaped into the object arrays the service contract takes.
 */
using Midas;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using KNmParesBD.ServiceReference;
namespace KNmParesBD
{
    /// <summary>
    /// The fixed Guid and ProgId identify the class in COM registration. AutoDual makes every
    /// public method callable from COM, including the AS_ methods that IKNmPares does not declare.
    /// </summary>
    [Guid("053EC5B2-B3B0-4D2B-AF3B-68F3583815B7")]
    [ComVisible(true)]
    [ProgId("KNmParesBD.KNmPares")]
    [ClassInterface(ClassInterfaceType.AutoDual)]


    public class KNmPares : IKNmPares, IAppServer, IDisposable
    {
        /// <summary>
        /// Text appended after the exception type name when a timeout or communication failure is
        /// reported instead of being retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Holds null until Set_Appserver runs. It is cast to IClientChannel for Abort, Close and
        /// State, so the channel object must implement that interface.
        /// </summary>
        IKNmParesWCF com;
        /// <summary>
        /// Reuses the last server, port and login input stored by Set_Appserver and ProgramLogin,
        /// so both must have run before any retry path. A login result of 1 is raised with the
        /// service's error text. ProgramLogin returns 0 on communication or timeout failure, so in
        /// that case this method returns normally.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// No channel is created here, so any call made before Set_Appserver fails on a null com.
        /// </summary>
        public KNmPares()
        {
        }
        /// <summary>
        /// Stores both values so InicializaServer can rebuild the same channel later. The previous
        /// channel is aborted before com is replaced, as it may be faulted.
        /// </summary>
        public void Set_Appserver(string servidor, string puerto)
        {
            g_servidor = servidor;
            g_puerto = puerto;
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IKNmParesWCF>(servidor, puerto).Channel;
        }
        /// <summary>
        /// Written by ProgramLogin and replayed unchanged by InicializaServer on every reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of replayed logins only, together with g_Txterror, which becomes the
        /// COMException text when the login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        private string g_servidor;
        private string g_puerto;
        /// <summary>
        /// Forwards a delta to the service and returns the service result, or DBNull.Value when
        /// that result is null, so the COM client receives a null variant rather than an empty
        /// reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {

            // FaultException derives from CommunicationException, so its handler must come first.
            // Otherwise an error reported by the service would trigger a reconnect and a second
            // attempt.
            try
            {
                var X = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (X == null)
                    return DBNull.Value;
                else
                    return X;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The repeated call sits outside any try block, so if it fails again the WCF
                // exception reaches the caller unconverted.
                InicializaServer();
                var X = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (X == null)
                    return DBNull.Value;
                else
                    return X;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var X = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (X == null)
                    return DBNull.Value;
                else
                    return X;
            }
            catch (Exception ex)
            {
                // The type name and message are joined with no separator, giving text such as
                // "System.InvalidCastExceptionSpecified cast is not valid.".
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        /// <summary>
        /// Normalizes the COM arguments before the call. A null CommandText becomes "", and Params
        /// becomes an object array. DBNull becomes [""], a single value 7 becomes [7], and an
        /// existing array is passed as is.
        /// </summary>
        public object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref Object Params, ref Object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            if (Params is DBNull)
                Params = "";

            object[] o;
            if (Params is object[])
            {
                o = (object[])Params;
            }
            else
            {
                o = new object[1];
                o[0] = Params;
            }

            try
            {
                var XX = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref o, ref OwnerData);

                // The caller always gets "" back in Params, so any array the service returns
                // through the ref argument o is discarded.
                Params = "";

                return XX;

            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {

                InicializaServer();

                // Repeats the call with the same o array built before the first attempt.
                var XX = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref o, ref OwnerData);

                Params = "";

                return XX;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                var XX = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref o, ref OwnerData);

                Params = "";

                return XX;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// DBNull becomes the one-element array [""]. Any other value is cast directly to object[].
        /// That cast happens before the try block, so a non-array value reaches the caller as
        /// InvalidCastException rather than COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, Object Data)
        {
            object[] o;
            if (!(Data is DBNull))
            {
                o = (object[])Data;
            }
            else
            {
                o = new object[1];
                o[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, o);
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {

                InicializaServer();

                return com.AS_DataRequest(ProviderName, o);

            }
            catch (TimeoutException tex)
            {
                // Unlike AS_ApplyUpdates and AS_GetRecords, a timeout here does not reconnect and
                // is reported with the fixed Message text.
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        /// <summary>
        /// Takes no arguments and retries once after a reconnect, but only on
        /// CommunicationException.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {

                InicializaServer();

                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// OwnerData is passed by ref on both attempts, so the caller sees whatever the last
        /// successful call wrote back.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Row is forwarded unchanged, without the DBNull or array reshaping done in AS_GetRecords.
        /// </summary>
        public object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects. A CommunicationException is passed through with its own message, not
        /// the fixed Message text.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
    public int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
    {
        try
        {


            // Stored before the cast, so even an input that fails the object[] cast becomes the
            // value InicializaServer later replays.
            g_data_in = p_data_in;
            object[] pDataIN = (object[])p_data_in;
            object[] pDataOUT;

            int result = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);


            p_data_out = pDataOUT;
            return result;

        }
        catch (FaultException ex)
        {

            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
            // Communication and timeout failures are returned as values, not thrown: result 0, a
            // boxed 0 in p_data_out and the exception text in p_txtError.
            p_data_out = 0;
            p_txtError = ex.Message;
            return 0;
        }
        catch (TimeoutException tex)
        {
            p_data_out = 0;
            p_txtError = tex.Message;
            return 0;
        }
        catch (Exception ex)
        {
            throw new COMException(ex.Message);
        }
    }
    /// <summary>
    /// Runs a general-purpose service operation and returns its integer result, with output in
    /// pDataOUT. DBNull becomes [""], and other values must already be object arrays. The cast
    /// precedes the try block, so a wrong type is not converted to COMException.
    /// </summary>
    public int Generic(object pDataIN, out object pDataOUT)
    {

        object[] o;
        if (pDataIN is DBNull)
        {
            o = new object[1];
            o[0] = "";
        }
        else
        {
            o = (object[])pDataIN;
        }
        try
        {

         

            object[] xx;
            int a = com.Generic(o, out xx);

            pDataOUT = xx;

            return a;

        }
        catch (FaultException ex)
        {

            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
            // Communication failures are reported with the fixed Message text and do not
            // reconnect.
            throw new COMException(ex.GetType().FullName + Message);
        }
        catch (TimeoutException tex)
        {
            throw new COMException(tex.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
    }
    /// <summary>
    /// Returns the DateTime supplied by the service. From here on, failure texts put two spaces
    /// between the type name and the message.
    /// </summary>
    public DateTime BuscarFechaServidor()
    {
        try
        {

            return com.BuscarFechaServidor();
        }
        catch (FaultException ex)
        {

            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + Message);
        }
        catch (TimeoutException tex)
        {
            throw new COMException(tex.GetType().FullName + "  " + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }
    /// <summary>
    /// Passes the program code string through. Any failure becomes a COMException with no retry.
    /// </summary>
    public void ActualizarSalidas(string pStCodProg)
    {

        try
        {

            com.ActualizarSalidas(pStCodProg);
        }
        catch (FaultException ex)
        {

            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + Message);
        }
        catch (TimeoutException tex)
        {
            throw new COMException(tex.GetType().FullName + "  " + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }
    /// <summary>
    /// The cast is inside the try block, so a non-array pArrPrograma surfaces as a COMException
    /// naming System.InvalidCastException. pDataOUT is assigned only when the call succeeds.
    /// </summary>
    public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
    {
        try
        {

            object[] o = (object[])pArrPrograma;
            object[] xx;
            com.BuscarPathProgramaArreglo(o, pStParams, pStTipUsua, pStCodUsua, out xx);
            pDataOUT = xx;
            

        }
        catch (FaultException ex)
        {

            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + Message);
        }
        catch (TimeoutException tex)
        {
            throw new COMException(tex.GetType().FullName + "  " + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }
    /// <summary>
    /// pDataIN must be an object array. The integer from the service is returned unchanged.
    /// </summary>
    public int GenerarRMT(object pDataIN)
    {
        try
        {
            object[] o = (object[])pDataIN;
          

            return com.GenerarRMT(o);

        }
        catch (FaultException ex)
        {

            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + Message);
        }
        catch (TimeoutException tex)
        {
            throw new COMException(tex.GetType().FullName + "  " + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }
    /// <summary>
    /// Sends the array to the service with no result. The same cast rule as GenerarRMT applies.
    /// </summary>
    public void AsignaEmpresa(object pDataIN)
    {
        try
        {
            object[] o = (object[])pDataIN;
            com.AsignaEmpresa(o);
        }
        catch (FaultException ex)
        {

            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + Message);
        }
        catch (TimeoutException tex)
        {
            throw new COMException(tex.GetType().FullName + "  " + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }
    /// <summary>
    /// Returns the service's integer result with rows in pDataOUT and error text in pStError.
    /// </summary>
    public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
    {
        try
        {
            object[] o = (object[])pDataIN;
            object[] xx;
            int a = com.EjecutarSQL(o, out xx, out pStError);
            pDataOUT = xx;
            return a;
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException)
        {
            // The array is cast again in each handler because the o declared in the try block is
            // out of scope here. As in AS_ApplyUpdates, a second failure is not caught.
            InicializaServer();
            object[] o = (object[])pDataIN;
            object[] xx;
            int a = com.EjecutarSQL(o, out xx, out pStError);
            pDataOUT = xx;
            return a ;
        }
        catch (TimeoutException)
        {
            InicializaServer();
            object[] o = (object[])pDataIN;
            object[] xx;
            int a = com.EjecutarSQL(o, out xx, out pStError);
            pDataOUT = xx;
            return a;
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }

    }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// A faulted channel is aborted because calling Close on it would throw. Any other state
        /// gets a graceful Close.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                   ((IClientChannel)com).Close();
            }
        }
    }

    /// <summary>
    /// Declares only the non-AS_ operations for COM clients. The AS_ methods are reached through
    /// the class's other interfaces.
    /// </summary>
    [Guid("F760FEA8-F1CA-4E5E-974F-DD0CD3A2249B")]
    [ComVisible(true)]
    public interface IKNmPares
    {

        void Set_Appserver(string servidor, string puerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);


        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);




    }
}
