// Plain stand-in for the remote application server's IKNmConanWCF service. Every answer is made
// of the values that the call brings; the providers' rows are kept in memory for all sessions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmConanBD.ServiceReference;

namespace KNmConanServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKNmConan : IKNmConanWCF
    {
        /// <summary>
        /// Rows of each provider, shared by all sessions so that they outlive a reconnect.
        /// </summary>
        static readonly Dictionary<string, List<string>> proveedores = new Dictionary<string, List<string>>();
        string usuario;
        string empresa;

        /// <summary>
        /// Writes the call's line and refuses every operation but the login until the session has
        /// logged in.
        /// </summary>
        void Registrar(string operacion, params object[] valores)
        {
            Console.WriteLine(operacion + " " + Texto(valores));
            if (usuario == null && operacion != "ProgramLogin")
                throw new FaultException(operacion + ": inicie sesión con ProgramLogin primero");
        }

        static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            if (arreglo != null)
                return "{" + string.Join("|", arreglo.Select(Texto)) + "}";
            return valor == null ? "null" : Convert.ToString(valor);
        }

        /// <summary>
        /// Text of the values received, after the session's user and, once set, the company.
        /// </summary>
        string Respuesta(params object[] valores)
        {
            return usuario + (empresa == null ? "" : "@" + empresa) + ":" + Texto(valores);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName))
                    proveedores[ProviderName] = new List<string>();
                proveedores[ProviderName].Add(Texto(Delta));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            List<string> filas;
            lock (proveedores)
            {
                if (!proveedores.TryGetValue(ProviderName, out filas))
                    throw new FaultException("AS_GetRecords: el proveedor " + ProviderName + " no tiene filas");
                filas = filas.Take(Count > 0 ? Count : filas.Count).ToList();
            }
            RecsOut = filas.Count;
            OwnerData = Respuesta(CommandText, Params);
            return string.Join("\n", filas);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            return Respuesta(ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (proveedores)
                return string.Join(",", proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            return Respuesta(ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Respuesta(ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = Respuesta(ProviderName, CommandText, Params, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN);
            string usuarioIN = Convert.ToString(pDataIN[0]);
            pDataOUT = null;
            if (usuarioIN == "")
            {
                pStError = "ProgramLogin: se requiere un usuario";
                return 1;
            }
            usuario = usuarioIN;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = new object[] { Respuesta(pDataIN) };
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(programa => (object)Respuesta(programa, pStParams, pStTipUsua, pStCodUsua)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            pDataOUT = new object[] { Respuesta(pDataIN) };
            pStError = "";
            return pDataIN.Length;
        }
    }
}
