/*
 * Reads and writes single rows of ProjectInspectionAssignment. The application type, inspection
 * type, group and inspector are held as nested objects whose fields callers set in place. Write
 * binds every value in the same order as @p0 to @p5 for each insert, update and delete. The group
 * is stored by key but handled by name: reads join the group table to get the name, and writes
 * look the key up from it. CheckAssignmentArea tells whether another assignment already holds an
 * area.
 */
using System;
using System.Data;

using Welririx.Core;
using Welririx.Resources;


namespace Welririx.CDR.Project
{

public interface IProjectInspectionAssignment
{
    int AssignmentKey { get; set; }

    IApplicationType ProjectType { get; }

    IInspectionType InspectionType { get; }

    IProjectInspectionAssignmentGroup AssignmentGroup { get; }

    IEmployee Inspector { get; }

    String AssignmentArea { get; set; }

    Result LoadByKey();

    Result AddInspectionAssignment();

    Result UpdateInspectionAssignment();

    Result DeleteInspectionAssignment();

    Result CheckAssignmentArea(int nInspTypeKey, int nAssignKey, String sAssignGroup, String sAssignArea, ref Boolean bAssigned);
}

public class ProjectInspectionAssignment : IProjectInspectionAssignment
{
    /// <summary>
    /// Joins the group table so each row carries the group's name instead of its key.
    /// ProjectInspectionAssignmentCollection and CheckAssignmentArea reuse this query.
    /// </summary>
    internal const String m_SELECT = "SELECT a.AssignmentKey, a.ProjectType, a.InspectionType, g.AssignmentGroup, a.Inspector, a.AssignmentArea"
        + " FROM ProjectInspectionAssignment a JOIN ProjectInspectionAssignmentGroup g ON g.AssignmentGroupKey = a.AssignmentGroup";

    public int AssignmentKey { get; set; }

    /// <summary>
    /// Getter-only and created with the object, so callers fill these nested objects in place and
    /// never replace them.
    /// </summary>
    public IApplicationType ProjectType { get; } = new ApplicationType();

    public IInspectionType InspectionType { get; } = new InspectionType();

    public IProjectInspectionAssignmentGroup AssignmentGroup { get; } = new ProjectInspectionAssignmentGroup();

    public IEmployee Inspector { get; } = new Employee();

    public String AssignmentArea { get; set; }

    public Result LoadByKey()
    {
        // Set AssignmentKey first. With no matching row, nothing is changed and NoDataFound is
        // returned.
        DataTable table = ServerApplication.Query(m_SELECT + " WHERE a.AssignmentKey = @p0", AssignmentKey);
        if (table.Rows.Count == 0)
        {
            return Result.NoDataFound;
        }
        Fill(table.Rows[0]);
        return Result.Success;
    }

    /// <summary>
    /// Adds the assignment to the group of AssignmentGroup's name; NoDataFound when there is none.
    /// </summary>
    public Result AddInspectionAssignment()
    {
        // The SELECT inserts one row for each group row with that name, so an unknown name inserts
        // nothing. The new key is not read back into AssignmentKey.
        return Write("INSERT INTO ProjectInspectionAssignment (ProjectType, InspectionType, AssignmentGroup, Inspector, AssignmentArea)"
            + " SELECT @p0, @p1, AssignmentGroupKey, @p3, @p4 FROM ProjectInspectionAssignmentGroup WHERE AssignmentGroup = @p2");
    }

    public Result UpdateInspectionAssignment()
    {
        // Updates the row with AssignmentKey @p5, taking the group key from the name in @p2. If
        // the name is unknown, the join matches nothing and NoDataFound is returned.
        return Write("UPDATE ProjectInspectionAssignment SET ProjectType = @p0, InspectionType = @p1, AssignmentGroup = g.AssignmentGroupKey,"
            + " Inspector = @p3, AssignmentArea = @p4 FROM ProjectInspectionAssignmentGroup g WHERE g.AssignmentGroup = @p2 AND AssignmentKey = @p5");
    }

    public Result DeleteInspectionAssignment()
    {
        // Only the key, @p5, is used; the other bound values are ignored.
        return Write("DELETE FROM ProjectInspectionAssignment WHERE AssignmentKey = @p5");
    }

    /// <summary>
    /// bAssigned: whether an assignment with another key, of that inspection type and group, holds
    /// the area.
    /// </summary>
    public Result CheckAssignmentArea(int nInspTypeKey, int nAssignKey, String sAssignGroup, String sAssignArea, ref Boolean bAssigned)
    {
        // Example: type 5, key 12, group A, area North sets bAssigned only if some assignment
        // other than 12 matches all four. The result is always Success.
        DataTable table = ServerApplication.Query(m_SELECT + " WHERE a.InspectionType = @p0 AND a.AssignmentKey <> @p1"
            + " AND g.AssignmentGroup = @p2 AND a.AssignmentArea = @p3", nInspTypeKey, nAssignKey, sAssignGroup, sAssignArea);
        bAssigned = table.Rows.Count > 0;
        return Result.Success;
    }

    internal void Fill(DataRow row)
    {
        AssignmentKey = Converter.CastToInt(row["AssignmentKey"]);
        ProjectType.ApplicationTypeKey = Converter.CastToInt(row["ProjectType"]);
        InspectionType.InspectionTypeKey = Converter.CastToInt(row["InspectionType"]);
        // Only the group's name is filled. The nested group's AssignmentGroupKey is left as it
        // was.
        AssignmentGroup.AssignmentGroup = row["AssignmentGroup"].ToString();
        Inspector.EmployeeID = row["Inspector"].ToString();
        AssignmentArea = row["AssignmentArea"].ToString();
    }

    /// <summary>
    /// Runs a write whose values bind as @p0 project type, @p1 inspection type, @p2 group name,
    /// @p3 inspector, @p4 area and @p5 key; NoDataFound when no row was written.
    /// </summary>
    private Result Write(String sSql)
    {
        // All six values are bound for every statement, and each statement uses only the ones it
        // names.
        int nRows = ServerApplication.Execute(sSql, ProjectType.ApplicationTypeKey, InspectionType.InspectionTypeKey,
            AssignmentGroup.AssignmentGroup, Inspector.EmployeeID, AssignmentArea, AssignmentKey);
        // Zero rows affected gives NoDataFound.
        return nRows > 0 ? Result.Success : Result.NoDataFound;
    }
}

}
