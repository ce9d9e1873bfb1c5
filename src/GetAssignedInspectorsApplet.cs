/*
 * Drives a dialog that copies inspector assignments from one inspection type to another.
 * SetDefaultValues lists the inspection types of the application type passed in Arguments[0]. OnOK
 * takes the source from the list control and turns an optional group name into its key. It may
 * delete the target's assignments first, then adds one ProjectInspectionAssignment per source row
 * before closing. Arguments are positional, and the last one is read as the DuplicateType.
 */
using System;

using Welririx.Core;


namespace Welririx.CDR.Project
{

/// <summary>
/// Copies the assignments of another inspection type of the application type to an inspection type.
/// Called with (appTypeKey, inspTypeKey[, groupName], DuplicateType).
/// </summary>
public class GetAssignedInspectorsApplet : Welririx.UI.Web.VisualApplet
{
    /// <summary>
    /// OnOK tests only for REPLACE.
    /// </summary>
    public enum DuplicateType { ALL, REPLACE, CONCATENTATE, CANCEL }

    /// <summary>
    /// The name the inspection type list is added to CompList under.
    /// </summary>
    private const String m_INSPTYPECOL = "InspectionTypes";

    /// <summary>
    /// The list control whose value is the chosen source inspection type key.
    /// </summary>
    private const String m_INSPTYPE_LIST_ID = "lstInspectionType";

    protected override String PageUrl
    {
        get { return PagePath + "/GetAssignedInspectors.aspx"; }
    }

    /// <summary>
    /// Lists the application type's inspection types.
    /// </summary>
    protected override Result SetDefaultValues()
    {
        Result result = Result.Success;

        try
        {
            IInspectionTypeCollection inspTypeCol = (IInspectionTypeCollection)NewComponent("Welririx.CDR.Project.InspectionTypeCollection", CurrentUser);
            // A key of 0 makes InspectionTypeCollection load every inspection type.
            inspTypeCol.ApplicationType = Converter.CastToInt(Arguments[0]);
            result = inspTypeCol.Load();
            // The collection is added even when Load found nothing, so the page gets an empty
            // list.
            CompList.Add(inspTypeCol, m_INSPTYPECOL);
        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }

        return result;
    }

    /// <summary>
    /// Copies the chosen inspection type's assignments (only the group's, when one was given) to the
    /// target, each with its group, inspector and area, then closes. REPLACE first deletes the
    /// target's assignments; a row whose area the target already holds is not copied.
    /// </summary>
    public Result OnOK()
    {
        Result result = Result.Success;

        try
        {
            int nSourceKey = Converter.CastToInt(GetControlValue(m_INSPTYPE_LIST_ID));
            // CastToInt gives 0 when nothing is chosen. The dialog then stays open so the user can
            // choose.
            if (nSourceKey == 0)
            {
                OpenMessageBox("Select the inspection type to get the assignments of.");
                return result;
            }
            int nAppTypeKey = Converter.CastToInt(Arguments[0]);
            int nInspTypeKey = Converter.CastToInt(Arguments[1]);
            DuplicateType dupType = (DuplicateType)Arguments[Arguments.Length - 1];

            int nGroupKey = 0;
            // A fourth argument means Arguments[2] is a group name. With three arguments nGroupKey
            // stays 0, which LoadAssignments passes on as "any group".
            if (Arguments.Length > 3)
            {
                IProjectInspectionAssignmentGroup assignGroup = (IProjectInspectionAssignmentGroup)NewComponent("Welririx.CDR.Project.ProjectInspectionAssignmentGroup", CurrentUser);
                assignGroup.AssignmentGroup = (String)Arguments[2];
                result = assignGroup.Load();
                nGroupKey = assignGroup.AssignmentGroupKey;
            }

            if (dupType == DuplicateType.REPLACE)
            {
                // Deletes the target's assignments in that group, or in every group when the key
                // is 0. Each delete's result replaces the one before.
                foreach (IProjectInspectionAssignment assignment in LoadAssignments(nInspTypeKey, nGroupKey))
                {
                    result = assignment.DeleteInspectionAssignment();
                }
            }

            Boolean bAssigned;
            foreach (IProjectInspectionAssignment source in LoadAssignments(nSourceKey, nGroupKey))
            {
                // Reset before each check, as it is passed by ref.
                bAssigned = false;
                IProjectInspectionAssignment copy = (IProjectInspectionAssignment)NewComponent("Welririx.CDR.Project.ProjectInspectionAssignment", CurrentUser);
                // Checks the target inspection type, the source row's group name and its area.
                // Each earlier copy is already written, so of two source rows with area North in
                // group A, only the first is copied.
                result = copy.CheckAssignmentArea(nInspTypeKey, 0, source.AssignmentGroup.AssignmentGroup, source.AssignmentArea, ref bAssigned);
                if (result.IsSuccess && !bAssigned)
                {
                    // The copy takes the dialog's application type key, not the source row's.
                    copy.ProjectType.ApplicationTypeKey = nAppTypeKey;
                    copy.InspectionType.InspectionTypeKey = nInspTypeKey;
                    copy.AssignmentGroup.AssignmentGroup = source.AssignmentGroup.AssignmentGroup;
                    copy.Inspector.EmployeeID = source.Inspector.EmployeeID;
                    copy.AssignmentArea = source.AssignmentArea;
                    result = copy.AddInspectionAssignment();
                }
            }

            // The copy steps' result is replaced by CloseView's.
            result = CloseView();
        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }

        return result;
    }

    public Result OnCancel()
    {
        return CloseView();
    }

    /// <summary>
    /// ProjectType stays 0, so assignments of any project type match. Load's result is ignored, and
    /// the collection is empty when nothing matched.
    /// </summary>
    private IProjectInspectionAssignmentCollection LoadAssignments(int nInspTypeKey, int nGroupKey)
    {
        IProjectInspectionAssignmentCollection assignCol = (IProjectInspectionAssignmentCollection)NewComponent("Welririx.CDR.Project.ProjectInspectionAssignmentCollection", CurrentUser);
        assignCol.InspectionType = nInspTypeKey;
        assignCol.AssignmentGroup = nGroupKey;
        assignCol.Load();
        return assignCol;
    }
}

}
