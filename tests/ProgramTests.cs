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
    private const String m_ALL = "UPDATE_PROJECT_ASSIGNMENT DELETE_PROJECT_ASSIGNMENT";

    private static String Run(String sAccess, params String[] actions)
    {
        String sDatabase = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
        StringWriter output = new StringWriter();
        String[] args = (sDatabase + " " + sAccess).Trim().Split(' ');
        Example.Program.Run(args, new StringReader(String.Join("\n", actions)), output);
        return output.ToString().Replace("\r", "");
    }

    [Fact]
    public void OpeningShowsTheTreePageAndTheBlankView()
    {
        String sOutput = Run(m_ALL, "click Close");

        Assert.StartsWith("page InspectionAssignmentSetupTree.aspx \"Inspection Assignment Setup\"\n"
            + "tree trApplicationTypeTree: treeNodeAppTypes \"Application Types\"\n"
            + "view uccTypes InspectionAssignmentBlank.ascx\n", sOutput);
        Assert.EndsWith("closed InspectionAssignmentSetupTree.aspx\n", sOutput);
    }
}

}
