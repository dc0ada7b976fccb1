/*
 * Exposes a WCF service to COM clients. Each Midas IAppServer and IKSoUnsan member converts its
 * variant arguments to the types of the service contract, calls the same operation on the channel
 * in com, and converts the results back. Set_Appserver must run first, since it creates that
 * channel, and ProgramLogin then opens the session and records its input. On a communication
 * error, several members call InicializaServer, which replays the stored server, service and login
 * data on a new channel and then retries once. Most other failures reach COM as a COMException
 * whose text carries the exception's message or type name.
 */
using System;

namespace KSoUnsanBD
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.Guid("62B3543E-9FFB-48B7-B116-E96436771AC0")]
	[System.Runtime.InteropServices.ProgId("KSoUnsanBD.KSoUnsan")]

	public class KSoUnsan : KSoUnsanBD.IKSoUnsan, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// WCF channel that every member calls; it is null until Set_Appserver runs. The contract
		/// requires a session, so the login made by ProgramLogin belongs to this channel, and a new
		/// channel needs a new login, which is why InicializaServer replays both steps.
		/// </summary>
		private ServiceReference.IKSoUnsanWCF com;
		/// <summary>
		/// User-facing text appended to most timeout and communication errors that are reported
		/// rather than retried.
		/// </summary>
		string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		/// <summary>
		/// COM activation through the ProgId needs this parameterless constructor; no channel
		/// exists until the client calls Set_Appserver.
		/// </summary>
		public KSoUnsan() { }

		/// <summary>
		/// Rebuilds the connection from the values saved by Set_Appserver and ProgramLogin: the old
		/// channel is aborted, a new one is created and the last login input is sent again. Only a
		/// return code of 1 throws; a login that fails with a communication error or timeout
		/// returns 0, so the caller goes on to its retry.
		/// </summary>
		private void InicializaServer()
		{
			Set_Appserver(g_server, g_service);
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
			{
				throw new System.Runtime.InteropServices.COMException(g_Txterror);
			}
		}

		/// <summary>
		/// A communication error reconnects, logs in again and retries once. A second failure is
		/// not caught and reaches the COM caller as the raw WCF exception. A timeout is only
		/// reported, since the Delta may have reached the server before the reply was lost.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			object result;
			try
			{
				result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				// A null result becomes DBNull.Value, so the COM caller receives a Null variant
				// instead of an Empty one.
				if (result == null) return System.DBNull.Value;
				return result;
			}
			catch (System.ServiceModel.FaultException fe)
			{
				// FaultException derives from CommunicationException, so this catch has to stay
				// above the next one; otherwise a server-side fault would trigger a reconnect and
				// a second submission.
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{ 
				InicializaServer();
				result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (result == null) return System.DBNull.Value;
				return result;
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			// The contract needs a non-null CommandText and an object[] Params. DBNull becomes an
			// empty string and a single value is wrapped: Params = 42 gives nParams = [42], DBNull
			// gives [""], and an existing array is passed through as is.
			if (CommandText == null) CommandText = "";
			if (Params is System.DBNull) Params = "";
			object[] nParams;
			if (Params is object[])
			{
				nParams = (object[])Params;
			}
			else
			{
				nParams = new object[1];
				nParams[0] = Params;
			}
			object result;
			try
			{
				result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref nParams, ref OwnerData);
				// Whatever the service hands back through nParams, the caller's Params ends as an
				// empty string, after both the first call and the retry.
				Params = "";
				return result;
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				InicializaServer();
				result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref nParams, ref OwnerData);
				Params = "";
				return result;
			}
			catch (System.TimeoutException te)
			{
				// Unlike the other AS_ methods, a timeout here also reconnects and retries once
				// with the same nParams; a failure of the retry is not caught.
				InicializaServer();
				result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref nParams, ref OwnerData);
				Params = "";
				return result;
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] mData;
			// DBNull becomes a one-element array holding an empty string, as in AS_GetRecords and
			// Generic.
			if (Data is System.DBNull)
			{
				mData = new object[1];
				mData[0] = "";
			}
			else
			{
				// This cast is outside the try, so a Data value that is neither DBNull nor an
				// array reaches the caller as an InvalidCastException, not a COMException.
				mData = (object[])Data;
			}
			try
			{
				return com.AS_DataRequest(ProviderName, mData);
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				InicializaServer();
				// The retry sends the same mData, and a second failure escapes as the raw WCF
				// exception.
				return com.AS_DataRequest(ProviderName, mData);
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData) 
		{ 
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) 
		{ 
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				// AS_Execute does not reconnect: a communication error is reported with its own
				// message, and the channel is not replaced.
				throw new System.Runtime.InteropServices.COMException(ce.Message);
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Last login exchange, kept so InicializaServer can repeat it; g_data_out and g_Txterror
		/// are overwritten by each replay.
		/// </summary>
		private object g_data_in;
		private object g_data_out;
		private string g_Txterror;

		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			try
			{
				// Saved before the cast, so the stored input is whatever the caller passed, even
				// if the cast below then fails.
				g_data_in = p_data_in;
				object[] p_in = (object[])p_data_in;
				object[] p_out;
				int rc =  com.ProgramLogin(p_in, out p_out, out p_txtError);
				p_data_out = p_out;
				return rc;
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				// Communication errors and timeouts do not throw; they return 0, set p_data_out to
				// the integer 0 and put the exception's message in p_txtError.
				p_data_out = 0;
				p_txtError = ce.Message;
				return 0;
			}
			catch (System.TimeoutException te)
			{
				p_data_out = 0;
				p_txtError = te.Message;
				return 0;
			}
			catch (System.Exception ex)
			{
				// Unlike the other members, no type name is added here; only the message is passed
				// on.
				throw new System.Runtime.InteropServices.COMException(ex.Message);
			}
		}
		public int Generic(object pDataIN, out object pDataOUT)
		{
			 object[] mpDataIN;
				// The cast for a non-DBNull value is outside the try, so a non-array input escapes
				// as an InvalidCastException.
				if (pDataIN is System.DBNull)
				{
					mpDataIN = new object[1];
					mpDataIN[0] = "";
				}
				else
				mpDataIN=(object[])pDataIN;
			try
			{
				object[] mpDataOUT;
				int res = com.Generic(mpDataIN, out mpDataOUT);
				// The object[] from the service is handed back as a single variant; the assignment
				// passes the same array reference and does not copy it.
				pDataOUT = mpDataOUT;
				return res;
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				// Generic never reconnects: communication errors and timeouts both give the type
				// name followed directly by Message with no separator, for example
				// System.ServiceModel.CommunicationException immediately followed by the first
				// word of Message.
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + Message);
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				// BuscarFechaServidor, ActualizarSalidas, BuscarPathProgramaArreglo, GenerarRMT
				// and AsignaEmpresa never reconnect, and they join the type name and the text with
				// two spaces, so a timeout reads System.TimeoutException, two spaces, then
				// Message.
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			try
			{
				// Here the cast is inside the try, so a non-array argument comes back as a
				// COMException starting with System.InvalidCastException.
				object[] nArrPrograma = (Object[])pArrPrograma;
				object[] nDataOUT;
				com.BuscarPathProgramaArreglo(nArrPrograma, pStParams, pStTipUsua, pStCodUsua, out nDataOUT);
				pDataOUT = nDataOUT;
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public int GenerarRMT(object pDataIN)
		{
			try
			{
				object[] mpDataIN = (Object[])pDataIN;
				return com.GenerarRMT(mpDataIN);
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void AsignaEmpresa(object pDataIN)
		{
			try
			{
				object[] nDataIN = (Object[])pDataIN;
				com.AsignaEmpresa(nDataIN);
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		/// <summary>
		/// A communication error reconnects and retries once. The retry is not guarded, so a second
		/// failure escapes unwrapped. A timeout is only reported, since the statement may already
		/// have run on the server.
		/// </summary>
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string   pStError)
		{
			
			
			try
			{
				object[] mpDataIN  = (Object[])pDataIN;
				object[] mpDataOUT;
				int	 res = com.EjecutarSQL(mpDataIN , out mpDataOUT , out pStError );
				pDataOUT = mpDataOUT;
				return res;
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (System.ServiceModel.CommunicationException ce)
			{
				InicializaServer();
				// Variables declared in the try block are out of scope here, so the input is cast
				// again. The retry runs on the channel that InicializaServer just created, and its
				// own failure is not caught.
				object[] mpDataIN = (Object[])pDataIN;
				object[] mpDataOUT;
				int res = com.EjecutarSQL(mpDataIN, out mpDataOUT, out pStError);
				pDataOUT = mpDataOUT;
				return res;
			}
			catch (System.TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (System.Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		string g_server;
		string g_service;
		/// <summary>
		/// valueA, the server's host and port, and valueB, the service's path, are kept for
		/// InicializaServer. Each call aborts the previous channel, so its server session ends,
		/// before it replaces com.
		/// </summary>
		public void Set_Appserver(string valueA, string valueB) 
		{
			if (com != null) ((System.ServiceModel.IClientChannel)com).Abort();
			g_server = valueA;
			g_service = valueB;
			com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKSoUnsanWCF>(valueA, valueB).Channel;
			

		}
		public void Dispose()
		{
			if (com != null)
			{
				// A faulted WCF channel cannot be closed gracefully, so it is aborted; a channel
				// in any other state gets an orderly Close.
				if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
					((System.ServiceModel.IClientChannel)com).Abort();
				else
					((System.ServiceModel.IClientChannel)com).Close();
			}
		}
		private void OnChannelFaulted(object sender, EventArgs e)
		{
			return;
		}
	}
}
