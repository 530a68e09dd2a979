// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// One client connection: PRELOGIN, LOGIN7, then SQL batches, RPCs, transaction-manager requests
// and attentions until the client goes away.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace SqlServerStandIn.Tds
{
    internal sealed class TdsConnection
    {
        private static int nextSpid = 51;
        private static long nextTransactionId;

        private static readonly string[] ProcedureNames =
        {
            "", "sp_cursor", "sp_cursoropen", "sp_cursorprepare", "sp_cursorexecute", "sp_cursorprepexec",
            "sp_cursorunprepare", "sp_cursorfetch", "sp_cursoroption", "sp_cursorclose", "sp_executesql",
            "sp_prepare", "sp_execute", "sp_prepexec", "sp_prepexecrpc", "sp_unprepare",
        };

        private static readonly Regex RollbackWord = new Regex(@"\bROLLBACK\b",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        private readonly TcpClient client;
        private readonly IEngine engine;
        private readonly Action<string> log;
        private readonly ushort spid;
        private NetworkStream stream = null!;
        private TdsPacketOutputStream output = null!;
        private TdsWriter writer = null!;

        private ISession? session;
        private string loginDatabase = "master";
        private string userName = "";

        /// <summary>What the client has been told: its open transaction.</summary>
        private byte[]? transactionDescriptor;
        /// <summary>When a transaction ends inside a request, whether to report it as a rollback.</summary>
        private bool endAsRollback;
        private bool resetAckPending;

        public TdsConnection(TcpClient client, IEngine engine, string serverName, Action<string> log)
        {
            this.client = client;
            this.engine = engine;
            this.log = log;
            ServerName = serverName;
            spid = (ushort)Interlocked.Increment(ref nextSpid);
        }

        public string ServerName { get; }

        public void Run()
        {
            try
            {
                client.NoDelay = true;
                stream = client.GetStream();
                output = new TdsPacketOutputStream(stream, spid);
                writer = new TdsWriter(output);
                if (!Handshake())
                {
                    return;
                }
                while (true)
                {
                    TdsMessage? message = TdsMessageReader.Read(stream);
                    if (message == null)
                    {
                        return;
                    }
                    if ((message.Status & TdsPacketStatus.Ignore) != 0)
                    {
                        continue;
                    }
                    if (!HandleMessage(message))
                    {
                        return;
                    }
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
            catch (SocketException)
            {
                // The client went away.
            }
            catch (ObjectDisposedException)
            {
                // The server is stopping.
            }
            catch (Exception e)
            {
                log("connection " + spid + ": " + e);
            }
            finally
            {
                CloseSession();
                client.Close();
            }
        }

        private bool HandleMessage(TdsMessage message)
        {
            switch (message.Type)
            {
                case TdsPacketType.SqlBatch:
                    ResetIfAsked(message);
                    HandleBatch(message);
                    return true;
                case TdsPacketType.Rpc:
                    ResetIfAsked(message);
                    HandleRpc(message);
                    return true;
                case TdsPacketType.TransactionManager:
                    ResetIfAsked(message);
                    HandleTransactionManager(message);
                    return true;
                case TdsPacketType.Attention:
                    output.BeginMessage(TdsPacketType.TabularResult);
                    TdsTokens.WriteDone(writer, TdsToken.Done, TdsDoneStatus.Attention, TdsCurCmd.None, 0);
                    output.EndMessage();
                    return true;
                default:
                    log("connection " + spid + ": unexpected TDS message type " + message.Type + "; closing.");
                    return false;
            }
        }

        // ---- PRELOGIN and LOGIN7 ----

        private bool Handshake()
        {
            TdsMessage? message = TdsMessageReader.Read(stream);
            if (message == null)
            {
                return false;
            }
            if (message.Type == TdsPacketType.PreLogin)
            {
                AnswerPreLogin(message);
                message = TdsMessageReader.Read(stream);
                if (message == null)
                {
                    return false;
                }
            }
            if (message.Type != TdsPacketType.Login7)
            {
                log("connection " + spid + ": expected LOGIN7, got message type " + message.Type + "; closing.");
                return false;
            }
            return HandleLogin(message);
        }

        private void AnswerPreLogin(TdsMessage message)
        {
            // The client's options are read only to check the message; encryption is never offered
            // (ENCRYPT_NOT_SUP), whatever the client asked, so no TLS is set up.
            var request = message.Payload;
            int position = 0;
            while (position < request.Length && request[position] != 0xFF)
            {
                position += 5;
            }

            var options = new List<(byte Token, byte[] Data)>
            {
                (0x00, new byte[] { TdsConstants.ServerVersion[0], TdsConstants.ServerVersion[1],
                    TdsConstants.ServerVersion[2], TdsConstants.ServerVersion[3], 0, 0 }), // VERSION
                (0x01, new byte[] { 0x02 }), // ENCRYPTION: ENCRYPT_NOT_SUP
                (0x02, new byte[] { 0x00 }), // INSTOPT: instance name accepted
                (0x03, Array.Empty<byte>()), // THREADID
                (0x04, new byte[] { 0x00 }), // MARS off
            };
            int offset = options.Count * 5 + 1;
            var body = new MemoryStream();
            var header = new byte[5];
            foreach (var option in options)
            {
                header[0] = option.Token;
                BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(1), (ushort)offset);
                BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(3), (ushort)option.Data.Length);
                body.Write(header, 0, 5);
                offset += option.Data.Length;
            }
            body.WriteByte(0xFF);
            foreach (var option in options)
            {
                body.Write(option.Data, 0, option.Data.Length);
            }
            output.BeginMessage(TdsPacketType.TabularResult);
            writer.WriteBytes(body.ToArray());
            output.EndMessage();
        }

        private bool HandleLogin(TdsMessage message)
        {
            byte[] p = message.Payload;
            var reader = new TdsReader(p);
            reader.ReadUInt32(); // length
            reader.ReadUInt32(); // TDS version
            uint requestedPacketSize = reader.ReadUInt32();
            userName = LoginString(p, 40);
            string database = LoginString(p, 68);
            loginDatabase = string.IsNullOrEmpty(database) ? "master" : database;

            int newPacketSize = requestedPacketSize == 0 ? TdsConstants.DefaultPacketSize : (int)requestedPacketSize;
            newPacketSize = Math.Clamp(newPacketSize, TdsConstants.MinPacketSize, TdsConstants.MaxPacketSize);

            output.BeginMessage(TdsPacketType.TabularResult);
            try
            {
                // No password or account is checked. Any login succeeds as long as the database it
                // names can be opened, whereas SQL Server authenticates the login first.
                session = engine.OpenSession(loginDatabase);
            }
            catch (Exception e)
            {
                log("connection " + spid + ": cannot open database '" + loginDatabase + "': " + e.Message);
                TdsTokens.WriteMessage(writer, TdsToken.Error, 4060, 1, 11,
                    "Cannot open database \"" + loginDatabase + "\" requested by the login. The login failed.",
                    ServerName, "", 1);
                TdsTokens.WriteMessage(writer, TdsToken.Error, 18456, 1, 14,
                    "Login failed for user '" + userName + "'.", ServerName, "", 1);
                TdsTokens.WriteDone(writer, TdsToken.Done, TdsDoneStatus.Error, TdsCurCmd.None, 0);
                output.EndMessage();
                return false;
            }

            TdsTokens.WriteEnvChangeText(writer, TdsEnvChange.Database, session.Database, "master");
            TdsTokens.WriteEnvChangeBytes(writer, TdsEnvChange.SqlCollation, TdsConstants.Collation, Array.Empty<byte>());
            // The language is always reported as us_english, whatever language the LOGIN7 message
            // asked for. SQL Server answers with the language it actually set for the login.
            TdsTokens.WriteEnvChangeText(writer, TdsEnvChange.Language, "us_english", "");
            TdsTokens.WriteLoginAck(writer);
            TdsTokens.WritePacketSizeChange(writer, newPacketSize, TdsConstants.DefaultPacketSize);
            TdsTokens.WriteDone(writer, TdsToken.Done, TdsDoneStatus.Final, TdsCurCmd.None, 0);
            output.EndMessage();

            output.SetPacketSize(newPacketSize);
            return true;
        }

        /// <summary>A LOGIN7 string given by its offset/length pair at the given place of the fixed part.</summary>
        private static string LoginString(byte[] payload, int pairPosition)
        {
            if (pairPosition + 4 > payload.Length)
            {
                return "";
            }
            int offset = BinaryPrimitives.ReadUInt16LittleEndian(payload.AsSpan(pairPosition));
            int characters = BinaryPrimitives.ReadUInt16LittleEndian(payload.AsSpan(pairPosition + 2));
            if (characters == 0 || offset + characters * 2 > payload.Length)
            {
                return "";
            }
            return System.Text.Encoding.Unicode.GetString(payload, offset, characters * 2);
        }

        // ---- connection reset (pooling) ----

        private void ResetIfAsked(TdsMessage message)
        {
            bool reset = (message.Status & TdsPacketStatus.ResetConnection) != 0;
            bool resetKeepingTransaction = (message.Status & TdsPacketStatus.ResetConnectionSkipTran) != 0;
            if (!reset && !resetKeepingTransaction)
            {
                return;
            }
            resetAckPending = true;
            if (resetKeepingTransaction)
            {
                return;
            }
            // A fresh session: an open transaction is rolled back, the database is the login's again.
            CloseSession();
            transactionDescriptor = null;
            session = engine.OpenSession(loginDatabase);
        }

        private void CloseSession()
        {
            if (session == null)
            {
                return;
            }
            try
            {
                if (session.TransactionCount > 0)
                {
                    session.Rollback();
                }
            }
            catch (Exception e)
            {
                log("connection " + spid + ": rollback on reset failed: " + e.Message);
            }
            try
            {
                session.Dispose();
            }
            catch (Exception e)
            {
                log("connection " + spid + ": closing the session failed: " + e.Message);
            }
            session = null;
        }

        private void BeginResponse()
        {
            output.BeginMessage(TdsPacketType.TabularResult);
            if (resetAckPending)
            {
                resetAckPending = false;
                TdsTokens.WriteEnvChangeBytes(writer, TdsEnvChange.ResetConnectionAck,
                    Array.Empty<byte>(), Array.Empty<byte>());
            }
        }

        // ---- state the client tracks ----

        /// <summary>
        /// Tells the client of a transaction begun or ended since it was last told (ENVCHANGE), so that
        /// its state follows BEGIN TRAN / COMMIT / ROLLBACK in T-SQL.
        /// </summary>
        public void WriteStateChanges(TdsResultSink? sink)
        {
            if (session == null)
            {
                return;
            }
            int count = session.TransactionCount;
            if (count > 0 && transactionDescriptor == null)
            {
                sink?.BeforeToken();
                transactionDescriptor = NewTransactionDescriptor();
                TdsTokens.WriteEnvChangeBytes(writer, TdsEnvChange.BeginTransaction,
                    transactionDescriptor, Array.Empty<byte>());
            }
            else if (count == 0 && transactionDescriptor != null)
            {
                sink?.BeforeToken();
                byte type = endAsRollback ? TdsEnvChange.RollbackTransaction : TdsEnvChange.CommitTransaction;
                TdsTokens.WriteEnvChangeBytes(writer, type, Array.Empty<byte>(), transactionDescriptor);
                transactionDescriptor = null;
            }
        }

        private static byte[] NewTransactionDescriptor()
        {
            var descriptor = new byte[8];
            BinaryPrimitives.WriteInt64LittleEndian(descriptor, Interlocked.Increment(ref nextTransactionId));
            return descriptor;
        }

        private ISession Session => session ?? throw new InvalidOperationException("No session.");

        // ---- SQL batch ----

        private void HandleBatch(TdsMessage message)
        {
            var reader = new TdsReader(message.Payload);
            SkipAllHeaders(reader);
            string sql = reader.ReadUcs2(reader.Remaining / 2);
            // Whether a transaction that ends in this batch is reported as a rollback is judged
            // only by the word ROLLBACK appearing anywhere in the text, even inside a comment or a
            // string. SQL Server reports how the transaction actually ended.
            endAsRollback = RollbackWord.IsMatch(sql);

            BeginResponse();
            var sink = new TdsResultSink(this, writer, false);
            try
            {
                Session.ExecuteBatch(sql, sink);
                sink.CloseResult();
                WriteStateChanges(sink);
                sink.FinishBatch();
            }
            catch (Exception e) when (!output.Broken)
            {
                sink.AbandonResult();
                endAsRollback = true;
                WriteStateChanges(sink);
                sink.BeforeToken();
                WriteError(e);
                TdsTokens.WriteDone(writer, TdsToken.Done, TdsDoneStatus.Error, TdsCurCmd.None, 0);
            }
            output.EndMessage();
        }

        private void WriteError(Exception e)
        {
            if (e is SqlErrorException sqlError)
            {
                TdsTokens.WriteMessage(writer, TdsToken.Error, sqlError.Number, sqlError.State, sqlError.Severity,
                    sqlError.Message, ServerName, sqlError.ProcedureName ?? "",
                    sqlError.LineNumber > 0 ? sqlError.LineNumber : 1);
                return;
            }
            log("connection " + spid + ": " + e);
            TdsTokens.WriteMessage(writer, TdsToken.Error, 50000, 1, 16, e.Message, ServerName, "", 1);
        }

        private static void SkipAllHeaders(TdsReader reader)
        {
            if (reader.Remaining < 4)
            {
                return;
            }
            int start = reader.Position;
            uint total = reader.ReadUInt32();
            if (total < 4 || total > reader.Remaining + 4)
            {
                throw new InvalidDataException("Bad ALL_HEADERS length " + total + ".");
            }
            reader.Position = start + (int)total;
        }

        // ---- RPC ----

        private sealed class RpcParameter
        {
            public Parameter Parameter { get; }
            public TdsTypeInfo Type { get; }

            public RpcParameter(Parameter parameter, TdsTypeInfo type)
            {
                Parameter = parameter;
                Type = type;
            }
        }

        private void HandleRpc(TdsMessage message)
        {
            var reader = new TdsReader(message.Payload);
            BeginResponse();
            try
            {
                SkipAllHeaders(reader);
            }
            catch (Exception e)
            {
                WriteError(e);
                TdsTokens.WriteDone(writer, TdsToken.DoneProc, TdsDoneStatus.Error, TdsCurCmd.None, 0);
                output.EndMessage();
                return;
            }
            while (reader.Remaining > 0)
            {
                string name;
                List<RpcParameter> parameters;
                try
                {
                    parameters = ReadRpc(reader, out name);
                }
                catch (Exception e)
                {
                    WriteError(e);
                    TdsTokens.WriteDone(writer, TdsToken.DoneProc, TdsDoneStatus.Error, TdsCurCmd.None, 0);
                    break;
                }
                ExecuteRpc(name, parameters, reader.Remaining > 0);
            }
            output.EndMessage();
        }

        private static List<RpcParameter> ReadRpc(TdsReader reader, out string name)
        {
            ushort nameLength = reader.ReadUInt16();
            if (nameLength == 0xFFFF)
            {
                ushort procId = reader.ReadUInt16();
                name = procId < ProcedureNames.Length && procId > 0 ? ProcedureNames[procId] : "proc" + procId;
            }
            else
            {
                name = reader.ReadUcs2(nameLength);
            }
            reader.ReadUInt16(); // option flags
            var parameters = new List<RpcParameter>();
            while (reader.Remaining > 0)
            {
                byte next = reader.PeekByte();
                if (next == 0xFF || next == 0xFE)
                {
                    // BatchFlag / NoExecFlag between RPCs of one request (TDS 7.2 and later).
                    reader.ReadByte();
                    break;
                }
                string parameterName = reader.ReadBVarChar();
                byte status = reader.ReadByte();
                TdsTypeInfo type = TdsTypeInfo.Read(reader);
                object? value = type.ReadValue(reader);
                var parameter = new Parameter
                {
                    Name = parameterName,
                    Type = type.ToSqlType(),
                    Value = value,
                    IsOutput = (status & 0x01) != 0,
                };
                parameters.Add(new RpcParameter(parameter, type));
            }
            return parameters;
        }

        private void ExecuteRpc(string name, List<RpcParameter> parameters, bool moreFollows)
        {
            ushort more = moreFollows ? TdsDoneStatus.More : TdsDoneStatus.Final;
            endAsRollback = false;
            foreach (var p in parameters)
            {
                // As with batches, a rollback is assumed whenever any string parameter contains
                // the word ROLLBACK. SQL Server reports how the transaction actually ended.
                if (p.Parameter.Value is string text && RollbackWord.IsMatch(text))
                {
                    endAsRollback = true;
                }
            }
            var sink = new TdsResultSink(this, writer, true);
            try
            {
                var list = new List<Parameter>(parameters.Count);
                foreach (var p in parameters)
                {
                    list.Add(p.Parameter);
                }
                RpcResult result = Session.ExecuteRpc(name, list, sink);
                sink.CloseResult();
                WriteStateChanges(sink);
                sink.BeforeToken();

                // Output values are converted (and checked) before anything of them is written.
                var returnValues = new MemoryStream();
                var returnWriter = new TdsWriter(returnValues);
                int outputIndex = 0;
                for (int i = 0; i < parameters.Count; i++)
                {
                    Parameter sent = parameters[i].Parameter;
                    if (!sent.IsOutput)
                    {
                        continue;
                    }
                    object? value = FindOutputValue(result, sent, outputIndex);
                    outputIndex++;
                    string returnedName = sent.Name.Length == 0 || sent.Name.StartsWith("@") ? sent.Name : "@" + sent.Name;
                    TdsTokens.WriteReturnValue(returnWriter, i, returnedName, parameters[i].Type, value);
                }
                TdsTokens.WriteReturnStatus(writer, result.ReturnStatus);
                writer.WriteBytes(new ReadOnlySpan<byte>(returnValues.GetBuffer(), 0, (int)returnValues.Length));
                TdsTokens.WriteDone(writer, TdsToken.DoneProc, more, TdsCurCmd.None, 0);
            }
            catch (Exception e) when (!output.Broken)
            {
                sink.AbandonResult();
                endAsRollback = true;
                WriteStateChanges(sink);
                sink.BeforeToken();
                WriteError(e);
                TdsTokens.WriteDone(writer, TdsToken.DoneProc, (ushort)(TdsDoneStatus.Error | more), TdsCurCmd.None, 0);
            }
        }

        private static object? FindOutputValue(RpcResult result, Parameter sent, int outputIndex)
        {
            string wanted = sent.Name.TrimStart('@');
            if (wanted.Length > 0)
            {
                foreach (var output in result.Outputs)
                {
                    if (string.Equals(output.Name.TrimStart('@'), wanted, StringComparison.OrdinalIgnoreCase))
                    {
                        return output.Value;
                    }
                }
            }
            if (outputIndex < result.Outputs.Count && string.IsNullOrEmpty(result.Outputs[outputIndex].Name))
            {
                return result.Outputs[outputIndex].Value;
            }
            // The engine did not set it: the value sent comes back.
            return sent.Value;
        }

        // ---- transaction manager ----

        private void HandleTransactionManager(TdsMessage message)
        {
            var reader = new TdsReader(message.Payload);
            BeginResponse();
            try
            {
                SkipAllHeaders(reader);
                ushort request = reader.ReadUInt16();
                switch (request)
                {
                    case TdsTransactionRequest.BeginXact:
                        // The requested isolation level is read only to move past it and has no
                        // effect here. SQL Server applies it to the transaction it begins.
                        reader.ReadByte(); // isolation level
                        ReadOptionalName(reader);
                        BeginTransaction();
                        break;
                    case TdsTransactionRequest.CommitXact:
                    case TdsTransactionRequest.RollbackXact:
                        {
                            bool rollback = request == TdsTransactionRequest.RollbackXact;
                            string name = ReadOptionalName(reader);
                            byte flags = reader.Remaining > 0 ? reader.ReadByte() : (byte)0;
                            if (rollback && name.Length > 0)
                            {
                                throw new SqlErrorException(
                                    "Rolling back to a savepoint is not supported by the SQL Server stand-in.", 50000);
                            }
                            EndTransaction(rollback);
                            if ((flags & 0x01) != 0)
                            {
                                // The isolation level for the new transaction is read and dropped,
                                // unlike SQL Server, which applies it.
                                reader.ReadByte(); // isolation level
                                ReadOptionalName(reader);
                                BeginTransaction();
                            }
                            break;
                        }
                    case TdsTransactionRequest.GetDtcAddress:
                        // No DTC address is returned; the reply holds only the DONE token.
                        break;
                    case TdsTransactionRequest.SaveXact:
                        throw new SqlErrorException("Savepoints are not supported by the SQL Server stand-in.", 50000);
                    default:
                        throw new SqlErrorException(
                            "Transaction manager request " + request + " is not supported by the SQL Server stand-in.",
                            50000);
                }
                TdsTokens.WriteDone(writer, TdsToken.Done, TdsDoneStatus.Final, TdsCurCmd.None, 0);
            }
            catch (Exception e) when (!output.Broken)
            {
                endAsRollback = true;
                WriteStateChanges(null);
                WriteError(e);
                TdsTokens.WriteDone(writer, TdsToken.Done, TdsDoneStatus.Error, TdsCurCmd.None, 0);
            }
            output.EndMessage();
        }

        private static string ReadOptionalName(TdsReader reader)
        {
            return reader.Remaining > 0 ? reader.ReadBVarChar() : "";
        }

        private void BeginTransaction()
        {
            Session.BeginTransaction();
            WriteStateChanges(null);
        }

        private void EndTransaction(bool rollback)
        {
            endAsRollback = rollback;
            if (Session.TransactionCount > 0 || transactionDescriptor == null)
            {
                if (rollback)
                {
                    Session.Rollback();
                }
                else
                {
                    Session.Commit();
                }
            }
            WriteStateChanges(null);
        }
    }
}
