/*
 * Runs SQL text and stored procedures against an Oracle database through System.Data.OracleClient,
 * using the connection string stored under RightsSQL in the application configuration. Each method
 * opens its own connection in a using block, so the connection is closed before a result is
 * returned and nothing is kept between calls. The query methods return the first table the adapter
 * fills, while the non-query methods return affected-row counts or, for Execute, a success flag.
 */
using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Configuration;
using System.Data;

namespace EvveNex.ASRS.Repository
{
    public class OracleHelper
    {
        /// <summary>
        /// Read once, when the class is first used; if the RightsSQL entry is absent, ToString on
        /// the null lookup throws and the type cannot initialize.
        /// </summary>
        public static readonly string ConnectionStrings = ConfigurationManager.ConnectionStrings["RightsSQL"].ToString();
        public static OracleConnection connection;
        public static OracleCommand command;

        public OracleHelper()
        {

        }

        public static DataTable ExecuteDataTable(string sql)
        {
            try
            {
                DataSet ds = new DataSet();

                using (OracleConnection connection = new OracleConnection(ConnectionStrings))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand(sql, connection);
                    OracleDataAdapter ada = new OracleDataAdapter(command);
                    ada.Fill(ds);
                }

                // The DataTable stays usable after the connection closes because the adapter has
                // already copied all rows into the DataSet.
                return ds.Tables[0];

            }
            catch (Exception)
            {
                throw;

            }
        }

        public static bool Execute(string sql)
        {
            try
            {
                using (OracleConnection connection = new OracleConnection(ConnectionStrings))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand(sql, connection);
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure, including a failed open or a SQL error, is reported only as false
                // and the exception is discarded.
                return false;
            }
        }

        public static int RunProcedure(string storedProcName, OracleParameter[] parameters)
        {
            try
            {
                int r = 0;
                using (OracleConnection connection = new OracleConnection(ConnectionStrings))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    command.CommandText = storedProcName;
                    command.CommandType = CommandType.StoredProcedure;
                    // The caller's parameter objects are added directly, so output and return
                    // values set by the procedure can be read from them after the call.
                    foreach (OracleParameter perm in parameters)
                    {
                        command.Parameters.Add(perm);
                    }
                    r = command.ExecuteNonQuery();
                }
                return r;
            }
            catch
            {
                throw;
            }
        }

        public static int ExecuteSql(string sql, List<OracleParameter> parameters)
        {
            try
            {
                int res = 0;
                using (OracleConnection connection = new OracleConnection(ConnectionStrings))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    command.CommandText = sql;
                    command.CommandType = CommandType.Text;
                    foreach (OracleParameter perm in parameters)
                    {
                        command.Parameters.Add(perm);
                    }
                    // Returns the affected-row count; a null parameters list throws in the loop
                    // before the command runs.
                    res = command.ExecuteNonQuery();
                }
                return res;
            }
            catch
            {
                throw;
            }
        }

        public static DataTable ExecuteDataTable(string sql, List<OracleParameter> parameters)
        {
            try
            {
                DataSet ds = new DataSet();

                using (OracleConnection connection = new OracleConnection(ConnectionStrings))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand(sql, connection);
                    foreach (OracleParameter perm in parameters)
                    {
                        command.Parameters.Add(perm);
                    }
                    OracleDataAdapter ada = new OracleDataAdapter(command);
                    ada.Fill(ds);
                }

                // Only the first result set is returned, and if the query yields no result set,
                // indexing Tables[0] throws.
                return ds.Tables[0];

            }
            catch (Exception)
            {
                throw;

            }
        }
    }
}
