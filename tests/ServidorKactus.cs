/*
 * Starts the test server as a Mono process and stops it by killing that process. The port comes
 * from binding port 0 and releasing it, and is kept in Puerto so that Detener followed by Iniciar
 * brings the server back on the same address.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace KNmPlapoBD.Tests
{
	// Inicia y detiene el servidor sustituto de Kactus (stubs/KactusServer) bajo Mono.
	public class ServidorKactus : IDisposable
	{
		public string Puerto { get; private set; }
		private Process proceso;

		public ServidorKactus()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Puerto = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
			listener.Stop();
			Iniciar();
		}

		public void Iniciar()
		{
			string configuracion = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
			string exe = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/KactusServer/bin", configuracion, "net48/KactusServer.exe"));
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + Puerto);
			info.RedirectStandardOutput = true;
			proceso = Process.Start(info);
			string linea;
			// Blocks until the server prints its listening line. If output ends first, the process
			// has stopped and the start counts as failed.
			while ((linea = proceso.StandardOutput.ReadLine()) != null && !linea.Contains("escuchando")) { }
			if (linea == null)
				throw new InvalidOperationException("El servidor Kactus no inició");
		}

		public void Detener()
		{
			proceso.Kill();
			proceso.WaitForExit();
		}

		public void Dispose()
		{
			Detener();
		}
	}
}
