/*
 * Reads one application type by its key from the ApplicationType table. IApplicationType is what
 * other code holds, and ApplicationType implements it. LoadByKey fetches the row, and Fill copies
 * the row's three columns into the object. ApplicationTypeCollection also calls Fill, so both read
 * rows the same way.
 */
using System;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IApplicationType
{
    String ApplicationType { get; }

    int ApplicationTypeKey { get; set; }

    String Description { get; }

    Result LoadByKey();
}

public class ApplicationType : IApplicationType
{
    private String m_sApplicationType;

    /// <summary>
    /// The type's name; an explicit member, as a class can't have a member of its own name.
    /// </summary>
    String IApplicationType.ApplicationType
    {
        get { return m_sApplicationType; }
    }

    public int ApplicationTypeKey { get; set; }

    public String Description { get; set; }

    public Result LoadByKey()
    {
        // Uses whatever ApplicationTypeKey holds, so set the key first. With no matching row, the
        // fields stay as they were and NoDataFound is returned.
        DataTable table = ServerApplication.Query("SELECT ApplicationTypeKey, ApplicationType, Description FROM ApplicationType"
            + " WHERE ApplicationTypeKey = @p0", ApplicationTypeKey);
        if (table.Rows.Count == 0)
        {
            return Result.NoDataFound;
        }
        Fill(table.Rows[0]);
        return Result.Success;
    }

    internal void Fill(DataRow row)
    {
        // CastToInt turns a null or non-numeric value into 0.
        ApplicationTypeKey = Converter.CastToInt(row["ApplicationTypeKey"]);
        // This is the only place the name is set, since the explicit interface property has no
        // setter.
        m_sApplicationType = row["ApplicationType"].ToString();
        Description = row["Description"].ToString();
    }
}

}
