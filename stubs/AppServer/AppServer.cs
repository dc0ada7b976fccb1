// Stand-in for the application server behind IKSoUnsanWCF, which can't be had here. It keeps the
// user and company per session and a store of providers (a name to a list of string records)
// shared by every session of the process; there is no database behind it. Mono's WCF ignores
// [ServiceKnownType], so every value it puts in a slot typed object is a string, a number or a
// DateTime, never an object[].
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KSoUnsanBD.ServiceReference;

namespace AppServer
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class KSoUnsanService : IKSoUnsanWCF
	{
		static readonly Dictionary<string, List<string>> providers = new Dictionary<string, List<string>>();
		string user;
		string company;

		/// <summary>
		/// Opens a host of the service at net.tcp://localhost:port/KSoUnsan.
		/// </summary>
		public static ServiceHost Open(int port)
		{
			ServiceHost host = new ServiceHost(typeof(KSoUnsanService));
			host.AddServiceEndpoint(typeof(IKSoUnsanWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/KSoUnsan");
			host.Open();
			return host;
		}

		static void Main(string[] args)
		{
			ServiceHost host = Open(args.Length > 0 ? int.Parse(args[0]) : 8733);
			Console.WriteLine("Listening at " + host.Description.Endpoints[0].Address);
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}

		void CheckLogin()
		{
			if (user == null) throw new FaultException("Sesión no iniciada");
		}

		/// <summary>
		/// The provider's records, after the login check; an unknown provider is a fault unless
		/// create is set.
		/// </summary>
		List<string> Records(string ProviderName, bool create = false)
		{
			CheckLogin();
			List<string> records;
			if (!providers.TryGetValue(ProviderName, out records))
			{
				if (!create) throw new FaultException("Proveedor desconocido: " + ProviderName);
				providers[ProviderName] = records = new List<string>();
			}
			return records;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			lock (providers) Records(ProviderName, true).Add(Convert.ToString(Delta));
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			string filter = Params != null && Params.Length > 0 ? Params[0] as string : null;
			string[] found;
			lock (providers)
				found = Records(ProviderName).Where(r => string.IsNullOrEmpty(filter) || r.Contains(filter))
					.Take(Count >= 0 ? Count : int.MaxValue).ToArray();
			RecsOut = found.Length;
			return string.Join("\n", found);
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			CheckLogin();
			return string.Join("|", Data);
		}

		public object AS_GetProviderNames()
		{
			CheckLogin();
			lock (providers) return string.Join(",", providers.Keys.OrderBy(k => k, StringComparer.Ordinal));
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			lock (providers) return Records(ProviderName).Count;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			lock (providers) return Records(ProviderName)[Convert.ToInt32(Row)];
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			lock (providers) Params = Records(ProviderName).RemoveAll(r => r.Contains(CommandText));
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			if (string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
			{
				pDataOUT = new object[0];
				pStError = "Usuario o clave vacíos";
				return 1;
			}
			user = (string)pDataIN[0];
			pDataOUT = new object[] { user };
			pStError = "";
			return 0;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			CheckLogin();
			pDataOUT = pDataIN.Reverse().ToArray();
			return pDataOUT.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			CheckLogin();
			Console.WriteLine("Salida del programa " + pStCodProg + " por " + user);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			CheckLogin();
			pDataOUT = pArrPrograma.Select(code => (object)(company + "\\" + code + ".exe " + pStParams + " " + pStTipUsua + " " + pStCodUsua)).ToArray();
		}

		public int GenerarRMT(object[] pDataIN)
		{
			CheckLogin();
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			CheckLogin();
			company = (string)pDataIN[0];
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			CheckLogin();
			string statement = pDataIN[0] as string;
			if (string.IsNullOrEmpty(statement))
			{
				pDataOUT = new object[0];
				pStError = "Sentencia vacía";
				return 1;
			}
			pDataOUT = new object[] { statement, user, company };
			pStError = "";
			return 0;
		}
	}
}
