using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using WebCore.WebParams;

namespace WebCore.DataProvider
{
    /// <summary>
    /// SQL Server provider that runs one command and turns results or failures into ResponseData.
    /// </summary>
    public class MSSQL : IBaseProvider
    {

        /// <summary>
        /// Execute the command on the MSSQL database.
        /// </summary>
        /// <param name="connection">Connection string to the MSSQL database.</param>
        /// <param name="command">Stored procedure, command, pure text</param>
        /// <param name="cmdTimeout">Command timeout in seconds</param>
        public ResponseData CallServer(string connection, string command, CommandType commandType, ResponseTypes response, BaseParameter[] par = null, int cmdTimeout = 30)
        {
            ResponseData retVal = new ResponseData();
            try
            {
                using (var con = new SqlConnection(connection))
                {
                    using (var cmd = con.CreateCommand())
                    {
                        cmd.CommandText = command;
                        cmd.CommandType = commandType;
                        cmd.CommandTimeout = cmdTimeout;
                        // Parameters are attached only for stored procedures; for plain text the
                        // par array is ignored.
                        if (commandType == CommandType.StoredProcedure)
                        {
                            SqlParameter prmReturn = new SqlParameter()
                            {
                                ParameterName = "RETURN_VALUE",
                                Direction = ParameterDirection.ReturnValue,
                            };
                            // Added first so the procedure's return code can be read back by name.
                            cmd.Parameters.Add(prmReturn);
                            if (par != null)
                            {
                                // AddWithValue infers the SQL type from the value; a null value is
                                // sent as SQL NULL, not as a missing parameter.
                                par.ToList().ForEach(x => { cmd.Parameters.AddWithValue(x.Name, x.Value ?? DBNull.Value); });
                            }
                        }
                        switch (response)
                        {
                            case ResponseTypes.Data:
                                // Fill opens and closes the connection itself, so no Open is
                                // needed here.
                                SqlDataAdapter sda = new SqlDataAdapter(cmd);
                                retVal.Data = new DataSet();
                                sda.Fill(retVal.Data);
                                break;
                            case ResponseTypes.Retval:
                                con.Open();
                                // The return code is readable only after execution; plain text
                                // has no return code, so its scalar result is returned instead.
                                object scalar = cmd.ExecuteScalar();
                                retVal.ReturnValue = commandType == CommandType.StoredProcedure ? cmd.Parameters["RETURN_VALUE"].Value : scalar;
                                break;
                            case ResponseTypes.None:
                                con.Open();
                                cmd.ExecuteNonQuery();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including connection and timeout errors, is returned instead of
                // thrown.
                retVal.ErrorMessage = ex.Message;
                SqlException sqlEx = ex as SqlException;
                if (sqlEx != null)
                {
                    // For SQL errors the return value holds the server error number.
                    retVal.ReturnValue = sqlEx.Number;
                }
            }
            return retVal;
        }
    }
}
