/*
 * Drives one KNmPlapo session the way a client would. It connects to the server and port given on
 * the command line, logs in with user and key, and picks company "01". After a few session calls
 * it uses the same object through Midas.IAppServer to store a provider's data, list the providers
 * and read the data back, then disposes the object.
 */
using System;
using KNmPlapoBD;

namespace Example
{
	// Hace lo que un cliente Delphi hace con la clase COM KNmPlapoBD.KNmPlapo. Argumentos: servidor puerto usuario clave
	class Program
	{
		static void Main(string[] args)
		{
			KNmPlapo plapo = new KNmPlapo();
			plapo.Set_Appserver(args[0], args[1]);
			object datos;
			string error;
			// A result of 1 is taken as a refused login: error carries the reason, and the object
			// is disposed before any other call.
			if (plapo.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) == 1)
			{
				Console.WriteLine("ProgramLogin: " + error);
				plapo.Dispose();
				return;
			}
			Console.WriteLine("ProgramLogin: " + string.Join(", ", (object[])datos));
			plapo.AsignaEmpresa(new object[] { "01" });
			Console.WriteLine("BuscarFechaServidor: " + plapo.BuscarFechaServidor());
			int resultado = plapo.Generic(new object[] { "NM_CONTR", "COD_EMPL" }, out datos);
			Console.WriteLine("Generic: " + resultado + " -> " + string.Join(", ", (object[])datos));

			Midas.IAppServer appServer = plapo;
			int errores, registros;
			object ownerData = "";
			appServer.AS_ApplyUpdates("PrNmContr", new object[] { "1001", "Contrato a término fijo" }, 0, out errores, ref ownerData);
			Console.WriteLine("AS_ApplyUpdates: " + errores + " errores");
			Console.WriteLine("AS_GetProviderNames: " + appServer.AS_GetProviderNames());
			object parametros = DBNull.Value;
			object registrosData = appServer.AS_GetRecords("PrNmContr", 1, out registros, 0, "SELECT * FROM NM_CONTR", ref parametros, ref ownerData);
			Console.WriteLine("AS_GetRecords: " + registros + " -> " + string.Join(", ", (object[])registrosData) + " (" + ownerData + ")");
			plapo.Dispose();
		}
	}
}
