/*
 * Declares the COM interface, under a fixed GUID, for the operations that KNmConan offers COM
 * clients in addition to its Midas.IAppServer members.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmConanBD
{
    [Guid("02F3B626-20F0-4822-AE6A-B7B621123FDD")]
    [ComVisible(true)]
    public interface IKNmConan 
    {
         void Set_Appserver(string valueA, string valueB);
         /// <summary>
         /// Returns 1 when the channel fails or times out, with the error text in p_txtError; any
         /// other code comes from the service.
         /// </summary>
         int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
         int Generic(object pDataIN, out object pDataOUT);
         System.DateTime BuscarFechaServidor();
         void ActualizarSalidas(string pStCodProg);
         void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
         int GenerarRMT(object pDataIN);
         void AsignaEmpresa(object pDataIN);
         int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
