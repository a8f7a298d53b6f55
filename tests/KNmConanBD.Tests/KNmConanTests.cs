using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmConanServer;
using Xunit;

namespace KNmConanBD.Tests
{
    /// <summary>
    /// Drives KNmConan as a COM client does, through IKNmConan and Midas.IAppServer, against the
    /// stand-in's service hosted in this process on a free localhost port.
    /// </summary>
    public class KNmConanTests : IDisposable
    {
        /// <summary>
        /// Kept so that ReiniciarServidor can reopen the host on the same port KNmConan already
        /// points to.
        /// </summary>
        readonly int puerto;
        ServiceHost host;
        readonly IKNmConan conan;
        readonly Midas.IAppServer appServer;
        object salida;
        string error;

        public KNmConanTests()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped at once so that
            // the service host can take that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = Program.Abrir(puerto);
            KNmConan objeto = new KNmConan();
            conan = objeto;
            appServer = objeto;
            conan.Set_Appserver("localhost:" + puerto, "KNmConanWCF");
        }

        /// <summary>
        /// xUnit calls this after each test; KNmConan's channel is closed before the host.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)conan).Dispose();
            host.Close();
        }

        void IniciarSesion()
        {
            Assert.Equal(0, conan.ProgramLogin(new object[] { "ana" }, out salida, out error));
        }

        /// <summary>
        /// Closes the stand-in and opens it again on the same port, as a server restart would.
        /// </summary>
        void ReiniciarServidor()
        {
            host.Close();
            host = Program.Abrir(puerto);
        }

        [Fact]
        public void ProgramLogin_DevuelveElUsuarioOElErrorDelServidor()
        {
            Assert.Equal(1, conan.ProgramLogin(new object[] { "" }, out salida, out error));
            Assert.Equal("ProgramLogin: se requiere un usuario", error);
            IniciarSesion();
            Assert.Equal(new object[] { "ana" }, salida);
        }

        [Fact]
        public void Proveedor_GuardaYDevuelveSusFilas()
        {
            IniciarSesion();
            object ownerData = "";
            int errores;
            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("clientes", "fila 1", 0, out errores, ref ownerData));
            appServer.AS_ApplyUpdates("clientes", "fila 2", 0, out errores, ref ownerData);

            int filas;
            object parametros = 5;
            // Count 0 asks for every row, and the rows come back joined by line breaks in the
            // order they were applied.
            Assert.Equal("fila 1\nfila 2", appServer.AS_GetRecords("clientes", 0, out filas, 0, null, ref parametros, ref ownerData));
            Assert.Equal(2, filas);
            Assert.Equal("", parametros);
            Assert.Equal("ana:{|{5}}", ownerData);
            parametros = DBNull.Value;
            appServer.AS_GetRecords("clientes", 0, out filas, 0, "SELECT", ref parametros, ref ownerData);
            // A DBNull.Value Params is expected to print as {}, with no values.
            Assert.Equal("ana:{SELECT|{}}", ownerData);
            // Contains rather than Equal, because the static dictionary also holds providers that
            // other tests filled.
            Assert.Contains("clientes", ((string)appServer.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void OtrasLlamadasDelProveedor_EnvianSusValores()
        {
            IniciarSesion();
            // DBNull.Value Data shows no items, while an array Data passes its items through, as
            // {a|1} shows.
            Assert.Equal("ana:{nomina|{}}", appServer.AS_DataRequest("nomina", DBNull.Value));
            Assert.Equal("ana:{nomina|{a|1}}", appServer.AS_DataRequest("nomina", new object[] { "a", 1 }));
            object ownerData = "x";
            Assert.Equal("ana:{nomina|x}", appServer.AS_GetParams("nomina", ref ownerData));
            Assert.Equal("ana:{nomina|fila|2|x}", appServer.AS_RowRequest("nomina", "fila", 2, ref ownerData));
            object parametros = "p";
            appServer.AS_Execute("nomina", "UPDATE", ref parametros, ref ownerData);
            Assert.Equal("ana:{nomina|UPDATE|p|x}", ownerData);
        }

        [Fact]
        public void LlamadasDelServidor_EnvianSusValores()
        {
            IniciarSesion();
            Assert.Equal(1, conan.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "ana:{}" }, salida);
            Assert.Equal(2, conan.EjecutarSQL(new object[] { "SELECT", 1 }, out salida, out error));
            Assert.Equal(new object[] { "ana:{SELECT|1}" }, salida);
            Assert.Equal("", error);
            Assert.Equal(3, conan.GenerarRMT(new object[] { 1, 2, 3 }));
            conan.BuscarPathProgramaArreglo(new object[] { "p1", "p2" }, "x", "A", "u1", out salida);
            Assert.Equal(new object[] { "ana:{p1|x|A|u1}", "ana:{p2|x|A|u1}" }, salida);
            conan.AsignaEmpresa(new object[] { "e01" });
            conan.Generic(new object[] { "g" }, out salida);
            Assert.Equal(new object[] { "ana@e01:{g}" }, salida);
            conan.ActualizarSalidas("p1");
            Assert.InRange(conan.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void TrasReiniciarElServidor_ReconectaDondeElCodigoLoDice()
        {
            IniciarSesion();
            object ownerData = "";
            int errores;
            appServer.AS_ApplyUpdates("cargos", "c1", 0, out errores, ref ownerData);

            ReiniciarServidor();
            int filas;
            object parametros = "";
            Assert.Equal("c1", appServer.AS_GetRecords("cargos", 0, out filas, 0, "", ref parametros, ref ownerData));
            // Under Mono the first call after a restart times out. A timed-out delta or statement is
            // not sent again; it reaches COM as an error, and the next call goes over the new channel.
            ReiniciarServidor();
            Assert.Throws<COMException>(() => appServer.AS_ApplyUpdates("cargos", "c2", 0, out errores, ref ownerData));
            Assert.Equal("c1", appServer.AS_GetRecords("cargos", 0, out filas, 0, "", ref parametros, ref ownerData));
            ReiniciarServidor();
            Assert.Throws<COMException>(() => conan.EjecutarSQL(new object[] { "SELECT" }, out salida, out error));
            Assert.Equal(1, conan.EjecutarSQL(new object[] { "SELECT" }, out salida, out error));
            Assert.Equal(new object[] { "ana:{SELECT}" }, salida);
            ReiniciarServidor();
            // After this restart Generic is expected to fail, with a message that contains ingrese
            // nuevamente.
            COMException ex = Assert.Throws<COMException>(() => conan.Generic(new object[] { "g" }, out salida));
            Assert.Contains("ingrese nuevamente", ex.Message);
        }

        [Fact]
        public void Errores_LleganComoCOMExceptionSalvoElCasteoDeAS_DataRequest()
        {
            object ownerData = "";
            int filas;
            object parametros = "";
            COMException antes = Assert.Throws<COMException>(() => appServer.AS_GetRecords("clientes", 0, out filas, 0, "", ref parametros, ref ownerData));
            Assert.Equal("AS_GetRecords: inicie sesión con ProgramLogin primero", antes.Message);
            // A plain string where ProgramLogin takes an array is expected to fail as a
            // COMException.
            Assert.Throws<COMException>(() => conan.ProgramLogin("ana", out salida, out error));
            IniciarSesion();
            // This is the one failure expected not to become a COMException: a non-array Data in
            // AS_DataRequest surfaces as InvalidCastException.
            Assert.Throws<InvalidCastException>(() => appServer.AS_DataRequest("nomina", "no es arreglo"));
            Assert.Throws<COMException>(() => conan.BuscarPathProgramaArreglo("no es arreglo", "", "", "", out salida));
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            IniciarSesion();
            ((IDisposable)conan).Dispose();
            // Once KNmConan is disposed, its calls are expected to fail as COMException.
            Assert.Throws<COMException>(() => conan.BuscarFechaServidor());
        }
    }
}
