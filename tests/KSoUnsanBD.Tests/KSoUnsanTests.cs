using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

// Mono's ServiceHost.Open is not safe to run in two classes at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KSoUnsanBD.Tests
{
	/// <summary>
	/// Opens the stand-in server in this process for the tests of one class.
	/// </summary>
	public class HostFixture : IDisposable
	{
		/// <summary>
		/// Kept apart from ReconnectTests' port and the server's default, so hosts of the two
		/// classes never clash.
		/// </summary>
		public const int Port = 8751;
		public ServiceHost Host = AppServer.KSoUnsanService.Open(Port);

		public void Dispose()
		{
			Host.Close();
		}

		/// <summary>
		/// A KSoUnsan set to the stand-in at port, logged in as "ana" when login is set.
		/// </summary>
		public static KSoUnsan Connect(int port, bool login = true)
		{
			KSoUnsan kso = new KSoUnsan();
			kso.Set_Appserver("localhost:" + port, "KSoUnsan");
			object dataOut;
			string error;
			// Most server calls fault until the session has a user, so tests that need them log in
			// here.
			if (login) Assert.Equal(0, kso.ProgramLogin(new object[] { "ana", "secreta" }, out dataOut, out error));
			return kso;
		}
	}

	public class KSoUnsanTests : IClassFixture<HostFixture>
	{
		/// <summary>
		/// Takes the fixture only so xUnit opens the host before these tests and closes it after
		/// them.
		/// </summary>
		public KSoUnsanTests(HostFixture fixture) { }

		[Fact]
		public void ProgramLogin_returns_the_user_or_an_error()
		{
			KSoUnsan kso = HostFixture.Connect(HostFixture.Port, false);
			object dataOut;
			string error;
			Assert.Equal(0, kso.ProgramLogin(new object[] { "ana", "secreta" }, out dataOut, out error));
			Assert.Equal(new object[] { "ana" }, dataOut);
			Assert.Equal(1, kso.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
			Assert.NotEmpty(error);
		}

		[Fact]
		public void Midas_provider_calls_reach_the_server()
		{
			Midas.IAppServer midas = HostFixture.Connect(HostFixture.Port);
			// A string in prms acts as the server's filter: "7" keeps only records containing it.
			object owner = null, prms = "7", removed = null;
			int errors, recs;
			// The server's null result reaches the caller as DBNull.Value.
			Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("Pedidos", "pedido 7", 0, out errors, ref owner));
			midas.AS_ApplyUpdates("Pedidos", "pedido 8", 0, out errors, ref owner);
			// The store is shared by every session, so other tests' providers may be listed too.
			Assert.Contains("Pedidos", ((string)midas.AS_GetProviderNames()).Split(','));
			Assert.Equal("pedido 7", midas.AS_GetRecords("Pedidos", -1, out recs, 0, null, ref prms, ref owner));
			Assert.Equal(1, recs);
			// The call hands prms back as an empty string, so it is reset before the unfiltered
			// read.
			Assert.Equal("", prms);
			prms = DBNull.Value;
			Assert.Equal("pedido 7\npedido 8", midas.AS_GetRecords("Pedidos", -1, out recs, 0, null, ref prms, ref owner));
			Assert.Equal("", midas.AS_DataRequest("Pedidos", DBNull.Value));
			Assert.Equal("a|b", midas.AS_DataRequest("Pedidos", new object[] { "a", "b" }));
			Assert.Equal(2, midas.AS_GetParams("Pedidos", ref owner));
			// Rows are counted from zero: row 1 is the second record stored.
			Assert.Equal("pedido 8", midas.AS_RowRequest("Pedidos", 1, 0, ref owner));
			midas.AS_Execute("Pedidos", "7", ref removed, ref owner);
			// AS_Execute removes each record containing the text and puts the count in its
			// parameter; only "pedido 7" contains "7".
			Assert.Equal(1, removed);
		}

		[Fact]
		public void The_other_calls_reach_the_server_in_the_session_of_the_login()
		{
			KSoUnsan kso = HostFixture.Connect(HostFixture.Port);
			object dataOut;
			string error;
			kso.AsignaEmpresa(new object[] { "ACME" });
			Assert.Equal(3, kso.Generic(new object[] { "a", "b", "c" }, out dataOut));
			Assert.Equal(new object[] { "c", "b", "a" }, dataOut);
			Assert.InRange(kso.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
			kso.ActualizarSalidas("NM001");
			kso.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "-p", "A", "ana", out dataOut);
			// Each path is the company, a backslash, the code, ".exe", then the parameters, user
			// type and user, separated by spaces.
			Assert.Equal(new object[] { @"ACME\NM001.exe -p A ana", @"ACME\NM002.exe -p A ana" }, dataOut);
			Assert.Equal(2, kso.GenerarRMT(new object[] { "x", "y" }));
			Assert.Equal(0, kso.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
			// The echo carries the user of the login and the company set above, showing both calls
			// ran in one session.
			Assert.Equal(new object[] { "SELECT 1", "ana", "ACME" }, dataOut);
			Assert.Equal(1, kso.EjecutarSQL(new object[] { "" }, out dataOut, out error));
			Assert.NotEmpty(error);
		}

		[Fact]
		public void Dispose_closes_the_channel()
		{
			KSoUnsan kso = HostFixture.Connect(HostFixture.Port);
			kso.Dispose();
			Assert.Throws<COMException>(() => kso.BuscarFechaServidor());
		}

		[Fact]
		public void Failures_become_COMException_but_a_bad_input_cast_escapes()
		{
			KSoUnsan kso = new KSoUnsan();
			object dataOut;
			Assert.Throws<COMException>(() => kso.BuscarFechaServidor());
			kso.Set_Appserver("localhost:" + HostFixture.Port, "KSoUnsan");
			// The server's fault text becomes the exception's message.
			Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => kso.GenerarRMT(new object[] { "x" })).Message);
			Assert.Throws<InvalidCastException>(() => kso.AS_DataRequest("Pedidos", "x"));
			// A string where an object array is expected raises the cast error directly instead.
			Assert.Throws<InvalidCastException>(() => kso.Generic("x", out dataOut));
		}
	}

	/// <summary>
	/// Stops and reopens hosts of its own, so it uses a port no other class uses.
	/// </summary>
	public class ReconnectTests
	{
		const int Port = 8752;

		[Fact]
		public void A_reconnecting_call_logs_in_again_on_a_new_host()
		{
			ServiceHost host = AppServer.KSoUnsanService.Open(Port);
			KSoUnsan kso = HostFixture.Connect(Port);
			object owner = null, prms = DBNull.Value;
			int errors, recs;
			kso.AS_ApplyUpdates("Reconexion", "antes", 0, out errors, ref owner);
			host.Close();
			host = AppServer.KSoUnsanService.Open(Port);
			try
			{
				// The new host has no session for this client, so the read succeeds only if the
				// call reconnects and logs in again.
				Assert.Equal("antes", kso.AS_GetRecords("Reconexion", -1, out recs, 0, "", ref prms, ref owner));
			}
			finally
			{
				host.Close();
			}
		}

		[Fact]
		public void Without_the_server_a_timeout_reports_inactivity_and_sends_nothing_again()
		{
			ServiceHost host = AppServer.KSoUnsanService.Open(Port);
			KSoUnsan kso = HostFixture.Connect(Port), update = HostFixture.Connect(Port), statement = HostFixture.Connect(Port);
			object dataOut, owner = null;
			int errors;
			string error;
			const string inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
			host.Close();
			Assert.EndsWith(inactivity, Assert.Throws<COMException>(() => kso.Generic(new object[] { "x" }, out dataOut)).Message);
			Assert.EndsWith(inactivity, Assert.Throws<COMException>(() => update.AS_ApplyUpdates("Reconexion", "despues", 0, out errors, ref owner)).Message);
			Assert.EndsWith(inactivity, Assert.Throws<COMException>(() => statement.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error)).Message);
		}
	}
}
