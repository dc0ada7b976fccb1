/*
 * Runs one sample session against the application server: it points the client at a host and path,
 * logs in, picks a company, stores two records under a provider, then prints the provider names,
 * the records, a statement's echo and the server's date. One object serves both interfaces, so
 * every call shares one session. Login comes first because the server rejects most calls without a
 * user.
 */
using System;

namespace Example
{
	/// <summary>
	/// Plays the COM caller: creates KSoUnsanBD.KSoUnsan and uses it only through IKSoUnsan and
	/// Midas.IAppServer. Arguments: the server's host and port, and the service's path.
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			KSoUnsanBD.KSoUnsan server = new KSoUnsanBD.KSoUnsan();
			KSoUnsanBD.IKSoUnsan kso = server;
			Midas.IAppServer midas = server;
			try
			{
				kso.Set_Appserver(args.Length > 0 ? args[0] : "localhost:8733", args.Length > 1 ? args[1] : "KSoUnsan");
				// DBNull as the parameter sets no filter, so every stored record comes back.
				object dataOut, ownerData = null, prms = DBNull.Value;
				string error;
				int errorCount, recsOut;
				Console.WriteLine("ProgramLogin: " + kso.ProgramLogin(new object[] { "ADMIN", "clave" }, out dataOut, out error) + " " + Show(dataOut) + " " + error);
				kso.AsignaEmpresa(new object[] { "EMPRESA1" });
				midas.AS_ApplyUpdates("Clientes", "cliente 1", 0, out errorCount, ref ownerData);
				midas.AS_ApplyUpdates("Clientes", "cliente 2", 0, out errorCount, ref ownerData);
				Console.WriteLine("AS_GetProviderNames: " + midas.AS_GetProviderNames());
				Console.WriteLine("AS_GetRecords:\n" + midas.AS_GetRecords("Clientes", -1, out recsOut, 0, "", ref prms, ref ownerData));
				Console.WriteLine("EjecutarSQL: " + kso.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error) + " " + Show(dataOut) + " " + error);
				Console.WriteLine("BuscarFechaServidor: " + kso.BuscarFechaServidor());
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				Console.WriteLine("COMException: " + ex.Message);
			}
			server.Dispose();
		}

		static string Show(object value)
		{
			return value is object[] ? string.Join(", ", (object[])value) : Convert.ToString(value);
		}
	}
}
