/*
 * Loads every assignment group into a list in key order. Each row is built through
 * ProjectInspectionAssignmentGroup's shared select and Fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IProjectInspectionAssignmentGroupCollection : IEnumerable
{
    Result Load();
}

public class ProjectInspectionAssignmentGroupCollection : List<IProjectInspectionAssignmentGroup>, IProjectInspectionAssignmentGroupCollection
{
    /// <summary>
    /// Loads all groups.
    /// </summary>
    public Result Load()
    {
        // There is no filter, so every group row is loaded.
        DataTable table = ServerApplication.Query(ProjectInspectionAssignmentGroup.m_SELECT + " ORDER BY AssignmentGroupKey");
        foreach (DataRow row in table.Rows)
        {
            ProjectInspectionAssignmentGroup assignGroup = new ProjectInspectionAssignmentGroup();
            assignGroup.Fill(row);
            Add(assignGroup);
        }
        // Rows are appended without clearing. NoDataFound is returned only when the table is
        // empty.
        return table.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
    }
}

}
