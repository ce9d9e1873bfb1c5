/*
 * Loads assignment rows into a list, filtered by project type, inspection type and group key, each
 * of which may be 0 for any. Set the filters, then call Load. Load appends to the list, so call
 * Clear first to reload. Rows are built through ProjectInspectionAssignment.Fill and its shared
 * select.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IProjectInspectionAssignmentCollection : IEnumerable
{
    int ProjectType { get; set; }

    int InspectionType { get; set; }

    int AssignmentGroup { get; set; }

    /// <summary>
    /// Supplied by List's Count.
    /// </summary>
    int Count { get; }

    Result Clear();

    Result Load();
}

public class ProjectInspectionAssignmentCollection : List<IProjectInspectionAssignment>, IProjectInspectionAssignmentCollection
{
    public int ProjectType { get; set; }

    public int InspectionType { get; set; }

    /// <summary>
    /// The group's key.
    /// </summary>
    public int AssignmentGroup { get; set; }

    /// <summary>
    /// Hides List.Clear so the interface can return a Result.
    /// </summary>
    public new Result Clear()
    {
        base.Clear();
        return Result.Success;
    }

    /// <summary>
    /// Adds the assignments that match the filters (0: any).
    /// </summary>
    public Result Load()
    {
        // The group filter compares keys, while the loaded rows carry the group's name. Rows come
        // in assignment key order.
        DataTable table = ServerApplication.Query(ProjectInspectionAssignment.m_SELECT + " WHERE (@p0 = 0 OR a.ProjectType = @p0)"
            + " AND (@p1 = 0 OR a.InspectionType = @p1) AND (@p2 = 0 OR a.AssignmentGroup = @p2) ORDER BY a.AssignmentKey",
            ProjectType, InspectionType, AssignmentGroup);
        // Appends to what is already in the list.
        foreach (DataRow row in table.Rows)
        {
            ProjectInspectionAssignment assignment = new ProjectInspectionAssignment();
            assignment.Fill(row);
            Add(assignment);
        }
        return table.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
    }
}

}
