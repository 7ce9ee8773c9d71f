using Accon.AGLink;
using JaldeMex.SymbolSharing.ConnectController;
using JaldeMex.SymbolSharing.Logging;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using static JaldeMex.SymbolSharing.ConnectController.ConnectionBase;


namespace JaldeMex.SymbolSharing.TIAPortal
{
    /// <summary>
    /// Specialized class for Siemens Step7.An instance of this class should be returned by Module.CreateConnection() for Siemens Step7.
    /// This class overrides behavior about how connected by Symbol sharing MGR 
    /// </summary>
    public sealed class TIAPortalFileConnection : SimpleFileConnection
    {
        #region Fields

        private bool _ConnectionToAPIEstablished = false;
        private Module _AttachedToModule;

        #endregion

        #region Constructor And Finalize


        /// <summary>
        /// Create an instance of Siemens STEP7 connection for given module
		/// Note : Only module creators should call this constructor
        /// </summary>
        /// <param name="WhishedAccess">The symbol source format access wished</param>
        /// <param name="TheModule">Module to connect for</param>
        public TIAPortalFileConnection(SymbolsFormatAccess WhishedAccess, Module TheModule) : base(WhishedAccess)
        {
            _ProjectHandle = IntPtr.Zero;
            _UserProjectName = string.Empty;
            _AttachedToModule = TheModule;
            // When the module has no API connection, the connection starts in system error and
            // later identifier changes are ignored by WhenIdentifierSet.
            if (_AttachedToModule.ConnectionToAPIEstablished)
                _ConnectionToAPIEstablished = true;
            else
            {
                LogHelper.Error("Siemens Step7 Connection creation exception ");
                Status = ConnectionStatus.SystemError;
                DeclareConnectionSystemError(true);
                EvaluateState(ConnectionManagementTransition.X_SetupError);
            }

            string LabelToShow = TheModule.GetLabel("OnlyHMIVariables");
            // The option is hidden exactly when the API connection is missing, so users only see
            // it when projects can actually be opened.
            YesNoParameter PrmForOnlyHMIVariables = new YesNoParameter("OnlyHMIVariables", LabelToShow, "false", !_ConnectionToAPIEstablished);

            Parameters.Add(PrmForOnlyHMIVariables);
        }

        #endregion

        #region Fields for TIA and their properties and Methods

        private nint _ProjectHandle = IntPtr.Zero;
        private string _UserProjectName = string.Empty;
        /// <summary>
        /// Prefers a user-given project name, otherwise the identifier's file name without
        /// extension, for example "Line1" for "C:\Projects\Line1.ap15".
        /// </summary>
        public string ConnectionLinkName
        {
            get
            {
                if (string.IsNullOrEmpty(IdentifierName))
                    return "Unknown";

                if (!string.IsNullOrWhiteSpace(_UserProjectName))
                    return _UserProjectName;

                return System.IO.Path.GetFileNameWithoutExtension(IdentifierName);
            }
        }

        public bool ConnectionToAPIEstablished
        {
            get { return _ConnectionToAPIEstablished; }
        }

        public nint ProjectHandle
        {
            get
            {
                return _ProjectHandle;
            }
        }

        public bool TryOpenProject()
        {
            // Reopening frees any handle already held first, so repeated opens never leave an
            // earlier symbol handle allocated.
            if (_ProjectHandle != IntPtr.Zero)
                CloseProject();

            // The handle is passed by ref so the library fills the field directly; on a non-zero
            // return the open is treated as failed and only logged, so callers must check the
            // result.
            var ret = AGL4.Symbolic_LoadTIAProjectSymbols(IdentifierName, ref _ProjectHandle, true);
            if (ret != 0)
            {
                string strErrorText = "";
                AGL4.GetErrorMsg(ret, out strErrorText);
                strErrorText = "Error while opening " + IdentifierName + " :" + strErrorText;
                LogHelper.Error(strErrorText);
                return false;
            }

            return true;
        }

        public bool CloseProject()
        {
            // Returns false when nothing is open, which callers cannot tell apart from a failed
            // free.
            if (_ProjectHandle == IntPtr.Zero)
                return false;

            IntPtr ptr = _ProjectHandle;

            var ret = AGL4.Symbolic_FreeHandle(ptr);
            // The field is cleared before the result is checked, so even a failed free leaves the
            // connection with no handle and a later close returns false instead of freeing the
            // same pointer twice.
            _ProjectHandle = IntPtr.Zero;
            if (ret != 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        #endregion

        #region Handler for BasicsClientConnection

        #region Connector Implementation


        /// <summary>
        /// Identifier of project has now been set, create controller attached if needed and declare configuration has changed
        /// </summary>
        protected override void WhenIdentifierSet()
        {
            // When in system error, nothing to do
            // Other wise continue as a normal file connection
            if (Status == ConnectionStatus.SystemError)
                return;

            base.WhenIdentifierSet();
        }

        /// <summary>
        /// Start connection 
        /// </summary>
        /// <remarks>
        /// When connection is valid / has no error, it switches in a 'connected' state
        /// Otherwise it switches for a 'disconnected' state.
        /// </remarks>
        public override void Connect()
        {
            base.Connect();
        }

        /// <summary>
        /// Suspend connection 
        /// </summary>
        /// <remarks>
        /// Switch to a 'disconnected' state and close the project opened for reading symbols
        /// </remarks>
        public override void Disconnect()
        {
            // The project is closed here only in the connected state; a handle left open in other
            // states is still freed on dispose.
            if (_InternalState == ConnectionManagementState.Connected && _ProjectHandle != IntPtr.Zero)
                CloseProject();

            base.Disconnect();
        }

        #endregion Connector Implementation

        /// <summary>
        /// Free resources if allocated
        /// </summary>
        protected override void WhenDisposing()
        {
            // Frees the native symbol handle before base disposal so it does not outlive the
            // connection.
            if (_ProjectHandle != IntPtr.Zero)
                CloseProject();

            base.WhenDisposing();
        }

        /// <summary>
        /// Reopening goes through TryOpenProject, which closes any current handle first.
        /// </summary>
        internal bool ResetProject()
        {
            return TryOpenProject();
        }

        #endregion

    }
}
