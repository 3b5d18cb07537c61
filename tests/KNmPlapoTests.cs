/*
 * Runs KNmPlapo end to end against the server process started by ServidorKactus, which
 * IClassFixture shares across all tests of the class. Each test creates, connects and logs in its
 * own object, then checks what comes back. Inputs are echoed with the company in front and input
 * counts are returned as results. Server faults surface as COMException with the fault text, a new
 * login happens after a server restart, and Dispose leaves the channel closed.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmPlapoBD.Tests
{
	// Cada prueba usa la clase como un cliente Delphi: new KNmPlapo(), Set_Appserver y ProgramLogin.
	public class KNmPlapoTests : IClassFixture<ServidorKactus>
	{
		private ServidorKactus servidor;

		public KNmPlapoTests(ServidorKactus servidor)
		{
			this.servidor = servidor;
		}

		[Fact]
		public void ProgramLogin_AceptaYRechaza()
		{
			KNmPlapo plapo = new KNmPlapo();
			plapo.Set_Appserver("localhost", servidor.Puerto);
			object datos;
			string error;
			// An empty key is refused with result 1 and the server's message. The same user with a
			// non-empty key then succeeds and gets back a one-element array holding the user name.
			Assert.Equal(1, plapo.ProgramLogin(new object[] { "admin", "" }, out datos, out error));
			Assert.Equal("Usuario o clave no válidos", error);
			Assert.Equal(0, plapo.ProgramLogin(new object[] { "admin", "secreto" }, out datos, out error));
			Assert.Equal(new object[] { "admin" }, (object[])datos);
			plapo.Dispose();
		}

		[Fact]
		public void LlamadasDeSesion()
		{
			KNmPlapo plapo = new KNmPlapo();
			plapo.Set_Appserver("localhost", servidor.Puerto);
			object datos;
			string error;
			plapo.ProgramLogin(new object[] { "admin", "secreto" }, out datos, out error);
			plapo.AsignaEmpresa(new object[] { "01" });
			// Generic returns the input length and echoes the input with the company from
			// AsignaEmpresa in front: two inputs give 2 and {"01", "NM_CONTR", "COD_EMPL"}.
			Assert.Equal(2, plapo.Generic(new object[] { "NM_CONTR", "COD_EMPL" }, out datos));
			Assert.Equal(new object[] { "01", "NM_CONTR", "COD_EMPL" }, (object[])datos);
			// DBNull.Value in place of an array is expected to arrive as one empty string, hence 1
			// and {"01", ""}.
			Assert.Equal(1, plapo.Generic(DBNull.Value, out datos));
			Assert.Equal(new object[] { "01", "" }, (object[])datos);
			Assert.Equal(3, plapo.GenerarRMT(new object[] { "2026", "11", "RMT" }));
			plapo.ActualizarSalidas("NMCONTR");
			Assert.InRange(plapo.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
			plapo.BuscarPathProgramaArreglo(new object[] { "NmContr", "NmLiqui" }, "/E01", "A", "admin", out datos);
			Assert.Equal(new object[] { "NmContr.exe /E01", "NmLiqui.exe /E01" }, (object[])datos);
			plapo.Dispose();
		}

		[Fact]
		public void EjecutarSQLProcesarYProgreso()
		{
			KNmPlapo plapo = new KNmPlapo();
			plapo.Set_Appserver("localhost", servidor.Puerto);
			object datos;
			string error;
			plapo.ProgramLogin(new object[] { "admin", "secreto" }, out datos, out error);
			// Without AsignaEmpresa the company slot is empty. A result of 1 means both a
			// one-element success and the failure code, so only the error text, "Datos
			// incompletos" below, tells them apart.
			Assert.Equal(1, plapo.EjecutarSQL(new object[] { "DELETE FROM NM_TEMPO" }, out datos, out error));
			Assert.Equal(new object[] { "", "DELETE FROM NM_TEMPO" }, (object[])datos);
			Assert.Equal(2, plapo.Procesar(new object[] { "NMLIQUI", "2026" }, out datos, out error));
			Assert.Equal(new object[] { "", "NMLIQUI", "2026" }, (object[])datos);
			Assert.Equal(1, plapo.Progreso(new object[] { "NMLIQUI" }, out datos, out error));
			Assert.Equal(new object[] { "", "NMLIQUI" }, (object[])datos);
			Assert.Equal(1, plapo.EjecutarSQL(new object[] { "" }, out datos, out error));
			Assert.Equal("Datos incompletos", error);
			Assert.Equal(1, plapo.Procesar(new object[] { "" }, out datos, out error));
			Assert.Equal("Datos incompletos", error);
			Assert.Equal(1, plapo.Progreso(new object[] { "" }, out datos, out error));
			Assert.Equal("Datos incompletos", error);
			plapo.Dispose();
		}

		[Fact]
		public void ProveedoresMidas()
		{
			KNmPlapo plapo = new KNmPlapo();
			plapo.Set_Appserver("localhost", servidor.Puerto);
			object datos;
			string error;
			plapo.ProgramLogin(new object[] { "admin", "secreto" }, out datos, out error);
			Midas.IAppServer appServer = plapo;
			int errores, registros;
			object ownerData = "";
			object delta = new object[] { "1001", "Contrato" };
			// The server stores the delta under the provider name and returns null, which is
			// expected back as DBNull.Value. The name then appears in the comma-separated provider
			// list.
			Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("PrNmContr", delta, 0, out errores, ref ownerData));
			Assert.Equal(0, errores);
			Assert.Contains("PrNmContr", ((string)appServer.AS_GetProviderNames()).Split(','));

			object parametros = new object[] { new object[] { "COD_EMPL", "1001" } };
			// The stored delta comes back and Count is echoed as the record count. The command
			// text lands in ownerData, and the ref parameters are expected back as "" while the
			// server keeps the sent ones for AS_GetParams.
			Assert.Equal(delta, appServer.AS_GetRecords("PrNmContr", 5, out registros, 0, "SELECT * FROM NM_CONTR", ref parametros, ref ownerData));
			Assert.Equal(5, registros);
			Assert.Equal("SELECT * FROM NM_CONTR", ownerData);
			Assert.Equal("", parametros);
			Assert.Equal(new object[] { new object[] { "COD_EMPL", "1001" } }, appServer.AS_GetParams("PrNmContr", ref ownerData));
			parametros = DBNull.Value;
			// A null command text is expected to give "" in ownerData, and DBNull parameters to be
			// stored as {""}.
			Assert.Equal(delta, appServer.AS_GetRecords("PrNmContr", -1, out registros, 0, null, ref parametros, ref ownerData));
			Assert.Equal("", ownerData);
			Assert.Equal(new object[] { "" }, appServer.AS_GetParams("PrNmContr", ref ownerData));

			Assert.Equal(new object[] { "A", "B" }, appServer.AS_DataRequest("PrNmContr", new object[] { "A", "B" }));
			Assert.Equal(new object[] { "" }, appServer.AS_DataRequest("PrNmContr", DBNull.Value));
			Assert.Equal(delta, appServer.AS_RowRequest("PrNmContr", delta, 2, ref ownerData));
			Assert.Equal(2, ownerData);
			parametros = "";
			appServer.AS_Execute("PrNmContr", "UPDATE NM_CONTR", ref parametros, ref ownerData);
			Assert.Equal("UPDATE NM_CONTR", ownerData);
			plapo.Dispose();
		}

		[Fact]
		public void FallasDelServidor_SonErroresCOM()
		{
			KNmPlapo plapo = new KNmPlapo();
			plapo.Set_Appserver("localhost", servidor.Puerto);
			object datos;
			string error;
			// Before ProgramLogin the server rejects session calls, and the fault text must reach
			// the COMException message unchanged.
			Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => plapo.Generic(new object[] { "NM_CONTR" }, out datos)).Message);

			plapo.ProgramLogin(new object[] { "admin", "secreto" }, out datos, out error);
			Midas.IAppServer appServer = plapo;
			int registros;
			object parametros = DBNull.Value, ownerData = "";
			Assert.Equal("Proveedor desconocido", Assert.Throws<COMException>(() => appServer.AS_GetRecords("PrNoExiste", 1, out registros, 0, "", ref parametros, ref ownerData)).Message);
			plapo.Dispose();
		}

		[Fact]
		public void Reconexion_IniciaSesionDeNuevo()
		{
			KNmPlapo plapo = new KNmPlapo();
			plapo.Set_Appserver("localhost", servidor.Puerto);
			object datos;
			string error;
			plapo.ProgramLogin(new object[] { "admin", "secreto" }, out datos, out error);
			// The restart keeps the same port. The call can succeed only if the object logs in to
			// the new process again, and the empty company slot shows it is a fresh session.
			servidor.Detener();
			servidor.Iniciar();
			Assert.Equal(1, plapo.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
			Assert.Equal(new object[] { "", "SELECT 1" }, (object[])datos);
			plapo.Dispose();
		}

		[Fact]
		public void Dispose_CierraElCanal()
		{
			KNmPlapo plapo = new KNmPlapo();
			plapo.Set_Appserver("localhost", servidor.Puerto);
			object datos;
			string error;
			plapo.ProgramLogin(new object[] { "admin", "secreto" }, out datos, out error);
			plapo.Dispose();
			// After Dispose a call is expected to fail rather than reconnect.
			Assert.Throws<COMException>(() => plapo.Generic(new object[] { "NM_CONTR" }, out datos));
		}
	}
}
