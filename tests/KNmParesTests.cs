using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using KNmParesBD;
using Xunit;
namespace KNmParesBD.Tests
{
    /// <summary>
    /// Drives KNmPares as its COM client does, against the stand-in service hosted in-process.
    /// </summary>
    public class KNmParesTests : IDisposable
    {
        /// <summary>
        /// Text that the message ends with when a lost session is reported instead of retried, as
        /// asserted for Generic.
        /// </summary>
        const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        readonly int g_puerto;
        ServiceHost g_host;

        public KNmParesTests()
        {
            // Port 0 lets the operating system choose a free port; the listener is stopped at once
            // so AbrirServidor can bind that same port.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            g_puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            g_host = AppServerService.AbrirServidor(g_puerto);
        }

        public void Dispose()
        {
            // Abort tears the host down at once, without waiting for the sessions that KNmPares
            // instances still hold open.
            g_host.Abort();
        }

        KNmPares Conectar()
        {
            var pares = new KNmPares();
            pares.Set_Appserver("localhost", g_puerto.ToString());
            return pares;
        }

        KNmPares Ingresar(string pStClave = "clave")
        {
            var pares = Conectar();
            object dataOut;
            string txtError;
            // The login result is ignored, so Ingresar("") gives an instance whose login failed
            // with "Falta la clave".
            pares.ProgramLogin(new object[] { "ana", pStClave }, out dataOut, out txtError);
            return pares;
        }

        /// <summary>
        /// Closes the host and opens a new one on the same port, so the instance's session is lost.
        /// </summary>
        void Reiniciar()
        {
            // Aborting drops every open net.tcp session. The new host has no session state, so the
            // next call from an existing instance finds its session gone.
            g_host.Abort();
            g_host = AppServerService.AbrirServidor(g_puerto);
        }

        [Fact]
        public void ProgramLogin_da_usuario_y_sesion_o_el_error_del_servidor()
        {
            var pares = Conectar();
            object dataOut;
            string txtError;
            Assert.Equal(0, pares.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out txtError));
            var datos = (object[])dataOut;
            Assert.Equal("ana", datos[0]);
            Assert.False(string.IsNullOrEmpty(datos[1] as string));
            Assert.Equal("", txtError);

            // Set_Appserver again releases the channel that it replaces.
            pares.Set_Appserver("localhost", g_puerto.ToString());
            Assert.Equal(0, pares.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out txtError));
            // Only client-side connections have the service port as their remote port. A count of
            // 1 shows that the first channel was closed when Set_Appserver replaced it.
            Assert.Equal(1, IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                .Count(c => c.RemoteEndPoint.Port == g_puerto && c.State == TcpState.Established));

            Assert.Equal(1, Conectar().ProgramLogin(new object[] { "ana", "" }, out dataOut, out txtError));
            Assert.Equal("Falta la clave", txtError);
        }

        [Fact]
        public void AS_ApplyUpdates_guarda_el_paquete_que_AS_GetRecords_devuelve()
        {
            var pares = Ingresar();
            byte[] paquete = { 1, 2, 3, 250 };
            object owner = "";
            int errores;
            Assert.Equal(DBNull.Value, pares.AS_ApplyUpdates("pRegistros", paquete, 0, out errores, ref owner));
            Assert.Equal(0, errores);

            object parametros = DBNull.Value;
            int recsOut;
            Assert.Equal(paquete, pares.AS_GetRecords("pRegistros", -1, out recsOut, 0, null, ref parametros, ref owner));
        }

        [Fact]
        public void Las_demas_llamadas_de_proveedor_llegan_al_servidor()
        {
            var pares = Ingresar();
            object owner = "";
            int errores;
            pares.AS_ApplyUpdates("pNombres", new byte[] { 1 }, 0, out errores, ref owner);
            // Contains, not Equal, because the provider dictionary is shared with the other tests
            // in the process.
            Assert.Contains("pNombres", ((string)pares.AS_GetProviderNames()).Split(','));
            Assert.Equal("pNombres", pares.AS_GetParams("pNombres", ref owner));
            Assert.Equal("fila", pares.AS_RowRequest("pNombres", "fila", 1, ref owner));
            Assert.Equal(2, pares.AS_DataRequest("pNombres", new object[] { "a", "b" }));
            object parametros = "";
            pares.AS_Execute("pNombres", "delete from t", ref parametros, ref owner);
            Assert.Equal("delete from t", owner);
        }

        [Fact]
        public void Generic_devuelve_resultado_y_datos()
        {
            object dataOut;
            Assert.Equal(2, Ingresar().Generic(new object[] { "x", 7 }, out dataOut));
            Assert.Equal(new object[] { "x", 7 }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_da_la_fecha_del_servidor()
        {
            Assert.True(Math.Abs((Ingresar().BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);
        }

        [Fact]
        public void ActualizarSalidas_y_BuscarPathProgramaArreglo()
        {
            var pares = Ingresar();
            pares.ActualizarSalidas("NM001");
            // A FaultException from the service surfaces as a COMException whose Message is
            // exactly the fault text.
            Assert.Equal("Falta el codigo del programa", Assert.Throws<COMException>(() => pares.ActualizarSalidas("")).Message);
            object dataOut;
            pares.BuscarPathProgramaArreglo(new object[] { "p1", "p2" }, "x=1", "A", "U7", out dataOut);
            // Each entry is built as program + "?" + params + "&" + user type + "&" + user code,
            // for example "p1?x=1&A&U7".
            Assert.Equal(new object[] { "p1?x=1&A&U7", "p2?x=1&A&U7" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_y_AsignaEmpresa()
        {
            var pares = Ingresar();
            Assert.Equal(3, pares.GenerarRMT(new object[] { 1, 2, 3 }));
            // Only checks that the call completes without a fault; nothing is returned to inspect.
            pares.AsignaEmpresa(new object[] { "E01" });
        }

        [Fact]
        public void EjecutarSQL_devuelve_datos_o_el_error()
        {
            var pares = Ingresar();
            object dataOut;
            string error;
            Assert.Equal(0, pares.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])dataOut);
            Assert.Equal(1, pares.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Falta la sentencia SQL", error);
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            var pares = Ingresar();
            pares.Dispose();
            // After Dispose the channel is closed, so the next call fails with a COMException that
            // names ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => pares.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void AS_GetRecords_envia_Params_como_arreglo_y_devuelve_vacio()
        {
            var pares = Ingresar();
            object owner = "";
            int recsOut;
            object parametros = DBNull.Value;
            pares.AS_GetRecords("pParams", -1, out recsOut, 0, "", ref parametros, ref owner);
            Assert.Equal(1, recsOut);
            Assert.Equal("", parametros);
            parametros = 5;
            pares.AS_GetRecords("pParams", -1, out recsOut, 0, "", ref parametros, ref owner);
            // A scalar such as 5 is also wrapped as one item.
            Assert.Equal(1, recsOut);
            parametros = new object[] { 1, 2, 3 };
            pares.AS_GetRecords("pParams", -1, out recsOut, 0, "", ref parametros, ref owner);
            // An array goes through as it is: three items give RecsOut 3.
            Assert.Equal(3, recsOut);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_DataRequest_y_Generic_envian_DBNull_como_un_item_vacio()
        {
            var pares = Ingresar();
            Assert.Equal(1, pares.AS_DataRequest("pNulo", DBNull.Value));
            object dataOut;
            Assert.Equal(1, pares.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void Una_falla_del_servicio_es_COMException_con_su_texto()
        {
            object dataOut;
            // Without ProgramLogin the session has no user, so the service faults and its message
            // becomes the exception text.
            Assert.Equal("La sesion no ha ingresado: llame primero a ProgramLogin",
                Assert.Throws<COMException>(() => Conectar().Generic(new object[] { 1 }, out dataOut)).Message);
        }

        [Fact]
        public void Una_sesion_perdida_se_reabre_y_se_reintenta()
        {
            var registros = Ingresar();
            var sql = Ingresar();
            var fallida = Ingresar("");
            Reiniciar();
            object owner = "";
            object parametros = new object[] { 1, 2 };
            int recsOut;
            // After the restart, AS_GetRecords reopens the session and retries. A RecsOut of 2
            // shows that the retried call reached the new host with both parameters.
            registros.AS_GetRecords("pPerdida", -1, out recsOut, 0, "", ref parametros, ref owner);
            Assert.Equal(2, recsOut);

            object dataOut;
            string error;
            // EjecutarSQL is retried the same way and returns the echoed statement.
            Assert.Equal(0, sql.EjecutarSQL(new object[] { "select 2" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 2" }, (object[])dataOut);

            parametros = "";
            // This instance's stored login had an empty password, so logging in again on retry
            // fails, and the login error text becomes the exception message.
            Assert.Equal("Falta la clave", Assert.Throws<COMException>(
                () => fallida.AS_GetRecords("pPerdida", -1, out recsOut, 0, "", ref parametros, ref owner)).Message);
        }

        [Fact]
        public void Sin_reintento_la_sesion_perdida_se_informa()
        {
            var generic = Ingresar();
            var login = Ingresar();
            Reiniciar();
            object dataOut;
            // Generic is not retried: the lost session is raised as a COMException whose message
            // ends with the inactivity text.
            Assert.EndsWith(Inactividad, Assert.Throws<COMException>(() => generic.Generic(new object[] { 1 }, out dataOut)).Message);

            string txtError;
            // ProgramLogin after the loss still returns 0, but dataOut is the number 0 instead of
            // the user and session array, and txtError is not empty.
            Assert.Equal(0, login.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out txtError));
            Assert.Equal(0, dataOut);
            Assert.False(string.IsNullOrEmpty(txtError));
        }
    }
}
