// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// Turns what the engine streams (result sets, row counts, messages) into TDS tokens.
namespace SqlServerStandIn.Tds
{
    /// <summary>
    /// The DONE of the last statement is held back until the next token shows whether more follows:
    /// it then goes out with DONE_MORE, or as the final DONE of the batch.
    /// </summary>
    internal sealed class TdsResultSink : IResultSink
    {
        private readonly TdsConnection connection;
        private readonly TdsWriter writer;
        private readonly byte doneToken;
        private readonly MemoryStream rowBuffer = new MemoryStream();
        private readonly TdsWriter rowWriter;

        private TdsTypeInfo[]? columns;
        private long rowsSent;
        private bool resultEnded;
        private long resultRowCount;

        private bool donePending;
        private ushort doneStatus;
        private ushort doneCurCmd;
        private long doneCount;

        public TdsResultSink(TdsConnection connection, TdsWriter writer, bool inProcedure)
        {
            this.connection = connection;
            this.writer = writer;
            doneToken = inProcedure ? TdsToken.DoneInProc : TdsToken.Done;
            rowWriter = new TdsWriter(rowBuffer);
        }

        public void BeginResultSet(IReadOnlyList<Column> columnList)
        {
            CloseResult();
            connection.WriteStateChanges(this);
            var types = new TdsTypeInfo[columnList.Count];
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = TdsTypeInfo.FromSqlType(columnList[i].Type);
            }
            BeforeToken();
            TdsTokens.WriteColMetadata(writer, columnList, types);
            columns = types;
            rowsSent = 0;
        }

        public void Row(object?[] values)
        {
            if (columns == null)
            {
                throw new InvalidOperationException("A row came outside a result set.");
            }
            // The row is built aside first so that a value that fails to convert leaves no half row.
            rowBuffer.SetLength(0);
            rowWriter.WriteByte(TdsToken.Row);
            for (int i = 0; i < columns.Length; i++)
            {
                columns[i].WriteValue(rowWriter, i < values.Length ? values[i] : null);
            }
            writer.WriteBytes(new ReadOnlySpan<byte>(rowBuffer.GetBuffer(), 0, (int)rowBuffer.Length));
            rowsSent++;
        }

        public void EndResultSet(long rowCount)
        {
            if (columns == null)
            {
                return;
            }
            columns = null;
            resultEnded = true;
            resultRowCount = rowCount;
        }

        public void Done(long? rowCount)
        {
            if (columns != null || resultEnded)
            {
                // The DONE that closes a SELECT: its count is the number of rows.
                CloseResult();
                connection.WriteStateChanges(this);
                return;
            }
            connection.WriteStateChanges(this);
            if (rowCount.HasValue)
            {
                QueueDone(TdsDoneStatus.Count, TdsCurCmd.Insert, rowCount.Value);
            }
            else
            {
                QueueDone(TdsDoneStatus.Final, TdsCurCmd.None, 0);
            }
        }

        public void Info(string message)
        {
            CloseResult();
            BeforeToken();
            TdsTokens.WriteMessage(writer, TdsToken.Info, 0, 1, 0, message, connection.ServerName, "", 1);
        }

        /// <summary>Sends the held-back DONE, with DONE_MORE, before another token.</summary>
        public void BeforeToken()
        {
            if (donePending)
            {
                TdsTokens.WriteDone(writer, doneToken, (ushort)(doneStatus | TdsDoneStatus.More), doneCurCmd, doneCount);
                donePending = false;
            }
        }

        /// <summary>A result set that is open or ended without its DONE gets its DONE now.</summary>
        public void CloseResult()
        {
            if (columns != null)
            {
                columns = null;
                QueueDone(TdsDoneStatus.Count, TdsCurCmd.Select, rowsSent);
            }
            else if (resultEnded)
            {
                resultEnded = false;
                QueueDone(TdsDoneStatus.Count, TdsCurCmd.Select, resultRowCount);
            }
        }

        /// <summary>On an error: a half-sent result set gets no DONE of its own.</summary>
        public void AbandonResult()
        {
            if (columns != null)
            {
                columns = null;
                return;
            }
            CloseResult();
        }

        /// <summary>Ends a batch: the held-back DONE becomes the final one, or an empty DONE is sent.</summary>
        public void FinishBatch()
        {
            CloseResult();
            if (donePending)
            {
                TdsTokens.WriteDone(writer, doneToken, doneStatus, doneCurCmd, doneCount);
                donePending = false;
            }
            else
            {
                TdsTokens.WriteDone(writer, TdsToken.Done, TdsDoneStatus.Final, TdsCurCmd.None, 0);
            }
        }

        private void QueueDone(ushort status, ushort curCmd, long count)
        {
            BeforeToken();
            donePending = true;
            doneStatus = status;
            doneCurCmd = curCmd;
            doneCount = count;
        }
    }
}
