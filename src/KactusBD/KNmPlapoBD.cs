/*
 * Exposes a COM object that forwards each call from a COM client to a session-based WCF service
 * channel. It converts COM arguments into the object[] shapes the service contract expects and
 * turns WCF failures into COMException. Set_Appserver must run first: it records the server and
 * port and builds the channel held in com, and ProgramLogin then records its input so the session
 * can be rebuilt. When some calls hit a CommunicationException or TimeoutException,
 * InicializaServer rebuilds the channel from the stored server, port and login data, and the call
 * is retried once; other calls report the failure instead. Dispose closes or aborts the channel
 * depending on its state.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace KNmPlapoBD
{
	#region Interfaz pública para el control
	/// <summary>
	/// COM clients bind to this interface by its fixed GUID, so changing the GUID, or the order or
	/// signatures of its members, breaks clients already compiled against it; KNmPlapo implements
	/// it.
	/// </summary>
	[ComVisibleAttribute(true)]
	[System.Runtime.InteropServices.GuidAttribute("2FA309CB-EDE5-40F7-A1F3-123D78D3A5A3")]
	public interface IKNmPlapo
	{
		void Set_Appserver(string pStServidor, string pStPuerto);
		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
		int Generic(object pDataIN, out object pDataOUT);
		DateTime BuscarFechaServidor();
		void ActualizarSalidas(string pStCodProg);
		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
		int GenerarRMT(object pDataIN);
		void AsignaEmpresa(object pDataIN);
		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
		int Procesar(object pDataIn, out object pDataOut, out string pStError);
		int Progreso(object pDataIn, out object pDataOut, out string pStError);
	}
	#endregion

	#region Clase principal
	/// <summary>
	/// AutoDual also exposes the class's public members as a dual interface, and the ProgId lets
	/// clients create it late-bound; the AS_ methods satisfy Midas.IAppServer by passing through to
	/// the same-named service operations.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("DED9922F-564F-4302-98CA-CCB0AAE0ADBA")]
	[ProgId("KNmPlapoBD.KNmPlapo")]
	public class KNmPlapo : IKNmPlapo, Midas.IAppServer, IDisposable
	{
		#region Definicion de variables privadas
		/// <summary>
		/// The WCF channel that every call goes through; it is null until Set_Appserver runs and is
		/// replaced whenever InicializaServer reconnects.
		/// </summary>
		private ServiceReference.IKNmPlapoWCF com;
		/// <summary>
		/// Appended to the exception type name when a call fails for a connection or timeout
		/// reason; the text tells the user the idle time was exceeded and asks them to log in
		/// again.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		/// <summary>
		/// Last login input, kept so InicializaServer can repeat the login on a new channel.
		/// </summary>
		private object g_data_in;
		/// <summary>
		/// Receives the output of the replayed login; only g_Txterror is read, as the exception
		/// text when that login returns 1.
		/// </summary>
		private object g_data_out;
		private string g_Txterror;
		/// <summary>
		/// Server and port from the last Set_Appserver call, reused on reconnect.
		/// </summary>
		private string g_servidor;
		private string g_puerto;
		#endregion

		#region Constructores de la clase
		/// <summary>
		/// Parameterless so COM can create the object; it opens no channel, so Set_Appserver must
		/// be called before any service call.
		/// </summary>
		public KNmPlapo()
		{
		}
		#endregion

		#region Metodos privados
		/// <summary>
		/// Rebuilds the channel and replays the stored login, since the contract requires a session
		/// and a new channel starts without one. A login result of 1 is raised as a COMException
		/// with the server's error text. ProgramLogin returns 0 on its own connection or timeout
		/// failure, so that case passes here without an exception and the retry that follows
		/// contacts the service again.
		/// </summary>
		private void InicializaServer()
		{
			Set_Appserver(g_servidor, g_puerto);
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
				throw new System.Runtime.InteropServices.COMException(g_Txterror);
		}
		#endregion

		#region Implementación IAppServer
		/// <summary>
		/// Passes a delta to the service; a null result becomes DBNull.Value, which reaches a COM
		/// caller as a null variant rather than an empty one.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			// Catch order matters: FaultException derives from CommunicationException, so its
			// catch has to come first, which means a fault from the service is reported, not
			// retried.
			try
			{
				object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (result == null) { return DBNull.Value; } else { return result; }
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				// Connection failure: reconnect and retry once. The retry runs inside the catch
				// block, so an exception it throws reaches the caller unwrapped, not as a
				// COMException.
				InicializaServer();
				object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (result == null) { return DBNull.Value; } else { return result; }
			}
			catch (TimeoutException te)
			{
				// Timeouts get the same single retry here, unlike AS_DataRequest,
				// AS_GetProviderNames, AS_GetParams and AS_RowRequest, which report a timeout as
				// an expired session.
				InicializaServer();
				object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (result == null) { return DBNull.Value; } else { return result; }
			}
			catch (Exception ex)
			{
				// Any other error becomes a COMException whose text is the exception's full type
				// name followed directly by its message, with no separator.
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Normalises the COM arguments into the object[] the contract requires before calling the
		/// service.
		/// </summary>
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			// A null CommandText is sent as an empty string.
			if (CommandText == null) { CommandText = ""; }
			// A DBNull Params becomes an empty string, which the next step wraps, so DBNull
			// arrives at the service as {""}.
			if (Params is DBNull) { Params = ""; }
			object[] XParams;

			// An array is passed as is; any other single value is wrapped in a one-element array,
			// so Params = 5 is sent as {5}.
			if (Params is object[] && !(Params is DBNull))
			{ XParams = (object[])Params; }
			else
			{ XParams = new object[] { Params }; }

			try
			{
				object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref XParams, ref OwnerData);
				// Whatever the service returns through XParams is not copied back; the caller's
				// Params is reset to an empty string after every successful call, including the
				// retried ones.
				Params = "";
				return result;
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				// Reconnect and retry once, and the same for timeouts below; exceptions from the
				// retry itself escape unwrapped.
				InicializaServer();
				object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref XParams, ref OwnerData);
				Params = "";
				return result;
			}
			catch (TimeoutException te)
			{
				InicializaServer();
				object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref XParams, ref OwnerData);
				Params = "";
				return result;
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Sends Data as an object[]; a DBNull becomes {""}.
		/// </summary>
		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] XData;
			// The cast runs before the try, so Data that is neither DBNull nor an object[] throws
			// InvalidCastException straight to the caller instead of a COMException.
			if (!(Data is DBNull)) { XData = (Object[])Data; } else { XData = new object[] { "" }; }
			try
			{
				return com.AS_DataRequest(ProviderName, XData);
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				// Only connection failures are retried; a timeout is reported below as an expired
				// session.
				InicializaServer();
				return com.AS_DataRequest(ProviderName, XData);
			}
			catch (TimeoutException te)
			{
				// The type name and the idle-time message are joined with no space between them.
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Same error handling as AS_DataRequest: faults are rethrown, connection failures
		/// reconnect and retry once, and timeouts report an expired session.
		/// </summary>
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
			catch (CommunicationException ce)
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
            catch (TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
		}

		/// <summary>
		/// OwnerData travels both ways through the service call; error handling matches
		/// AS_GetProviderNames.
		/// </summary>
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
			catch (CommunicationException ce)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
            catch (TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
		}

		/// <summary>
		/// Passes Row unconverted, unlike the array arguments of AS_GetRecords and AS_DataRequest;
		/// error handling matches AS_GetProviderNames.
		/// </summary>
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
			catch (CommunicationException ce)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
            catch (TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
		}

		/// <summary>
		/// No reconnect here: a connection failure is rethrown as a COMException carrying only its
		/// message, so the command is sent at most once per call.
		/// </summary>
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
			catch (CommunicationException ce)
			{
                throw new System.Runtime.InteropServices.COMException(ce.Message);
			}
            catch (TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
		}
		#endregion Implementación IAppServer

		#region Metodo para inicializar el canal al appserver
		/// <summary>
		/// Stores the endpoint for later reconnects and replaces com with a new channel from
		/// ServiceWrapper; it performs no login, so ProgramLogin has to be called separately.
		/// </summary>
		public void Set_Appserver(string pStServidor, string pStPuerto)
		{
			g_servidor = pStServidor; g_puerto = pStPuerto;
			com = new ServiceWrapper<ServiceReference.IKNmPlapoWCF>(pStServidor, pStPuerto).Channel;
		}
		#endregion Metodo para inicializar el canal al appserver

		#region Metodo generales de la aplicación
		/// <summary>
		/// Logs in over the current channel and returns the service's result code, with output data
		/// and error text passed back through the out parameters.
		/// </summary>
		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			try
			{
				// Saved before the cast so that InicializaServer replays exactly what the caller
				// passed, even when this call fails.
				g_data_in = p_data_in;
				object[] XpDataIN = (Object[])p_data_in;
				object[] xpData_OUT;
				int xresult = com.ProgramLogin(XpDataIN, out xpData_OUT, out p_txtError);
				p_data_out = xpData_OUT;
				return xresult;
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				// Connection failures and timeouts are not raised: the method returns 0, sets
				// p_data_out to the integer 0 and passes the exception text back in p_txtError, so
				// the return code alone does not show the failure.
				p_data_out = 0;
				p_txtError = ce.Message;
				return 0;
			}
			catch (TimeoutException te)
			{
				p_data_out = 0;
				p_txtError = te.Message;
				return 0;
			}
			catch (Exception ex)
			{
				// Unlike most methods here, the text omits the exception type name.
				throw new System.Runtime.InteropServices.COMException(ex.Message);
			}
		}
		#endregion

		#region Metodo que llama el Querys Generico
		/// <summary>
		/// Forwards a request and returns the service's integer result, with its output array in
		/// pDataOUT.
		/// </summary>
		public int Generic(object pDataIN, out object pDataOUT)
		{
			object[] XpData;
			// A DBNull input is sent as {""}. The cast of any other input runs before the try, so
			// a non-array throws InvalidCastException directly.
			if (pDataIN is System.DBNull) { XpData = new object[] { "" }; }
			else { XpData = (Object[])pDataIN; }
			try
			{
				object[] Xresult;
				int XintResult = com.Generic(XpData, out Xresult);
				pDataOUT = Xresult;
				return XintResult;
			}
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				// No reconnect: connection failures and timeouts both surface as the
				// expired-session message, with the type name and text joined without a space.
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + Message);
			}
			catch (TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}
		#endregion

		#region Metodo para buscar la hora del servidor
		/// <summary>
		/// Returns the date and time supplied by the service operation, not the local clock; every
		/// failure is raised and none is retried, and the message puts two spaces between the type
		/// name and the text.
		/// </summary>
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
			catch (CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
        #endregion

        #region Metodo para actualizar las salidas de datos
        /// <summary>
        /// Passes the program code to the service and returns nothing; every failure is raised as a
        /// COMException without reconnecting.
        /// </summary>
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
			catch (CommunicationException ce)
            {
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
            }
			catch (TimeoutException te)
            {
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
        }
        #endregion

        #region Metodo para traer el PATH del programa seleccionado.
        /// <summary>
        /// The result comes back only through pDataOUT. The cast of pArrPrograma is inside the try,
        /// so a non-array input surfaces as a COMException naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] XpArrPrograma = (object[])pArrPrograma;
                object[] XresultOut;

                com.BuscarPathProgramaArreglo(XpArrPrograma, pStParams, pStTipUsua, pStCodUsua, out XresultOut);
                pDataOUT = XresultOut;
            }
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
        }
        #endregion

        #region Metodo para generar RMT
        /// <summary>
        /// Returns the service's integer result; it uses the same no-retry handling as
        /// ActualizarSalidas.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] XpDataIN = (object[])pDataIN;
                return com.GenerarRMT(XpDataIN);
            }
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
        }
        #endregion

        #region Metodo para asigar la empresa en sesión
        /// <summary>
        /// Sends the array to the service and returns nothing; failures are raised and never
        /// retried. When InicializaServer reconnects during another call, only the login is
        /// replayed, not this assignment.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] XpDataIN = (object[])pDataIN;
                com.AsignaEmpresa(XpDataIN);
            }
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException te)
			{
				throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
        }
        #endregion

        #region Metodo para ejecutar SQL en la base de datos
        /// <summary>
        /// Runs the request and returns the service's code, with the output array and error text in
        /// the out parameters.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] XpDataIN = (object[])pDataIN;
                object[] XresultTemp;
                int XintResult = com.EjecutarSQL(XpDataIN, out XresultTemp, out pStError);
                pDataOUT = XresultTemp;
                return XintResult;
            }
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				// Reconnect and retry once for both connection failures and timeouts. The request
				// is sent a second time, and any exception from the retry reaches the caller
				// unwrapped.
				InicializaServer();
                object[] XpDataIN = (object[])pDataIN;
                object[] XresultTemp;
                int XintResult = com.EjecutarSQL(XpDataIN, out XresultTemp, out pStError);
                pDataOUT = XresultTemp;
                return XintResult;
			}
			catch (TimeoutException te)
			{
				InicializaServer();
                object[] XpDataIN = (object[])pDataIN;
                object[] XresultTemp;
                int XintResult = com.EjecutarSQL(XpDataIN, out XresultTemp, out pStError);
                pDataOUT = XresultTemp;
                return XintResult;
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
        }
        #endregion

        #region Métodos para la consola e hilo externo
        /// <summary>
        /// As in ProgramLogin, a connection failure or timeout returns 0, with pDataOut set to the
        /// integer 0 and the exception text in pStError, and there is no retry.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] XpDataIN = (object[])pDataIn;
                object[] XresultOut;
                int XintResult = com.Procesar(XpDataIN, out XresultOut, out pStError);
                pDataOut = XresultOut;
                return XintResult;
            }
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				pDataOut = 0;
				pStError = ce.Message;
				return 0;
			}
			catch (TimeoutException te)
			{
				pDataOut = 0;
				pStError = te.Message;
				return 0;
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
        }

        /// <summary>
        /// The locals are declared outside the try so the catch blocks can reuse them for the
        /// retry.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            object[] XpDataIN;
            int XintResult;
            object[] XresultOut;
            try
            {
                XpDataIN = (object[])pDataIn;
                XintResult = com.Progreso(XpDataIN, out XresultOut, out pStError);
                pDataOut = XresultOut;
                return XintResult;
            }
			catch (System.ServiceModel.FaultException fe)
			{
				throw new System.Runtime.InteropServices.COMException(fe.Message);
			}
			catch (CommunicationException ce)
			{
				// Reconnect and retry once on a connection failure or timeout, as EjecutarSQL
				// does.
				InicializaServer();

				XpDataIN = (object[])pDataIn;
				XintResult = com.Progreso(XpDataIN, out XresultOut, out pStError);
				pDataOut = XresultOut;
				return XintResult;
			}
			catch (TimeoutException te)
			{
				InicializaServer();

				XpDataIN = (object[])pDataIn;
				XintResult = com.Progreso(XpDataIN, out XresultOut, out pStError);
				pDataOut = XresultOut;
				return XintResult;
			}
			catch (Exception ex)
			{
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
			}
        }
        #endregion

        #region Metodo de destrucción de la clase
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Calling Dispose before Set_Appserver does nothing. A faulted WCF channel cannot be
        /// closed gracefully, so it is aborted; otherwise Close shuts it down.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // The channel from ServiceWrapper is cast to IClientChannel to read its
                // communication state.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
        #endregion
    }
    #endregion
}
