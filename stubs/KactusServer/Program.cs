// Stand-in for the Kactus application server: a plain WCF service under Mono that answers IKNmPlapoWCF from the call's input.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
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
	#endregion

	class Program
	{
		static void Main(string[] args)
		{
			ServiceHost host = new ServiceHost(typeof(KNmPlapoWCF), new Uri("net.tcp://localhost:" + args[0] + "/"));
			ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmPlapoWCF), new NetTcpBinding(SecurityMode.None), "IKNmPlapoWCF");
			foreach (OperationDescription operation in endpoint.Contract.Operations)
			{
				operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
				operation.Behaviors.Add(new KnownTypesBehavior(operation));
			}
			host.Open();
			foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
				dispatcher.ErrorHandlers.Add(new FaultHandler());
			Console.WriteLine("KactusServer escuchando en net.tcp://localhost:" + args[0] + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
