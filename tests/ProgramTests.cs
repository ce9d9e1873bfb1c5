/*
 * Each test drives the program as a user would. Run starts it on a fresh temporary database path
 * with the given access points, feeds it one action per input line and returns everything it
 * printed. Each Fact then asserts on exact slices of that transcript. Every action line is echoed
 * as "> action" before its output, so the slices can pin a reply to the action that caused it.
 */
using System;
using System.IO;

using Xunit;


namespace Tests
{

/// <summary>
/// Runs the program as a user does, each test on a database of its own. One class: the connection
/// string is static.
/// </summary>
public class ProgramTests
{
    /// <summary>
    /// Both access points, so the tree shows its Get Assignments menu items and rows can be updated
    /// and deleted.
    /// </summary>
    private const String m_ALL = "UPDATE_PROJECT_ASSIGNMENT DELETE_PROJECT_ASSIGNMENT";

    /// <summary>
    /// The header line printed every time the assignment grid is shown; the asserts append the
    /// expected rows after it.
    /// </summary>
    private const String m_GRID = "grid gdAssignmentList: Assignment Key | Inspector | Assignment Area\n";

    private static String Run(String sAccess, params String[] actions)
    {
        // A new GUID file name in the temp folder keeps the tests from sharing data.
        String sDatabase = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
        StringWriter output = new StringWriter();
        // The program gets the database path first, then the access points. With m_ALL that makes
        // three arguments. Trim means an empty access string still yields only the path.
        String[] args = (sDatabase + " " + sAccess).Trim().Split(' ');
        Example.Program.Run(args, new StringReader(String.Join("\n", actions)), output);
        // Removing carriage returns lets the "\n"-only expected strings match on platforms where
        // WriteLine ends lines with "\r\n".
        return output.ToString().Replace("\r", "");
    }

    [Fact]
    public void OpeningShowsTheTreePageAndTheBlankViewAndAnUnknownLineTheUsage()
    {
        // "open everything" is not a known action, so the program answers with the usage line and
        // keeps reading.
        String sOutput = Run(m_ALL, "open everything", "click Close");

        Assert.StartsWith("page InspectionAssignmentSetupTree.aspx \"Inspection Assignment Setup\"\n"
            + "tree trApplicationTypeTree: treeNodeAppTypes \"Application Types\"\n"
            + "view uccTypes InspectionAssignmentBlank.ascx\n", sOutput);
        Assert.EndsWith("> open everything\nusage: expand NODE | select NODE | menu NODE TEXT | click TEXT | set CONTROL VALUE"
            + " | add COL=VALUE ... | update COL=VALUE ... | delete KEY | popup COL\n"
            + "> click Close\nclosed InspectionAssignmentSetupTree.aspx\n", sOutput);
    }

    [Fact]
    public void ExpandingShowsCategoriesThenTypesThenInspectionTypesThenGroups()
    {
        // Each expand first resets the node, then lists its children. A following "leaf" line
        // marks a child with nothing under it. The expected IDs carry their parent's numbers:
        // REVW_12_7 sits under TYPE_7, and AGRP_North_12_7 under REVW_12_7.
        String sOutput = Run(m_ALL, "expand treeNodeAppTypes", "expand TCAT_2", "expand TYPE_7", "expand REVW_12_7");

        Assert.Contains("> expand treeNodeAppTypes\nreset treeNodeAppTypes\n"
            + "node treeNodeAppTypes > TCAT_2 \"Building\" folder\n"
            + "node treeNodeAppTypes > TCAT_3 \"Planning\" folder\nleaf TCAT_3\n"
            + "node treeNodeAppTypes > TYPE_10 \"SGN - Sign Permit\" page\nleaf TYPE_10\n"
            + "> expand TCAT_2\nreset TCAT_2\n"
            + "node TCAT_2 > TCAT_4 \"Residential\" folder\n"
            + "node TCAT_2 > TYPE_7 \"BLD - Commercial Building\" page\n"
            + "> expand TYPE_7\nreset TYPE_7\n"
            + "node TYPE_7 > REVW_12_7 \"FND - Foundation\" page [Get Assignments]\n"
            + "node TYPE_7 > REVW_13_7 \"FRM - Framing\" page [Get Assignments]\n"
            + "> expand REVW_12_7\nreset REVW_12_7\n"
            + "node REVW_12_7 > AGRP_North_12_7 \"North\" page [Get Assignments]\nleaf AGRP_North_12_7\n"
            + "node REVW_12_7 > AGRP_South_12_7 \"South\" page [Get Assignments]\nleaf AGRP_South_12_7\n", sOutput);
    }

    [Fact]
    public void SelectingAGroupShowsItsAssignmentsAndAnyOtherNodeTheBlankView()
    {
        String sOutput = Run(m_ALL, "select AGRP_North_12_7", "select TYPE_7");

        Assert.Contains("> select AGRP_North_12_7\nview uccTypes InspectionAssignmentSetupGrid.ascx\n"
            + "grid gdAssignmentList: Assignment Key | Inspector | Assignment Area\n  1 | E100 | N1\n  2 | E200 | N2\n"
            + "> select TYPE_7\nview uccTypes InspectionAssignmentBlank.ascx\n", sOutput);
    }

    [Fact]
    public void WithoutTheAccessPointsThereIsNoMenuAndOnlyCurrentAndUndatedGroupsShow()
    {
        // Only one access point is given, so no node carries the [Get Assignments] item and asking
        // for that menu gets "no menu".
        String sOutput = Run("UPDATE_PROJECT_ASSIGNMENT", "expand TYPE_7", "expand REVW_13_7", "menu REVW_13_7 Get Assignments");

        Assert.Contains("node TYPE_7 > REVW_13_7 \"FRM - Framing\" page\n", sOutput);
        Assert.Contains("> expand REVW_13_7\nreset REVW_13_7\n"
            + "node REVW_13_7 > AGRP_North_13_7 \"North\" page\nleaf AGRP_North_13_7\n"
            + "node REVW_13_7 > AGRP_South_13_7 \"South\" page\nleaf AGRP_South_13_7\n"
            + "> menu REVW_13_7 Get Assignments\nno menu\n", sOutput);
    }

    [Fact]
    public void AddingARowWithAFreeAreaSavesItAndShowsTheGridAgain()
    {
        String sOutput = Run(m_ALL, "select AGRP_North_12_7", "add gcInspector=E200 gcAssignmentArea=N3");

        // The added row comes back with key 4, and the whole grid is printed again after the save.
        Assert.EndsWith("> add gcInspector=E200 gcAssignmentArea=N3\n" + m_GRID + "  1 | E100 | N1\n  2 | E200 | N2\n  4 | E200 | N3\n", sOutput);
    }

    [Fact]
    public void UpdatingARowKeepingItsOwnAreaChangesItsInspector()
    {
        // The update keeps key 1's own area, N1, so it does not count as taking another
        // inspector's area.
        String sOutput = Run(m_ALL, "select AGRP_North_12_7", "update gcAssignmentKey=1 gcInspector=E200 gcAssignmentArea=N1");

        Assert.EndsWith(m_GRID + "  1 | E200 | N1\n  2 | E200 | N2\n", sOutput);
    }

    [Fact]
    public void DeletingAKeyRemovesItsRowAndAMissingKeyChangesNothing()
    {
        String sOutput = Run(m_ALL, "select AGRP_North_12_7", "delete 99", "delete 1");

        // Deleting the unknown key 99 prints nothing at all, not even the grid. Only deleting key
        // 1 reprints it.
        Assert.EndsWith("> delete 99\n> delete 1\n" + m_GRID + "  2 | E200 | N2\n", sOutput);
    }

    [Fact]
    public void TheInspectorChosenInThePopupFillsTheInspectorCell()
    {
        // The popup's choice is written into the grid's inspector cell, so the later add names no
        // inspector yet gets E200.
        String sOutput = Run(m_ALL, "select AGRP_North_12_7", "popup gcInspector", "set lstEmployee E200", "click OK", "add gcAssignmentArea=N5");

        Assert.Contains("> popup gcInspector\npage InspectorPopup.aspx \"Inspectors\"\nlist lstEmployee:\n  E100 Ann Lee\n  E200 Bob Ray\n", sOutput);
        // The popup result is stored under the grid cell's full control ID, shown here as "ID =
        // value".
        Assert.Contains("> click OK\nclosed InspectorPopup.aspx\nuccTypes:gdAssignmentList!gcInspector = E200\n", sOutput);
        Assert.EndsWith("  4 | E200 | N5\n", sOutput);
    }

    [Fact]
    public void TakenAreasUnknownInspectorsAndBlankKeysAreRefusedAndNothingIsSaved()
    {
        // Each refused action prints a validation line instead of the grid. The final select
        // proves the stored rows are unchanged.
        String sOutput = Run(m_ALL, "select AGRP_North_12_7", "add gcInspector=E100 gcAssignmentArea=N1",
            "update gcAssignmentKey=1 gcInspector=E100 gcAssignmentArea=N2", "add gcInspector=E999 gcAssignmentArea=N4",
            "add gcInspector=E300 gcAssignmentArea=N4", "update gcInspector=E100 gcAssignmentArea=N4", "select AGRP_North_12_7");

        String sTaken = "validation uccTypes:gdAssignmentList!gcInspector: The assignment area has been assigned to another inspector.\n";
        String sInvalid = "validation uccTypes:gdAssignmentList!gcInspector: Invalid Inspector ID\n";
        // The first line adds N1, which row 1 already holds; the second moves key 1 onto N2, which
        // row 2 holds. Both are refused as taken.
        Assert.Contains("N1\n" + sTaken + "> update gcAssignmentKey=1 gcInspector=E100 gcAssignmentArea=N2\n" + sTaken, sOutput);
        Assert.Contains("E999 gcAssignmentArea=N4\n" + sInvalid + "> add gcInspector=E300 gcAssignmentArea=N4\n" + sInvalid, sOutput);
        // An update without gcAssignmentKey ends in an error box. Only the "error: " prefix is
        // checked.
        Assert.Contains("> update gcInspector=E100 gcAssignmentArea=N4\nerror: ", sOutput);
        Assert.EndsWith(m_GRID + "  1 | E100 | N1\n  2 | E200 | N2\n", sOutput);
    }

    [Fact]
    public void GetAssignmentsOfAnInspectionTypeWithoutAnyCopiesTheChosenTypesRows()
    {
        // The first OK is clicked before any inspection type is chosen, so it only produces a
        // message and the popup stays open.
        String sOutput = Run(m_ALL, "expand TYPE_7", "menu REVW_13_7 Get Assignments", "click OK", "set lstInspectionType 12", "click OK",
            "select AGRP_North_13_7");

        Assert.Contains("> menu REVW_13_7 Get Assignments\npage GetAssignedInspectors.aspx \"Get Assigned Inspectors\"\n"
            + "list lstInspectionType:\n  12 Foundation\n  13 Framing\n> click OK\nmessage: ", sOutput);
        // Get Assignments was run on an inspection-type node, not a group, so the blank view is
        // swapped in afterwards.
        Assert.Contains("> click OK\nclosed GetAssignedInspectors.aspx\nview uccTypes InspectionAssignmentBlank.ascx\n", sOutput);
        // Type 12's North rows E100/N1 and E200/N2 are copied into type 13's North group under new
        // keys 4 and 5.
        Assert.EndsWith(m_GRID + "  4 | E100 | N1\n  5 | E200 | N2\n", sOutput);
    }

    [Fact]
    public void GetAssignmentsOfAGroupCopiesOnlyThatGroupsRowsAndShowsItsGrid()
    {
        String sOutput = Run(m_ALL, "expand TYPE_7", "expand REVW_13_7", "menu AGRP_South_13_7 Get Assignments", "set lstInspectionType 12",
            "click OK", "select AGRP_North_13_7");

        // Run on one group, the copy brings only the South row and shows that group's grid at
        // once.
        Assert.Contains("> click OK\nclosed GetAssignedInspectors.aspx\nview uccTypes InspectionAssignmentSetupGrid.ascx\n"
            + m_GRID + "  4 | E100 | S1\n", sOutput);
        // The North group of type 13 gets nothing, so only the grid header is printed.
        Assert.EndsWith("> select AGRP_North_13_7\nview uccTypes InspectionAssignmentSetupGrid.ascx\n" + m_GRID, sOutput);
    }

    [Fact]
    public void WhereAssignmentsExistCancelCopiesNothingAddKeepsThemAndReplaceDropsThem()
    {
        // Assignments already exist here, so the menu opens the "Assignments Exist" modal. Cancel,
        // Add and Replace are each tried in turn.
        String sOutput = Run(m_ALL, "expand TYPE_7", "menu REVW_13_7 Get Assignments", "set lstInspectionType 12", "click OK",
            "select AGRP_North_13_7", "delete 4", "add gcInspector=E100 gcAssignmentArea=N7",
            "menu REVW_13_7 Get Assignments", "click Cancel",
            "menu REVW_13_7 Get Assignments", "click Add", "set lstInspectionType 12", "click OK", "select AGRP_North_13_7",
            "menu REVW_13_7 Get Assignments", "click Replace", "set lstInspectionType 12", "click OK", "select AGRP_North_13_7");

        // Cancel only closes the modal; the transcript goes straight to the next menu action.
        Assert.Contains("> click Cancel\nclosed HasInspectionAssignments.aspx\n> menu", sOutput);
        Assert.Contains("> click Add\nclosed HasInspectionAssignments.aspx\npage GetAssignedInspectors.aspx", sOutput);
        // After Add, the rows kept are 5 and 7 plus the new 8, and the deleted key 4 is not
        // reused.
        Assert.Contains(m_GRID + "  5 | E200 | N2\n  7 | E100 | N7\n  8 | E100 | N1\n> menu REVW_13_7 Get Assignments\n"
            + "modal HasInspectionAssignments.aspx \"Assignments Exist\" 400x211\n", sOutput);
        // After Replace, only the freshly copied rows 9 and 10 remain.
        Assert.EndsWith(m_GRID + "  9 | E100 | N1\n  10 | E200 | N2\n", sOutput);
    }
}

}
