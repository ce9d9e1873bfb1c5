/*
 * Holds one assignment group, found by its name. Load queries the group table by AssignmentGroup
 * and fills the key and the two dates through Fill. ProjectInspectionAssignmentGroupCollection
 * reuses that same select and Fill. LoadByID is the same lookup as Load, so AssignmentGroup must
 * be set before either is called.
 */
using System;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IProjectInspectionAssignmentGroup
{
    String AssignmentGroup { get; set; }

    int AssignmentGroupKey { get; }

    DateTime EffectiveDate { get; }

    DateTime ExpireDate { get; }

    Result Load();

    Result LoadByID();
}

public class ProjectInspectionAssignmentGroup : IProjectInspectionAssignmentGroup
{
    internal const String m_SELECT = "SELECT AssignmentGroupKey, AssignmentGroup, EffectiveDate, ExpireDate FROM ProjectInspectionAssignmentGroup";

    public String AssignmentGroup { get; set; }

    public int AssignmentGroupKey { get; set; }

    /// <summary>
    /// DateTime.MinValue when unset, as is ExpireDate.
    /// </summary>
    public DateTime EffectiveDate { get; set; }

    public DateTime ExpireDate { get; set; }

    /// <summary>
    /// Loads the group by its name.
    /// </summary>
    public Result Load()
    {
        // When several groups share the name, the first row returned is used. With none, nothing
        // is changed and NoDataFound is returned.
        DataTable table = ServerApplication.Query(m_SELECT + " WHERE AssignmentGroup = @p0", AssignmentGroup);
        if (table.Rows.Count == 0)
        {
            return Result.NoDataFound;
        }
        Fill(table.Rows[0]);
        return Result.Success;
    }

    public Result LoadByID()
    {
        // Looks up by name, not by key.
        return Load();
    }

    internal void Fill(DataRow row)
    {
        AssignmentGroupKey = Converter.CastToInt(row["AssignmentGroupKey"]);
        AssignmentGroup = row["AssignmentGroup"].ToString();
        // A null date becomes DateTime.MinValue. Otherwise the column's text goes through
        // DateTime.Parse, which uses the current culture and throws FormatException on text it
        // cannot read.
        EffectiveDate = row.IsNull("EffectiveDate") ? DateTime.MinValue : DateTime.Parse(row["EffectiveDate"].ToString());
        ExpireDate = row.IsNull("ExpireDate") ? DateTime.MinValue : DateTime.Parse(row["ExpireDate"].ToString());
    }
}

}
