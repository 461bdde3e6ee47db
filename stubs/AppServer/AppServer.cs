// Stand-in for the application server that serves IKNmParesWCF. The real one, with its business
// logic and database, cannot be had here; this one answers each call from the call's own input so
// that KNmPares can run against it. It prints one line per call.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KNmParesBD.ServiceReference;
namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IKNmParesWCF
    {
        /// <summary>
        /// Data packets kept by provider name, shared by all sessions.
        /// </summary>
        static Dictionary<string, object> g_datos = new Dictionary<string, object>();
        string g_usuario;
        object g_empresa;

        /// <summary>
        /// Hosts the service at net.tcp://localhost:pPuerto/IKNmParesWCF and opens it.
        /// </summary>
        public static ServiceHost AbrirServidor(int pPuerto)
        {
            var host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IKNmParesWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + pPuerto + "/IKNmParesWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var host = AbrirServidor(int.Parse(args[0]));
            Console.WriteLine("AppServer en el puerto " + args[0] + "; Enter para terminar");
            Console.ReadLine();
            host.Close();
        }

        void Registrar(string pStLinea)
        {
            Console.WriteLine(pStLinea);
            if (g_usuario == null)
                throw new FaultException("La sesion no ha ingresado: llame primero a ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuario = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            string clave = pDataIN != null && pDataIN.Length > 1 ? pDataIN[1] as string : null;
            Console.WriteLine("ProgramLogin " + usuario);
            pDataOUT = null;
            if (string.IsNullOrEmpty(usuario) || string.IsNullOrEmpty(clave))
            {
                pStError = string.IsNullOrEmpty(usuario) ? "Falta el usuario" : "Falta la clave";
                return 1;
            }
            g_usuario = usuario;
            pDataOUT = new object[] { usuario, OperationContext.Current.SessionId };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates " + ProviderName);
            lock (g_datos)
                g_datos[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords " + ProviderName + " " + CommandText);
            RecsOut = Params.Length;
            object datos;
            lock (g_datos)
                g_datos.TryGetValue(ProviderName, out datos);
            return datos;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest " + ProviderName);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (g_datos)
                return string.Join(",", g_datos.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams " + ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest " + ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute " + ProviderName + " " + CommandText);
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic " + pDataIN.Length);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas " + pStCodProg);
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Falta el codigo del programa");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo " + pArrPrograma.Length);
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
                pDataOUT[i] = pArrPrograma[i] + "?" + pStParams + "&" + pStTipUsua + "&" + pStCodUsua;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT " + pDataIN.Length);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa " + pDataIN[0]);
            g_empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL " + pDataIN[0]);
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pDataOUT = null;
                pStError = "Falta la sentencia SQL";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
