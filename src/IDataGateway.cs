/*
 * Declares the COM-visible contract that KNmRprub implements. Its object parameters are variants
 * from COM callers, which the implementation turns into the object arrays the WCF service expects.
 * Set_Appserver must run before any other member.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmRprubBD
{
    [Guid("1C1BD2E4-7ADE-48BB-BDD1-097F804C490C")]
    [ComVisible(true)]
    public interface IDataGateway
    {
        void Set_Appserver(string valueA, string valueB);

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
