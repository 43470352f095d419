/*
 * Forwards Unity console output to a remote TCP log server. Awake connects with a one-second
 * timeout and runs a handshake; only if both succeed does the object survive scene loads and
 * subscribe to Application.logMessageReceived. ConsoleLog buffers each message and Update writes
 * the buffer out every frame, while a write failure or destruction of the object disconnects and
 * ends the forwarding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace DRARITEC.NetLog {
    public class NetLogger : MonoBehaviour {

        #region Fields
        [SerializeField]
        private string _host = "192.168.10.11";
        [SerializeField]
        private int _port = 9000;
        [SerializeField]
        private bool _sendCallStack = true;

        private TcpClient _tcpClient;
        private Stream _stream;
        private BinaryReader _reader;
        private BinaryWriter _writer;
        /// <summary>
        /// Messages waiting for the next Update; only ConsoleLog adds to it.
        /// </summary>
        private readonly List<string> _logStrings = new List<string>();
        #endregion

        #region Unity integration
        public void Awake() {
            if (!TryToConnect())
                return;
            
            DontDestroyOnLoad(gameObject);
            Application.logMessageReceived += ConsoleLog;
        }

        public void OnDestroy() {
            Disconnect();
        }

        public void Update() {
            if (!Connected)
                return;
            foreach (var s in _logStrings) {
                try {
                    // Each message goes out as a BinaryWriter length-prefixed string and is
                    // flushed on its own.
                    _writer.Write(s);
                    _writer.Flush();
                } catch (IOException e) {
                    // Disconnect unsubscribes ConsoleLog before the error below is logged, so that
                    // log line is not added to the list while it is being enumerated.
                    Disconnect();
                    Debug.LogError("Exception: " + e);
                    break;
                }
            }
            // Cleared even after a failed write, so messages not yet sent are dropped.
            _logStrings.Clear();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Disconnect sets the client to null, so this turns false after any failed connect,
        /// handshake or write.
        /// </summary>
        private bool Connected { get { return _tcpClient != null; } }

        private bool TryToConnect() {
            if (String.IsNullOrEmpty(_host)) {
                Debug.LogError("Host not set", this);
                return false;
            }
            try {
                Debug.LogFormat("Connecting to: {0}:{1}", _host, _port);
                _tcpClient = new TcpClient();

                var result = _tcpClient.BeginConnect(_host, _port, null, null);
                // Waits at most one second for the asynchronous connect; a timeout is thrown into
                // the catch below and handled like any other connect error.
                var success = result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(1));
                if(!success)
                    throw new TimeoutException("Failed to connect");

                _tcpClient.EndConnect(result);

                _stream = _tcpClient.GetStream();
                _reader = new BinaryReader(_stream);
                _writer = new BinaryWriter(_stream);
                Debug.Log("Connection succeeded");
            } catch (Exception e) {
                Debug.LogError("Error connecting to " + _host + ":" + _port + ": " + e);
                Disconnect();
                return false;
            }
            if (!SayHello()) {
                Disconnect();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends "hello" followed by app identifier, version, device name, model, type and
        /// operating system as length-prefixed strings, then blocks until the server replies with
        /// the string "ready".
        /// </summary>
        private bool SayHello() {
            try {
                _writer.Write("hello");

                _writer.Write(Application.bundleIdentifier);
                _writer.Write(Application.version);

                _writer.Write(SystemInfo.deviceName);
                _writer.Write(SystemInfo.deviceModel);
                _writer.Write(SystemInfo.deviceType.ToString());

                _writer.Write(SystemInfo.operatingSystem);

                _writer.Flush();

                var answer = _reader.ReadString();
                if (answer != "ready") {
                    Debug.LogError("Wrong handshake!");
                    return false;
                }
                return true;
            } catch (Exception e) {
                Debug.LogError("Handshake error: " + e);
                return false;
            }
        }

        private void Disconnect() {
            // Removing the handler does nothing when it was never added, which lets Awake's
            // failure paths call this too.
            Application.logMessageReceived -= ConsoleLog;
            Debug.LogFormat("Disconnecting from {0}:{1}", _host, _port);
            try {
                if (_stream != null)
                    _stream.Dispose();
                if (_tcpClient != null)
                    _tcpClient.Close();
            } catch {}
            _tcpClient = null;
        }

        private void ConsoleLog(string logString, string stackTrace, LogType type) {
            // Prefixes the first letter of the log type, e.g. LogType.Warning gives "[W] ", and
            // appends the stack trace on the following lines when enabled.
            if (_sendCallStack)
                _logStrings.Add(String.Concat("[", type.ToString()[0], "] ", logString, "\n", stackTrace));
            else
                _logStrings.Add(String.Concat("[", type.ToString()[0], "] ", logString));
        }
        #endregion
    }
}
