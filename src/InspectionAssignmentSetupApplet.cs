/*
 * Runs a web applet for editing inspector assignments. It shows a lazily expanded tree of
 * application type categories, application types, inspection types and assignment groups, plus a
 * grid for the selected group. Expanding a node queues page commands that add child nodes, and
 * each child's ID encodes the keys that later handlers parse back out (TCAT_, TYPE_, REVW_,
 * AGRP_). Selecting an AGRP_ node stores its keys in state, reloads the shared assignment
 * collection and swaps in the grid; the grid's add, update and delete handlers read those state
 * values back. The Get Assignments commands may first ask Replace, Add or Cancel in a modal page,
 * then call a child applet.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.Project
{

/// <summary>
/// Inspection Assignment applet.
/// </summary>
public class InspectionAssignmentSetupApplet : Welririx.UI.Web.VisualApplet
{
    /// <summary>
    /// Key under which the one assignment collection shared across this applet's requests is
    /// registered in CompList; SetDefaultValues creates it and LoadAssignmentCollection refills it.
    /// </summary>
    private const String m_ASSIGNCOL = "ProjectInspectionAssignment";

    /// <summary>
    /// Control ID of the tree; used both to read the posted TreeSelectionState and as the target of
    /// every tree command queued below.
    /// </summary>
    private const String m_APPTYPE_TREE_ID = "trApplicationTypeTree";

    /// <summary>
    /// Node ID of the tree's root; ExpandSelectedNode compares the clicked ID against it before
    /// checking the prefixed node IDs.
    /// </summary>
    private const String m_ROOT_ID = "treeNodeAppTypes";

    /// <summary>
    /// Category key passed as the parent category when the root node is expanded, so the root's
    /// children are the categories and application types filed under this key.
    /// </summary>
    private const int m_ROOT_KEY = 1;

    /// <summary>
    /// Suffix used to find the assignment grid's full control name among the posted control values,
    /// which are matched with EndsWith rather than equality.
    /// </summary>
    private const String m_ASSIGNMENT_GRID_ID = "gdAssignmentList";

    /// <summary>
    /// The three m_ASSIGN_ keys hold the application type key, inspection type key and group name
    /// parsed from the selected AGRP_ node by DisplayNodeGrid; the check, save and reload code all
    /// read them back with hard casts.
    /// </summary>
    private const String m_ASSIGN_APTYPE_KEY = "AssignmentAppTypeKey";

    private const String m_ASSIGN_INSPTYPE_KEY = "AssignmentInspectionTypeKey";

    private const String m_ASSIGN_GROUP = "AssignmentGroup";

    /// <summary>
    /// Name of the page the applet is showing; InitialLoad runs the base load only while this names
    /// the tree page or is unset.
    /// </summary>
    private const String m_CURRENTPAGE = "CurrentPage";

    private const String m_ACTIVEPAGE = "ActivePage";

    /// <summary>
    /// The m_GET_ keys carry the keys of a Get Assignments request across the Replace/Add/Cancel
    /// modal to OnCloneTypeSelect; an empty group string marks a request made on an inspection type
    /// node rather than on a group node.
    /// </summary>
    private const String m_GET_APTYPE_KEY = "GetAssignmentAppTypeKey";

    private const String m_GET_INSPTYPE_KEY = "GetAssignmentInspectionTypeKey";

    private const String m_GET_GROUP = "GetAssignmentGroup";

    /// <summary>
    /// Icon names for tree nodes: categories use the folder icon, and every other node kind uses
    /// the page icon.
    /// </summary>
    private const String m_AppCatImageFile = "folder";

    private const String m_AppTypeImageFile = "page";

    private const String m_ReviewImageFile = "page";

    private const String m_AssignmentGroupImageFile = "page";

	/// <summary>
	/// The applet's user interface path.
	/// </summary>
	protected override String PageUrl
	{
		// The tree page is the applet's main view; InitView navigates to it and InitialLoad
		// compares the stored page name against the same file name.
		get{return PagePath + "/InspectionAssignmentSetupTree.aspx";}
	}

    protected override String SessionPopupSource
    {
        // Builds the key from the instance ID plus a fixed suffix, so each instance ID gets its
        // own popup source entry.
        get {return VContext.InstanceId + "_SOURCE";}
    }

	/// <summary>
	/// Initializes this View's startup values.
	/// </summary>
	/// <returns>A <see cref="Welririx.Core.Result">Result</see> indicating success or failure.</returns>
	protected override Result SetDefaultValues()
	{
		Result result = Result.Success;

		try
		{
			// The shared collection is created only after the base defaults succeed; a failing
			// base result is returned unchanged.
			result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				// Reuses a collection already registered under m_ASSIGNCOL, so running default
				// setup again does not register a second one.
				IProjectInspectionAssignmentCollection assignCol = (IProjectInspectionAssignmentCollection)CompList.GetByID(m_ASSIGNCOL);

                if (assignCol == null)
                {
                    // LoadAssignmentCollection does nothing when this collection is missing, so
                    // the grid depends on it being registered here.
                    assignCol = (IProjectInspectionAssignmentCollection)NewComponent("Welririx.CDR.Project.ProjectInspectionAssignmentCollection", CurrentUser);
                    if (assignCol != null)
                    {
                        CompList.Add(assignCol, m_ASSIGNCOL);
                    }
                }
			}
		}
		catch(Exception e)
		{
            // Exceptions are shown to the user rather than rethrown; result keeps whatever value
            // it held before the failure, often Success.
            OpenErrorBox( e );
		}

		return result;
	}


    protected override void CleanUpStateSettings()
    {
        // Clears every state key this applet writes, after the base class has cleared its own.
        base.CleanUpStateSettings();

        ClearStateValue(m_ASSIGN_APTYPE_KEY);
        ClearStateValue(m_ASSIGN_INSPTYPE_KEY);
        ClearStateValue(m_ASSIGN_GROUP);
        ClearStateValue(m_CURRENTPAGE);
        ClearStateValue(m_ACTIVEPAGE);
        ClearStateValue(m_GET_APTYPE_KEY);
        ClearStateValue(m_GET_INSPTYPE_KEY);
        ClearStateValue(m_GET_GROUP);
    }


    #region Views

    /// <summary>
    /// Initializes this View.
    /// </summary>
    /// <returns>A <see cref="Welririx.Core.Result">Result</see> indicating success or failure.</returns>
    public override Result InitView()
    {
        // Records the tree page as current before navigating, so the next InitialLoad runs the
        // base load.
        SaveStateValue(m_CURRENTPAGE, "InspectionAssignmentSetupTree.aspx");
        return SetViewPage(PageUrl);
    }

    protected override Result InitialLoad()
    {
        Result result = Result.Success;

        SaveStateValue(m_ACTIVEPAGE, VContext.Page);

        // Defaults to the tree page when no page name is stored, for example on a first load or
        // after CleanUpStateSettings.
        String pageName = "InspectionAssignmentSetupTree.aspx";
        if (GetStateValue(m_CURRENTPAGE) != null)
        {
            pageName = GetStateValue(m_CURRENTPAGE).ToString();
        }
        // While the HasInspectionAssignments modal page is current, the base initial load is
        // skipped and Success is returned.
        if (pageName == "InspectionAssignmentSetupTree.aspx")
        {
            try
            {
                result = base.InitialLoad();
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
        }

        return result;
    }

    public Result ExpandRootNode()
    {
        // The root expands like any category node, using the fixed root key as the parent
        // category.
        return PopulateAppTypeCategory(m_ROOT_KEY, m_ROOT_ID);
    }

    public Result ExpandSelectedNode()
    {
        Result result = Result.Success;

        try
        {
            // Without a posted TreeSelectionState there is no clicked node, so the method returns
            // Success without queuing any command.
            TreeSelectionState trTreeState = GetControlValue(m_APPTYPE_TREE_ID) as TreeSelectionState;
            if (trTreeState == null)
                return result;
            
            // get the node ID of the node that has been clicked on
            String strNodeId = trTreeState.ActionNodeId;
            // The reset command for the clicked node is queued before the add-node commands that
            // the branches below queue for the same node.
            Page.AddCommand(new CmdResetNode(m_APPTYPE_TREE_ID, strNodeId));

            int nCatKey;

            // Node IDs encode their keys: the root, TCAT_<categoryKey>, TYPE_<appTypeKey>,
            // REVW_<inspTypeKey>_<appTypeKey> and AGRP_<group>_<inspTypeKey>_<appTypeKey>. AGRP_
            // nodes and unmatched IDs match no branch, so only the reset is queued for them.
            if (strNodeId == m_ROOT_ID)
            {
                //populate root node
                result = ExpandRootNode();
            }
            else
            if (strNodeId.StartsWith("TCAT_"))
            {
                //populate subcategory
                nCatKey = Converter.CastToInt(strNodeId.Substring(5, strNodeId.Length - 5));
                // For TCAT_7 the text after the five-character prefix gives key 7, and that
                // category's subcategories and application types become the node's children.
                result = PopulateAppTypeCategory(nCatKey, strNodeId);
            }
            else
            if (strNodeId.StartsWith("TYPE_"))
            {
                //populate application type
                result = PopulateAppType(strNodeId);
            }
            else
            if (strNodeId.StartsWith("REVW_"))
            {
                // Expanding an inspection type node lists the assignment groups currently in
                // effect beneath it.
                result = AddAssignmentGroupNode(strNodeId);
            }
        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }

        return result;
    }


    public Result DisplayNodeGrid()
    {
        Result result = Result.Success;

        try
        {
            TreeSelectionState trTreeState = GetControlValue(m_APPTYPE_TREE_ID) as TreeSelectionState;
            if (trTreeState == null)
                return result;
            
            // get the node ID of the node that has been clicked on
            String strNodeId = trTreeState.ActionNodeId;

            // Only an AGRP_ node selects a grid; any other node, or an empty or null ID, shows the
            // blank view.
            if ((strNodeId != null) && (strNodeId != "") && (strNodeId.StartsWith("AGRP_")))
            {
                // Worked example for AGRP_G1_12_34: ind1 is 7 (the first underscore after the
                // prefix) and ind2 is 10. The application type key is therefore Substring(11) =
                // 34, the inspection type key is Substring(8, 2) = 12, and the group is
                // Substring(5, 2) = G1.
                int ind1 = strNodeId.Substring(5).IndexOf("_") + 5;
                int ind2 = strNodeId.LastIndexOf("_");
                
                int nAppTypeKey = Converter.CastToInt(strNodeId.Substring(ind2 + 1));
                // These three state values are what LoadAssignmentCollection, the grid handlers
                // and SaveAssignment read back later.
                SaveStateValue(m_ASSIGN_APTYPE_KEY, nAppTypeKey);
                int nInspTypeKey = Converter.CastToInt(strNodeId.Substring(ind1 + 1, ind2 - ind1 - 1));
                SaveStateValue(m_ASSIGN_INSPTYPE_KEY, nInspTypeKey);
                String sAssignGroup = strNodeId.Substring(5, ind1 - 5);
                SaveStateValue(m_ASSIGN_GROUP, sAssignGroup);

                // The grid control is swapped in only after its collection loads; a failed load
                // shows the blank view, and the failed result is returned.
                result = LoadAssignmentCollection();
                CmdSwapView cmd;
                if (result.IsSuccess)
                {
                    SwapView("uccTypes", PagePath + "/InspectionAssignmentSetupGrid.ascx", out cmd);
                }
                else
                {
                    SwapView("uccTypes", PagePath + "/InspectionAssignmentBlank.ascx");
                }
            }
            else
            {
                //nothing to display for selected node
                SwapView("uccTypes", PagePath + "/InspectionAssignmentBlank.ascx");
            }
        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }

        return result;
    }


	public Result OnClose()
	{
		return CloseView();
	}


	/// <summary>
	/// Both close paths end the view the same way; OnValidate does no checking of its own.
	/// </summary>
	public Result OnValidate()
	{
        //call OnClose() code
        return CloseView();
	}

    
    /// <summary>
    /// Returns the first posted control key ending with sName, or an empty string if none does;
    /// when several keys match, the winner depends on the enumeration order of ControlValues.
    /// </summary>
    private String GetGridName(String sName)
    {
        String sID = "";
        String sControlName = "";
        IDictionaryEnumerator controlEnum = VContext.ControlValues.GetEnumerator();
        if (controlEnum != null)
        {
            while (controlEnum.MoveNext())
            {
                sControlName = controlEnum.Key.ToString();
                if (sControlName.EndsWith(sName))
                {
                    // found the grid - this will be in a format of [ControlName]![ColumnName]
                    sID = sControlName;
                    break;
                }
            }
        }
        return sID;
    }



	// Add new rows into database - adding a Inspection Assignment record
    protected override Result AddGridRows(GridState grid, String comp)
    {
        // Both overloads ignore the component name and take the same path.
        return AddGridRows(grid);
    }

    protected override Result AddGridRows(GridState grid)
	{
		Result result = Result.Success;

		try
		{
            // insert new assignment to database
			IEnumerator gridEnum = grid.AddedRows.GetEnumerator();
			// Only the first added row is read here, and SaveAssignment likewise reads
			// AddedRows[0].
			gridEnum.MoveNext();

			GridState.GridRow gridRow = (GridState.GridRow)gridEnum.Current;

            //check if the assignment area is not assigned to another inspector
            String sAssignArea = gridRow.Cells["gcAssignmentArea"].Value.ToString();
            // The area is checked before saving; a new row passes assignment key 0 where the
            // update path passes the row's own key.
            IProjectInspectionAssignment projInspAssign = (IProjectInspectionAssignment)NewComponent("Welririx.CDR.Project.ProjectInspectionAssignment", CurrentUser);
            Boolean bAssigned = false;
            if (projInspAssign != null)
            {
                // Unboxing these state values requires DisplayNodeGrid to have stored them; a
                // missing value throws and ends in the error box.
                int nInspTypeKey = (int)GetStateValue(m_ASSIGN_INSPTYPE_KEY);
                String sAssignGroup = (String)GetStateValue(m_ASSIGN_GROUP);
                result = projInspAssign.CheckAssignmentArea(nInspTypeKey, 0, sAssignGroup, sAssignArea, ref bAssigned);
            }

            // A failed check and an area already taken both end in the same validation message on
            // the Inspector column, and nothing is saved.
            if (result.IsSuccess && !bAssigned)
            {
                result = SaveAssignment(false);
            }
            else
            {
                //set validation error
                String sErrMsg = "The assignment area has been assigned to another inspector.";
                // The message key addresses the Inspector cell by joining the grid's full control
                // name and the column ID with an exclamation mark.
                SetValidationMessage(GetGridName(m_ASSIGNMENT_GRID_ID) + "!" + "gcInspector", sErrMsg);
            }
		}
		catch(Exception e)
		{
            OpenErrorBox(e);
		}

		return result;
	}


	// Update rows in database - updating a Inspection Assignment record
	protected override Result UpdateGridRows(GridState grid, String comp)
	{
        return UpdateGridRows(grid);
	}

    protected override Result UpdateGridRows(GridState grid)
    {
        Result result = Result.Success;

        try
        {
            // update assignment information in database
            IEnumerator gridEnum = grid.UpdatedRows.GetEnumerator();
            // As with adds, only the first updated row is handled.
            gridEnum.MoveNext();

            GridState.GridRow gridRow = (GridState.GridRow)gridEnum.Current;
            
            //check if the assignment area is not assigned to another inspector
            String sAssignArea = gridRow.Cells["gcAssignmentArea"].Value.ToString();
            IProjectInspectionAssignment projInspAssign = (IProjectInspectionAssignment)NewComponent("Welririx.CDR.Project.ProjectInspectionAssignment", CurrentUser);
            Boolean bAssigned = false;
            if (projInspAssign != null)
            {
                int nInspTypeKey = (int)GetStateValue(m_ASSIGN_INSPTYPE_KEY);
                // int.Parse throws on an empty or non-numeric key cell, which lands in the catch
                // below.
                int nAssignKey = int.Parse(gridRow.Cells["gcAssignmentKey"].Value.ToString());
                String sAssignGroup = (String)GetStateValue(m_ASSIGN_GROUP);
                result = projInspAssign.CheckAssignmentArea(nInspTypeKey, nAssignKey, sAssignGroup, sAssignArea, ref bAssigned);
            }

            if (result.IsSuccess && !bAssigned)
            {
                // SaveAssignment(true) reloads the record by its key cell and then writes the
                // update.
                result = SaveAssignment(true);
            }
            else
            {
                //set validation error
                String sErrMsg = "The assignment area has been assigned to another inspector.";
                SetValidationMessage(GetGridName(m_ASSIGNMENT_GRID_ID) + "!" + "gcInspector", sErrMsg);
            }
		}
		catch(Exception e)
		{
            OpenErrorBox(e);
		}

		return result;
	}


 	// Delete rows from database - deleting a Inspection Assignment record
	protected override Result DeleteGridRows(GridState grid, String comp)
	{
        return DeleteGridRows(grid);
    }

    protected override Result DeleteGridRows(GridState grid)
	{
		Result result = Result.Success;

		try
		{
            // delete assignment from database
            int nAssignKey = Converter.CastToInt(grid.DeletedKeys[0].ToString());

            // Only the first deleted key is used. The record is loaded by that key before
            // deleting, so a key whose load returns the NoDataFound code deletes nothing and
            // leaves the grid unrefreshed.
            IProjectInspectionAssignment assignment = (IProjectInspectionAssignment)NewComponent("Welririx.CDR.Project.ProjectInspectionAssignment", CurrentUser);
            if (assignment != null)
            {
                assignment.AssignmentKey = nAssignKey;
                result = assignment.LoadByKey();
                if (result.IsSuccess && (result.Code != Result.NoDataFound.Code))
                {
                    result = assignment.DeleteInspectionAssignment();
                    if (result.IsSuccess)
                    {
                        // After a delete, the shared collection is reloaded from the stored
                        // selection; the grid is refreshed only if that reload succeeds.
                        result = LoadAssignmentCollection();
                        if (result.IsSuccess)
                        {
                            grid.Refresh(true);
                        }
                    }
                }
            }
		}
		catch(Exception e)
		{
            OpenErrorBox(e);
		}

		return result;
	}


    /// <summary>
    /// Builds an assignment from the first added or updated grid row and persists it. bUpdate
    /// chooses the row list, whether the record must first load by key, and whether Update or Add
    /// is called. Values come from the cells whose column display names are Assignment Key,
    /// Inspector and Assignment Area; a missing column leaves 0 or an empty string.
    /// </summary>
    private Result SaveAssignment(Boolean bUpdate)
    {
        Result result = Result.Success;

        try
        {
            //persist assignment
            int nAssignKey = 0;
            String sInspector = "";
            String sAssignArea = "";
            
            Boolean bPersist = false;
            IProjectInspectionAssignment projInspAssign = (IProjectInspectionAssignment)NewComponent("Welririx.CDR.Project.ProjectInspectionAssignment", CurrentUser);
            if (projInspAssign != null)
            {
                // get the Assignment grid name
                String sGridName = GetControlName(m_ASSIGNMENT_GRID_ID);
                // If no posted control matches the grid ID, nothing is saved and Success is
                // returned.
                if ((sGridName != null) && (sGridName.Length > 0))
                {
                    // get the grid state using the cached grid name
                    GridState assignGrid = GetControlValue(sGridName) as GridState;
                    if (assignGrid != null)
                    {
                        //Grid state variables
                        String sColumnName = "";

                        if (bUpdate)
                        {
                            //Grid is in update mode
                            foreach (GridState.GridCell cell in assignGrid.UpdatedRows[0].Cells)
                            {
                                sColumnName = cell.Column.DisplayName;
                                switch (sColumnName)
                                {
                                    case ("Assignment Key"):
                                        nAssignKey = Converter.CastToInt(cell.Value.ToString());
                                        break;
                                    case ("Inspector"):
                                        sInspector = cell.Value.ToString();
                                        break;
                                    case ("Assignment Area"):
                                        sAssignArea = cell.Value.ToString();
                                        break;
                                    default:
                                        break;
                                }
                            }
                            projInspAssign.AssignmentKey = nAssignKey;
                            result = projInspAssign.LoadByKey();
                            // An update proceeds only if the key still loads a record; otherwise
                            // bPersist stays false and the load result is returned.
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                bPersist = true;
                            }
                        }
                        else
                        {
                             //Grid is in new mode
                            foreach (GridState.GridCell cell in assignGrid.AddedRows[0].Cells)
                            {
                                sColumnName = cell.Column.DisplayName;
                                switch (sColumnName)
                                {
                                    case ("Assignment Key"):
                                        nAssignKey = Converter.CastToInt(cell.Value.ToString());
                                        break;
                                    case ("Inspector"):
                                        sInspector = cell.Value.ToString();
                                        break;
                                    case ("Assignment Area"):
                                        sAssignArea = cell.Value.ToString();
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // New rows need no prior load, so they always go on to be persisted
                            // once their cells are read.
                            bPersist = true;
                        }

                        if (bPersist)
                        {
                            // get the selected node of the Inspection Type tree
                            int nAppTypeKey = (int)GetStateValue(m_ASSIGN_APTYPE_KEY);
                            int nInspTypeKey = (int)GetStateValue(m_ASSIGN_INSPTYPE_KEY);
                            String sAssignGroup = (String)GetStateValue(m_ASSIGN_GROUP);

                            projInspAssign.ProjectType.ApplicationTypeKey = nAppTypeKey;
                            projInspAssign.InspectionType.InspectionTypeKey = nInspTypeKey;

                            projInspAssign.AssignmentGroup.AssignmentGroup = sAssignGroup;
                            projInspAssign.Inspector.EmployeeID = sInspector;
                            //check if Inspector is valid
                            result = projInspAssign.Inspector.LoadByID();
                            if (result.IsNoDataFound || (!projInspAssign.Inspector.IsInspector))
                            {
                                String name = assignGrid.ID + "!" + "gcInspector";
                                result += SetValidationMessage(name, "Invalid Inspector ID");
                                return result;
                            }
                            projInspAssign.AssignmentArea = sAssignArea;

                            if (bUpdate)
                            {
                                result = projInspAssign.UpdateInspectionAssignment();
                            }
                            else
                            {
                                result = projInspAssign.AddInspectionAssignment();
                            }
                            if (result.IsSuccess)
                            {
                                // On success the shared collection is reloaded and the grid
                                // refreshed; a failed reload skips the refresh, and its result is
                                // returned.
                                result = LoadAssignmentCollection();
                                if (result.IsSuccess)
                                {
                                    assignGrid.Refresh(true);
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }

        return result;
    }


    /// <summary>
    /// Refills the shared collection for the stored selection: it clears the collection, resolves
    /// the group name to its key, then loads by application type, inspection type and group key. A
    /// group name that loads no data leaves the collection empty.
    /// </summary>
    private Result LoadAssignmentCollection()
    {
        Result result = Result.Success;

        try
        {
            // load an assignment collection
            IProjectInspectionAssignmentCollection assignCol = (IProjectInspectionAssignmentCollection)CompList.GetByID(m_ASSIGNCOL);
            if (assignCol != null)
            {
                // Clearing first keeps rows from an earlier selection out of the collection when
                // the new selection's group is not found.
                result = assignCol.Clear();
                if (result.IsSuccess)
                {
                    int nAppTypeKey = (int)GetStateValue(m_ASSIGN_APTYPE_KEY);
                    int nInspTypeKey = (int)GetStateValue(m_ASSIGN_INSPTYPE_KEY);
                    String sAssignGroup = (String)GetStateValue(m_ASSIGN_GROUP);

                    IProjectInspectionAssignmentGroup assignGroup = (IProjectInspectionAssignmentGroup)NewComponent("Welririx.CDR.Project.ProjectInspectionAssignmentGroup", CurrentUser);
                    if (assignGroup != null)
                    {
                        assignGroup.AssignmentGroup = sAssignGroup;
                        result = assignGroup.Load();
                        if (result.IsSuccess && (result.Code != Result.NoDataFound.Code))
                        {
                            assignCol.ProjectType = nAppTypeKey;
                            assignCol.InspectionType = nInspTypeKey;
                            assignCol.AssignmentGroup = assignGroup.AssignmentGroupKey;
                            result = assignCol.Load();
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }

        return result;
    }


    #endregion


    #region Popup
    public Result InspectorPopupSearch()
	{
		Result result = Result.Success;

        // Opens the inspector popup as a child applet, with SystemPopupClosed as the callback for
        // when it closes.
        result = CallChildApplet("Welririx.Resources.InspectorPopupApplet", new EventDelegate(this.SystemPopupClosed),
                                  true, true, "Welririx.Resources.Employee", "Employee.EmployeeID");

		return result;
	}

    #endregion

    #region Duplicate Assignments

    // Check if there are duplicate assignments before displaying grid
    public Result OnInspTypeGetAssignments()
    {
        Result result = Result.Success;

        //var used to load assignment collection
        IProjectInspectionAssignmentCollection assignCol = (IProjectInspectionAssignmentCollection)ServerApplication.NewComponent("Welririx.CDR.Project.ProjectInspectionAssignmentCollection", null, CurrentUser);
        TreeSelectionState trTreeState = GetControlValue(m_APPTYPE_TREE_ID) as TreeSelectionState;

        if (assignCol != null && trTreeState != null)
        {
            int nAppTypeKey = 0;
            int nInspTypeKey = 0;

            // get the node ID of the node that has been clicked on
            String strNodeId = trTreeState.ActionNodeId;
            // Parses a REVW_ node ID. For REVW_12_34, ind1 and ind2 are both 7, giving inspection
            // type key Substring(5, 2) = 12 and application type key 34.
            int ind1 = strNodeId.Substring(5).IndexOf("_") + 5;
            int ind2 = strNodeId.LastIndexOf("_");

            nAppTypeKey = Converter.CastToInt(strNodeId.Substring(ind2 + 1));
            nInspTypeKey = Converter.CastToInt(strNodeId.Substring(5, ind1 - 5));

            // Only the inspection type filters this load, so assignments under any application
            // type or group count.
            assignCol.InspectionType = nInspTypeKey;
            result = assignCol.Load();

            if (result.IsSuccess)
            {
                // If assignments exist, the keys are kept in state for OnCloneTypeSelect and a
                // modal asks Replace, Add or Cancel; if none exist, the child applet is called
                // straight away with DuplicateType.ALL.
                if (assignCol.Count > 0)
                {
                    //store keys
                    SaveStateValue(m_GET_APTYPE_KEY, nAppTypeKey);
                    SaveStateValue(m_GET_INSPTYPE_KEY, nInspTypeKey);
                    // The empty group tells OnCloneTypeSelect to make the child applet call
                    // without a group argument.
                    SaveStateValue(m_GET_GROUP, "");

                    //assignments already exist for this inspection type
                    SaveStateValue(m_CURRENTPAGE, "HasInspectionAssignments.aspx");
                    // Setting the current page first makes InitialLoad skip the base load while
                    // the modal page is showing.
                    OpenModalWindow(PagePath + "/HasInspectionAssignments.aspx", 400, 211, "Assignments Exist");
                }
                else
                {
                    //no saved assignments exist for this inspection type - open duplicate applet
                    result = CallChildApplet("Welririx.CDR.Project.GetAssignedInspectorsApplet", new EventDelegate(GetAssignedInspectorsClosed),
                                              nAppTypeKey, nInspTypeKey, GetAssignedInspectorsApplet.DuplicateType.ALL);
                }
            }
        }

        return result;
    }


    /// <summary>
    /// Called when GetAssignedInspectorsApplet closes; its arguments are ignored. DisplayNodeGrid
    /// shows the grid only if the tree's action node is an AGRP_ node, and otherwise swaps in the
    /// blank view.
    /// </summary>
    public Result GetAssignedInspectorsClosed(params object[] val)
    {
        Result result = Result.Success;
        //safe to get all the inspectors
        result = DisplayNodeGrid();
        return result;
    }

    #endregion

    #region Modal Window

    /// <summary>
    /// Receives the modal choice as args[0]; a Cancel choice, or no arguments, does nothing and
    /// returns Success.
    /// </summary>
    public Result OnCloneTypeSelect(params object[] args)
    {
        Result result = Result.Success;

        if ((args != null) && (args.Length > 0))
        {
            GetAssignedInspectorsApplet.DuplicateType dupType = (GetAssignedInspectorsApplet.DuplicateType)args[0];
            if (dupType != GetAssignedInspectorsApplet.DuplicateType.CANCEL)
            {
                int nAppTypeKey = (int)GetStateValue(m_GET_APTYPE_KEY);
                int nInspTypeKey = (int)GetStateValue(m_GET_INSPTYPE_KEY);
                // ToString on the stored group requires one of the Get Assignments handlers to
                // have saved it.
                String sAssignGroup = GetStateValue(m_GET_GROUP).ToString();
                // An empty group means the request came from an inspection type node, so the call
                // without a group is used; otherwise the group name is passed too.
                if (sAssignGroup.Length == 0)
                {
                    result = CallChildApplet("Welririx.CDR.Project.GetAssignedInspectorsApplet", new EventDelegate(GetAssignedInspectorsClosed),
                                              nAppTypeKey, nInspTypeKey, dupType);
                }
                else
                {
                    result = CallChildApplet("Welririx.CDR.Project.GetAssignedInspectorsApplet", new EventDelegate(GetAssignedInspectorsClosed),
                                              nAppTypeKey, nInspTypeKey, sAssignGroup, dupType);
                }
            }
        }
        return result;
    }
    
    
    /// <summary>
    /// Each modal button restores the tree page as current, then closes the modal naming
    /// OnCloneTypeSelect with the chosen DuplicateType, which that handler reads as args[0].
    /// </summary>
    public Result OnHasAssignmentsReplaceClick()
    {
        SaveStateValue(m_CURRENTPAGE, "InspectionAssignmentSetupTree.aspx");
        return CloseModalView("OnCloneTypeSelect", GetAssignedInspectorsApplet.DuplicateType.REPLACE);
    }

    public Result OnHasAssignmentsAddClick()
    {
        SaveStateValue(m_CURRENTPAGE, "InspectionAssignmentSetupTree.aspx");
        return CloseModalView("OnCloneTypeSelect", GetAssignedInspectorsApplet.DuplicateType.CONCATENTATE);
    }

    public Result OnHasAssignmentsCancelClick()
    {
        SaveStateValue(m_CURRENTPAGE, "InspectionAssignmentSetupTree.aspx");
        // Cancel still goes through OnCloneTypeSelect, which ignores it.
        return CloseModalView("OnCloneTypeSelect", GetAssignedInspectorsApplet.DuplicateType.CANCEL);
    }

    #endregion

    #region Assignment Group

    /// <summary>
    /// Same check as OnInspTypeGetAssignments but started from an AGRP_ node: the load is narrowed
    /// to the group's key, and the group name is kept for the child applet.
    /// </summary>
    public Result OnGetAssignments()
    {
        Result result = Result.Success;

        //var used to load assignment collection
        IProjectInspectionAssignmentCollection assignCol = (IProjectInspectionAssignmentCollection)ServerApplication.NewComponent("Welririx.CDR.Project.ProjectInspectionAssignmentCollection", null, CurrentUser);
        IProjectInspectionAssignmentGroup assignGroup = (IProjectInspectionAssignmentGroup)ServerApplication.NewComponent("Welririx.CDR.Project.ProjectInspectionAssignmentGroup", null, CurrentUser);
        TreeSelectionState trTreeState = GetControlValue(m_APPTYPE_TREE_ID) as TreeSelectionState;

        if ((assignCol != null) && (assignGroup != null) && (trTreeState != null))
        {
            int nAppTypeKey = 0;
            int nInspTypeKey = 0;

            // get the node ID of the node that has been clicked on
            String strNodeId = trTreeState.ActionNodeId;
            // For AGRP_G1_12_34 this yields application type 34, inspection type 12 and group G1,
            // the same split DisplayNodeGrid makes.
            int ind1 = strNodeId.Substring(5).IndexOf("_") + 5;
            int ind2 = strNodeId.LastIndexOf("_");

            String sAssignGroup = "";

            nAppTypeKey = Converter.CastToInt(strNodeId.Substring(ind2 + 1));
            nInspTypeKey = Converter.CastToInt(strNodeId.Substring(ind1 + 1, ind2 - ind1 - 1));
            sAssignGroup = strNodeId.Substring(5, ind1 - 5);

            assignGroup.AssignmentGroup = sAssignGroup;
            // A failed group load skips the collection load; it is returned as the result, and no
            // modal or applet opens.
            result = assignGroup.LoadByID();
            if (result.IsSuccess)
            {
                assignCol.InspectionType = nInspTypeKey;
                assignCol.AssignmentGroup = assignGroup.AssignmentGroupKey;
                result = assignCol.Load();
            }

            if (result.IsSuccess)
            {
                if (assignCol.Count > 0)
                {
                    //store keys
                    SaveStateValue(m_GET_APTYPE_KEY, nAppTypeKey);
                    SaveStateValue(m_GET_INSPTYPE_KEY, nInspTypeKey);
                    SaveStateValue(m_GET_GROUP, sAssignGroup);

                    //assignments already exist for this inspection type
                    SaveStateValue(m_CURRENTPAGE, "HasInspectionAssignments.aspx");
                    OpenModalWindow(PagePath + "/HasInspectionAssignments.aspx", 400, 211, "Assignments Exist");
                }
                else
                {
                    //no saved assignments exist for this inspection type - open duplicate applet
                    result = CallChildApplet("Welririx.CDR.Project.GetAssignedInspectorsApplet", new EventDelegate(GetAssignedInspectorsClosed),
                                              nAppTypeKey, nInspTypeKey, sAssignGroup, GetAssignedInspectorsApplet.DuplicateType.ALL);
                }
            }
        }

        return result;
    }

    #endregion

    #region Populate Tree

    /// <summary>
    /// Queues one child node under sNodeId for each subcategory of nKey, with ID TCAT_&lt;key&gt;
    /// and the folder icon. A subcategory with no subcategories and no application types is also
    /// sent CmdNoMoreTreeNodes.
    /// </summary>
    private Result AddAppTypeCategoryNodes(int nKey, String sNodeId)
    {
        Result result = Result.Success;

        try
        {
            IApplicationTypeCategoryCollection appCatCol = (IApplicationTypeCategoryCollection)NewComponent("Welririx.CDR.Project.ApplicationTypeCategoryCollection", CurrentUser);
            if (appCatCol == null)
            {
                // A missing component is reported in a message box and Success is returned, so
                // PopulateAppTypeCategory still goes on to add application types.
                this.OpenMessageBox("Failed to create ApplicationTypeCategoryCollection component.");
                return result;
            }
            appCatCol.ParentCategory = nKey;

            result = appCatCol.Load();

            if (result.IsSuccess && !result.IsNoDataFound)
            {
                int nChildCatKey;
                String sCatName;
                TreeNodeWeb appCatNode;

                foreach (IApplicationTypeCategory appCat in appCatCol)
                {
                    nChildCatKey = appCat.ApplicationTypeCategoryKey;
                    sCatName = appCat.CategoryName;
                    appCatNode = new TreeNodeWeb("TCAT_" + nChildCatKey.ToString(), sCatName);

                    appCatNode.IconUrl = m_AppCatImageFile;
                    Page.AddCommand(new CmdAddTreeNode(m_APPTYPE_TREE_ID, sNodeId, appCatNode, true));
                    if (!CategoryHasChildNodes(nChildCatKey))
                    {
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_APPTYPE_TREE_ID, "TCAT_" + nChildCatKey.ToString()));
                    }
                }
            }

        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }

        return result;
    }

    /// <summary>
    /// True if the category has any subcategory or any application type; the application type query
    /// runs only when no subcategory is found. A failed or empty load counts as having no children.
    /// </summary>
    private Boolean CategoryHasChildNodes(int nCatKey)
    {
        Boolean result = false;
        Result retVal = Result.Success;
        IApplicationTypeCategoryCollection appCatCol = (IApplicationTypeCategoryCollection)NewComponent("Welririx.CDR.Project.ApplicationTypeCategoryCollection", CurrentUser);
        if (appCatCol != null)
        {
            appCatCol.ParentCategory = nCatKey;
            retVal = appCatCol.Load();
            if (retVal.IsSuccess && !retVal.IsNoDataFound)
            {
                result = true;
            }
        }
        if (!result)
        {
            IApplicationTypeCollection appTypeCol = (IApplicationTypeCollection)NewComponent("Welririx.CDR.Project.ApplicationTypeCollection", CurrentUser);
            if (appTypeCol != null)
            {
                appTypeCol.ApplicationTypeCategory = nCatKey;
                retVal = appTypeCol.Load();
                if (retVal.IsSuccess && !retVal.IsNoDataFound)
                {
                    result = true;
                }
            }
        }
        return result;
    }


    /// <summary>
    /// Adds subcategories first, then application types under the same node; the application types
    /// are skipped if adding subcategories fails.
    /// </summary>
    private Result PopulateAppTypeCategory(int nCatKey, String sNodeID)
    {
        Result result = Result.Success;

        result = AddAppTypeCategoryNodes(nCatKey, sNodeID);
        if (result.IsSuccess)
        {
            return AddAppTypeNodes(nCatKey, sNodeID);
        }

        return result;
    }


    /// <summary>
    /// Queues a TYPE_&lt;key&gt; node for each application type in category nKey, labelled type -
    /// description. Each type's inspection types are loaded only to learn whether it has children;
    /// a type with none is marked with CmdNoMoreTreeNodes.
    /// </summary>
    private Result AddAppTypeNodes(int nKey, String sNodeId)
    {
        Result result = Result.Success;

        try
        {
            IApplicationTypeCollection appTypeCol = (IApplicationTypeCollection)NewComponent("Welririx.CDR.Project.ApplicationTypeCollection", CurrentUser);
            if (appTypeCol == null)
            {
                this.OpenMessageBox("Failed to create ApplicationTypeCollection component.");
                return result;
            }
            appTypeCol.ApplicationTypeCategory = nKey;

            result = appTypeCol.Load();

            if (result.IsSuccess && !result.IsNoDataFound)
            {
                String sAppType;
                int nAppTypeKey;
                TreeNodeWeb appTypeNode;
                IInspectionTypeCollection inspTypeCol;

                foreach (IApplicationType appType in appTypeCol)
                {
                    sAppType = appType.ApplicationType;
                    nAppTypeKey = appType.ApplicationTypeKey;
                    appTypeNode = new TreeNodeWeb("TYPE_" + nAppTypeKey, sAppType + " - " + appType.Description);

                    appTypeNode.IconUrl = m_AppTypeImageFile;
                    Page.AddCommand(new CmdAddTreeNode(m_APPTYPE_TREE_ID, sNodeId, appTypeNode, true));

                    inspTypeCol = (IInspectionTypeCollection)NewComponent("Welririx.CDR.Project.InspectionTypeCollection", CurrentUser);
                    if (inspTypeCol != null)
                    {
                        inspTypeCol.ApplicationType = nAppTypeKey;

                        // This load replaces result, so when any application type exists the
                        // method returns the outcome of the last inspection type load.
                        result = inspTypeCol.Load();

                        if (result.IsSuccess && result.IsNoDataFound)
                        {
                            Page.AddCommand(new CmdNoMoreTreeNodes(m_APPTYPE_TREE_ID, "TYPE_" + nAppTypeKey));
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }
        return result;
    }

    /// <summary>
    /// Checks that the application type still loads by key before listing its inspection types;
    /// TYPE_34 gives key 34.
    /// </summary>
    private Result PopulateAppType(String sNodeId)
    {
        Result result = Result.Success;

        try
        {
            String sKey = sNodeId.Substring(5, sNodeId.Length - 5);
            int nAppTypeKey = Converter.CastToInt(sKey);

            IApplicationType appType = (IApplicationType)NewComponent("Welririx.CDR.Project.ApplicationType", CurrentUser);

            if (appType != null)
            {
                appType.ApplicationTypeKey = nAppTypeKey;
                result = appType.LoadByKey();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    result = AddInspectionTypeNode(nAppTypeKey, sNodeId);
                }
            }
        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }

        return result;
    }


    /// <summary>
    /// Each inspection type becomes a REVW_&lt;inspTypeKey&gt;_&lt;appTypeKey&gt; node, for example
    /// REVW_12_34, the form that AddAssignmentGroupNode and OnInspTypeGetAssignments parse back.
    /// </summary>
    private Result AddInspectionTypeNode(int nAppTypeKey, String sNodeId)
    {
        Result result = Result.Success;

        try
        {

            IInspectionTypeCollection inspTypeCol = (IInspectionTypeCollection)NewComponent("Welririx.CDR.Project.InspectionTypeCollection", CurrentUser);

            if (inspTypeCol != null)
            {
                inspTypeCol.ApplicationType = nAppTypeKey;

                result = inspTypeCol.Load();

                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    int nInspTypeKey;
                    String sReviewNodeId;
                    String sReviewCode;
                    String sReviewDesc;
                    TreeNodeWeb reviewTypeNode;

                    foreach (IInspectionType inspType in inspTypeCol)
                    {
                        nInspTypeKey = inspType.InspectionTypeKey;
                        sReviewNodeId = "REVW_" + nInspTypeKey + "_" + nAppTypeKey;
                        sReviewCode = inspType.Code;
                        sReviewDesc = inspType.Description;
                        reviewTypeNode = new TreeNodeWeb(sReviewNodeId, sReviewCode + " - " + sReviewDesc);

                        reviewTypeNode.IconUrl = m_ReviewImageFile;

                        //add context menu item
                        if (CurrentUser.HasAccess(AccessPoint.UPDATE_PROJECT_ASSIGNMENT) && CurrentUser.HasAccess(AccessPoint.DELETE_PROJECT_ASSIGNMENT))
                        {
                            // The Get Assignments menu entry is added only for users who hold both
                            // the update and the delete assignment access points.
                            MenuCommand cmdGetAssignments = new MenuCommand("Get Assignments", "OnInspTypeGetAssignments");
                            reviewTypeNode.ContextMenu.Add(cmdGetAssignments);
                        }

                        Page.AddCommand(new CmdAddTreeNode(m_APPTYPE_TREE_ID, sNodeId, reviewTypeNode, true));
                    }
                }
            }
        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }

        return result;
    }

    /// <summary>
    /// Lists every assignment group in effect now under the clicked inspection type node. The group
    /// collection is loaded without any filter, so every inspection type node gets the same set of
    /// groups.
    /// </summary>
    private Result AddAssignmentGroupNode(String sInspectionTypeNodeId)
    {
        Result result = Result.Success;

        try
        {
            IProjectInspectionAssignmentGroupCollection assignGroupCol = (IProjectInspectionAssignmentGroupCollection)NewComponent("Welririx.CDR.Project.ProjectInspectionAssignmentGroupCollection", CurrentUser);

            if (assignGroupCol != null)
            {
                result = assignGroupCol.Load();

                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    //Use today's date to determine whether assignment group has expired
                    DateTime today = DateTime.Now;
                    DateTime effectiveDate;
                    DateTime expireDate;
                    String sAssignGroup;
                    int ind1;
                    int ind2;
                    String sAppTypeKey;
                    String sInspTypeKey;
                    String sNodeId;
                    TreeNodeWeb assignGroupNode;
                    MenuCommand cmdGetAssignments = null;

                    //Add nodes only for assignment groups that have not expired
                    foreach (IProjectInspectionAssignmentGroup assignGroup in assignGroupCol)
                    {
                        effectiveDate = assignGroup.EffectiveDate;
                        expireDate = assignGroup.ExpireDate;

                        // A DateTime.MinValue date counts as unset. A group shows if its effective
                        // date is unset or not after now, and its expiry is unset or strictly
                        // after now, so a group expiring exactly now is hidden.
                        if (effectiveDate.CompareTo(DateTime.MinValue) == 0 || effectiveDate.CompareTo(today) <= 0)
                        {
                            if (expireDate.CompareTo(DateTime.MinValue) == 0 || expireDate.CompareTo(today) > 0)
                            {
                                sAssignGroup = assignGroup.AssignmentGroup;
                                // For REVW_12_34, ind1 is 4 and ind2 is 7, so the inspection type
                                // key is Substring(5, 2) = 12 and the application type key is 34.
                                ind1 = sInspectionTypeNodeId.IndexOf("_");
                                ind2 = sInspectionTypeNodeId.LastIndexOf("_");
                                sInspTypeKey = sInspectionTypeNodeId.Substring(5, ind2 - ind1 - 1);
                                sAppTypeKey = sInspectionTypeNodeId.Substring(ind2 + 1);
                                // The resulting AGRP_<group>_12_34 ID is what DisplayNodeGrid and
                                // OnGetAssignments parse.
                                sNodeId = "AGRP_" + sAssignGroup + "_" + sInspTypeKey + "_" + sAppTypeKey;

                                //build the node
                                assignGroupNode = new TreeNodeWeb(sNodeId, sAssignGroup);

                                assignGroupNode.IconUrl = m_AssignmentGroupImageFile;

                                // As for inspection type nodes, the menu entry needs both the
                                // update and the delete access points.
                                if (CurrentUser.HasAccess(AccessPoint.UPDATE_PROJECT_ASSIGNMENT) && CurrentUser.HasAccess(AccessPoint.DELETE_PROJECT_ASSIGNMENT))
                                {
                                    cmdGetAssignments = new MenuCommand("Get Assignments", "OnGetAssignments");
                                    assignGroupNode.ContextMenu.Add(cmdGetAssignments);
                                }

                                Page.AddCommand(new CmdAddTreeNode(m_APPTYPE_TREE_ID, sInspectionTypeNodeId, assignGroupNode, true));
                                // Group nodes are leaves, so each is marked as having no more
                                // children right after it is added.
                                Page.AddCommand(new CmdNoMoreTreeNodes(m_APPTYPE_TREE_ID, sNodeId));
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }

        return result;
    }
#endregion


    /// <summary>
    /// Same search as GetGridName: returns the first posted control key ending with sName, or an
    /// empty string; SaveAssignment uses it to find the grid's full control name.
    /// </summary>
    private String GetControlName(String sName)
    {
        String sID = "";
        String strControlName = "";
        IDictionaryEnumerator controlEnum = VContext.ControlValues.GetEnumerator();
        if (controlEnum != null)
        {
            while (controlEnum.MoveNext())
            {
                strControlName = controlEnum.Key.ToString();
                if (strControlName.EndsWith(sName))
                {
                    // found a control ID
                    sID = strControlName;
                    break;
                }
            }
        }
        return sID;
    }
}

}
