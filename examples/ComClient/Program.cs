// Plays the COM client's part, since there is no COM here: it creates the class whose ProgId is
// KNmConanBD.KNmConan as COM activation would and calls it only through its COM interfaces.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using KNmConanBD;

namespace ComClient
{
    public static class Program
    {
        /// <summary>
        /// Arguments: server service user provider row...
        /// </summary>
        public static int Main(string[] args)
        {
            Type clase = typeof(IKNmConan).Assembly.GetTypes().First(tipo =>
                tipo.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(p => p.Value == "KNmConanBD.KNmConan"));
            object objeto = Activator.CreateInstance(clase);
            IKNmConan conan = (IKNmConan)objeto;
            Midas.IAppServer appServer = (Midas.IAppServer)objeto;

            conan.Set_Appserver(args[0], args[1]);
            object salida;
            string error;
            int codigo = conan.ProgramLogin(new object[] { args[2] }, out salida, out error);
            Console.WriteLine("ProgramLogin: " + codigo + " " + error);
            if (codigo != 0)
                return 1;
            Console.WriteLine("BuscarFechaServidor: " + conan.BuscarFechaServidor());

            string proveedor = args[3];
            object ownerData = "";
            int errores;
            foreach (string fila in args.Skip(4))
                appServer.AS_ApplyUpdates(proveedor, fila, 0, out errores, ref ownerData);
            int filas;
            object parametros = "";
            object registros = appServer.AS_GetRecords(proveedor, 0, out filas, 0, "", ref parametros, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + filas + " filas\n" + registros);
            Console.WriteLine("AS_GetProviderNames: " + appServer.AS_GetProviderNames());
            ((IDisposable)objeto).Dispose();
            return 0;
        }
    }
}
