/*
 * COM clients reach these operations through a fixed interface GUID, alongside the Midas
 * IAppServer members. Array arguments travel as object variants and are cast to object[] before
 * they go to the WCF service. Set_Appserver must be called first.
 */
namespace KSoUnsanBD
{
	[System.Runtime.InteropServices.Guid("AD5C82CE-CF05-4D09-BC81-D52D4AE03E7C")]
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface IKSoUnsan
	{
		void Set_Appserver(string valueA, string valueB);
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
