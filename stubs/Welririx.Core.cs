// Stand-in for the maker's framework (Welririx.Core): only what the project's code calls.
using System;
using System.Collections;
using System.Data;
using System.Reflection;

using Microsoft.Data.Sqlite;

using Welririx.Core.Business;


namespace Welririx.Core
{

/// <summary>
/// The outcome of a call: a negative Code is a failure; NoDataFound is a success.
/// </summary>
public class Result
{
    public static readonly Result Success = new Result(0, "");

    public static readonly Result NoDataFound = new Result(1, "No data found.");

    public Result(int nCode, String sMessage)
    {
        Code = nCode;
        Message = sMessage;
    }

    public int Code { get; private set; }

    public String Message { get; private set; }

    public Boolean IsSuccess
    {
        get { return Code >= 0; }
    }

    public Boolean IsNoDataFound
    {
        get { return Code == NoDataFound.Code; }
    }

    /// <summary>
    /// a when a failed, else b.
    /// </summary>
    public static Result operator +(Result a, Result b)
    {
        return a.IsSuccess ? b : a;
    }
}


public static class Converter
{
    /// <summary>
    /// The int, 0 when null or not a number.
    /// </summary>
    public static int CastToInt(Object value)
    {
        int nValue;
        int.TryParse(Convert.ToString(value), out nValue);
        return nValue;
    }
}


/// <summary>
/// What a postback carries: the page posting and the control values.
/// </summary>
public class Context
{
    public String InstanceId = Guid.NewGuid().ToString("N");

    public String Page;

    public Hashtable ControlValues = new Hashtable();
}


public static class ServerApplication
{
    public static String ConnectionString;

    /// <summary>
    /// Makes the type of that full name from the loaded assemblies; null when there is none.
    /// </summary>
    public static Object NewComponent(String sFullName, Object parent, User user)
    {
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type type = assembly.GetType(sFullName);
            if (type != null)
            {
                return Activator.CreateInstance(type);
            }
        }
        return null;
    }

    /// <summary>
    /// Runs a query whose values bind as @p0, @p1, ...
    /// </summary>
    public static DataTable Query(String sSql, params Object[] values)
    {
        using (SqliteConnection connection = new SqliteConnection(ConnectionString))
        using (SqliteDataReader reader = NewCommand(connection, sSql, values).ExecuteReader())
        {
            DataTable table = new DataTable();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                table.Columns.Add(reader.GetName(i), typeof(Object));
            }
            while (reader.Read())
            {
                Object[] row = new Object[reader.FieldCount];
                reader.GetValues(row);
                table.Rows.Add(row);
            }
            return table;
        }
    }

    /// <summary>
    /// Runs a statement whose values bind as @p0, @p1, ...; returns the rows affected.
    /// </summary>
    public static int Execute(String sSql, params Object[] values)
    {
        using (SqliteConnection connection = new SqliteConnection(ConnectionString))
        {
            return NewCommand(connection, sSql, values).ExecuteNonQuery();
        }
    }

    private static SqliteCommand NewCommand(SqliteConnection connection, String sSql, Object[] values)
    {
        connection.Open();
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = sSql;
        for (int i = 0; i < values.Length; i++)
        {
            command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
        }
        return command;
    }
}

}
