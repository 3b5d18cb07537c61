// Stand-in for the Kactus application server: a plain WCF service under Mono that answers IKNmPlapoWCF from the call's input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Threading.Tasks;
using KNmPlapoBD.ServiceReference;

namespace KactusServer
{
	#region Servicio con una sesión por cliente
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
	public class KNmPlapoWCF : IKNmPlapoWCF
	{
		private static Dictionary<string, object> proveedores = new Dictionary<string, object>();
		private static Dictionary<string, object[]> parametros = new Dictionary<string, object[]>();
		private string usuario;
		private string empresa = "";

		private void ValidaSesion()
		{
			if (usuario == null)
				throw new FaultException("Sesión no iniciada");
		}

		private object[] Respuesta(object[] pDataIN)
		{
			object[] result = new object[pDataIN.Length + 1];
			result[0] = empresa;
			pDataIN.CopyTo(result, 1);
			return result;
		}

		private int Proceso(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			ValidaSesion();
			pStError = "";
			pDataOUT = new object[0];
			if (pDataIN.Length == 0 || Convert.ToString(pDataIN[0]) == "")
			{
				pStError = "Datos incompletos";
				return 1;
			}
			pDataOUT = Respuesta(pDataIN);
			return pDataIN.Length;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			ValidaSesion();
			lock (proveedores) { proveedores[ProviderName] = Delta; }
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			ValidaSesion();
			object data;
			lock (proveedores)
			{
				if (!proveedores.TryGetValue(ProviderName, out data))
					throw new FaultException("Proveedor desconocido");
				parametros[ProviderName] = Params;
			}
			RecsOut = Count;
			OwnerData = CommandText;
			return data;
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			ValidaSesion();
			return Data;
		}

		public object AS_GetProviderNames()
		{
			ValidaSesion();
			lock (proveedores) { return string.Join(",", proveedores.Keys); }
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			ValidaSesion();
			object[] result;
			lock (proveedores) { parametros.TryGetValue(ProviderName, out result); }
			return result;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			ValidaSesion();
			OwnerData = RequestType;
			return Row;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			ValidaSesion();
			OwnerData = CommandText;
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			pDataOUT = new object[0];
			pStError = "";
			if (pDataIN.Length < 2 || Convert.ToString(pDataIN[0]) == "" || Convert.ToString(pDataIN[1]) == "")
			{
				pStError = "Usuario o clave no válidos";
				return 1;
			}
			usuario = Convert.ToString(pDataIN[0]);
			pDataOUT = new object[] { usuario };
			return 0;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			ValidaSesion();
			pDataOUT = Respuesta(pDataIN);
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			ValidaSesion();
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			ValidaSesion();
			Console.WriteLine("ActualizarSalidas " + pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			ValidaSesion();
			pDataOUT = new object[pArrPrograma.Length];
			for (int i = 0; i < pArrPrograma.Length; i++)
				pDataOUT[i] = pArrPrograma[i] + ".exe " + pStParams;
		}

		public int GenerarRMT(object[] pDataIN)
		{
			ValidaSesion();
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			ValidaSesion();
			empresa = Convert.ToString(pDataIN[0]);
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			return Proceso(pDataIN, out pDataOUT, out pStError);
		}

		public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			return Proceso(pDataIn, out pDataOut, out pStError);
		}

		public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			return Proceso(pDataIn, out pDataOut, out pStError);
		}
	}
	#endregion

	#region Arreglos para Mono 6.8
	// Mono ignora ServiceKnownType en las operaciones síncronas: se pasan los KnownTypes de la operación.
	public class KnownTypesBehavior : DataContractSerializerOperationBehavior
	{
		private OperationDescription operacion;

		public KnownTypesBehavior(OperationDescription operation) : base(operation)
		{
			operacion = operation;
		}

		public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
		{
			return new DataContractSerializer(type, name, ns, operacion.KnownTypes);
		}
	}

	// Las respuestas de falla de Mono no llevan RelatesTo y el cliente .NET no las reconoce.
	public class FaultHandler : IErrorHandler
	{
		public bool HandleError(Exception error)
		{
			return true;
		}

		public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
		{
			fault = Message.CreateMessage(version, MessageFault.CreateFault(FaultCode.CreateSenderFaultCode(null), error.Message), null);
			fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
		}
	}

	// Mono no implementa la seguridad de transporte de net.tcp: este puerto atiende la petición de
	// actualización a TLS del cliente con el certificado kactus.pfx (CN=localhost) y pasa el resto
	// del preámbulo y los mensajes, ya descifrados, al servicio WCF que escucha en otro puerto local.
	public static class CanalSeguro
	{
		public static void Atender(int puerto, int puertoServicio, X509Certificate2 certificado)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, puerto);
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					TcpClient cliente = listener.AcceptTcpClient();
					ThreadPool.QueueUserWorkItem(_ => Conectar(cliente, puertoServicio, certificado));
				}
			}) { IsBackground = true }.Start();
		}

		private static void Conectar(TcpClient cliente, int puertoServicio, X509Certificate2 certificado)
		{
			try
			{
				using (cliente)
				using (TcpClient servicio = new TcpClient("localhost", puertoServicio))
				{
					NetworkStream red = cliente.GetStream();
					MemoryStream preambulo = new MemoryStream();
					int registro;
					// Registros de versión (0), modo (1), vía (2) y codificación (3) hasta la petición de actualización (9)
					while ((registro = red.ReadByte()) != 9)
					{
						if (registro < 0 || registro > 3)
							return;
						preambulo.WriteByte((byte)registro);
						Copia(red, preambulo, registro == 0 ? 2 : registro == 2 ? LeeLargo(red, preambulo) : 1);
					}
					// Se descarta el tipo pedido ("application/ssl-tls") y se responde la actualización (10)
					Copia(red, new MemoryStream(), LeeLargo(red, new MemoryStream()));
					red.WriteByte(10);
					SslStream ssl = new SslStream(red);
					ssl.AuthenticateAsServer(certificado);
					Stream interno = servicio.GetStream();
					interno.Write(preambulo.ToArray(), 0, (int)preambulo.Length);
					Task.WaitAny(ssl.CopyToAsync(interno), interno.CopyToAsync(ssl));
				}
			}
			catch (Exception)
			{
			}
		}

		private static int LeeLargo(Stream red, MemoryStream preambulo)
		{
			int largo = 0, desplazamiento = 0, b;
			do
			{
				b = red.ReadByte();
				if (b < 0)
					throw new EndOfStreamException();
				preambulo.WriteByte((byte)b);
				largo |= (b & 0x7F) << desplazamiento;
				desplazamiento += 7;
			} while ((b & 0x80) != 0);
			return largo;
		}

		private static void Copia(Stream red, MemoryStream preambulo, int largo)
		{
			for (int i = 0; i < largo; i++)
			{
				int b = red.ReadByte();
				if (b < 0)
					throw new EndOfStreamException();
				preambulo.WriteByte((byte)b);
			}
		}
	}
	#endregion

	class Program
	{
		static void Main(string[] args)
		{
			ServiceHost host = new ServiceHost(typeof(KNmPlapoWCF), new Uri("net.tcp://localhost:" + args[0] + "/"));
			TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
			libre.Start();
			int puertoServicio = ((IPEndPoint)libre.LocalEndpoint).Port;
			libre.Stop();
			ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmPlapoWCF), new NetTcpBinding(SecurityMode.None), "IKNmPlapoWCF", new Uri("net.tcp://localhost:" + puertoServicio + "/IKNmPlapoWCF"));
			foreach (OperationDescription operation in endpoint.Contract.Operations)
			{
				operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
				operation.Behaviors.Add(new KnownTypesBehavior(operation));
			}
			host.Open();
			foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
				dispatcher.ErrorHandlers.Add(new FaultHandler());
			CanalSeguro.Atender(int.Parse(args[0]), puertoServicio, new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "kactus.pfx"), ""));
			Console.WriteLine("KactusServer escuchando en net.tcp://localhost:" + args[0] + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
