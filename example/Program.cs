// The host's part: it makes the database, signs a user in, opens the applet and plays the browser,
// turning each typed action into what a browser would post.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Welririx.CDR.Project;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Example
{

public static class Program
{
    private const String m_USAGE = "usage: expand NODE | select NODE | menu NODE TEXT | click TEXT | set CONTROL VALUE | add COL=VALUE ... | update COL=VALUE ... | delete KEY | popup COL";

    public static int Main(String[] args)
    {
        return Run(args, Console.In, Console.Out);
    }

    /// <summary>
    /// args: DATABASE [ACCESS_POINT...]; reads one action a line until the applet closes.
    /// </summary>
    public static int Run(String[] args, TextReader input, TextWriter output)
    {
        if (args.Length == 0)
        {
            output.WriteLine("usage: example DATABASE [ACCESS_POINT...]");
            return 1;
        }
        // Checked before any statement runs, so the three scripts run only for a database file
        // that did not exist yet.
        Boolean bNew = !File.Exists(args[0]);
        ServerApplication.ConnectionString = "Data Source=" + args[0];
        if (bNew)
        {
            // The scripts are read from the program's own directory, not the current one, and run
            // one after another in this order.
            foreach (String sFile in new String[] { "Schema.sql", "Resources.sql", "sample.sql" })
            {
                ServerApplication.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, sFile)));
            }
        }
        // Each further argument must be an AccessPoint name written exactly, since Enum.Parse is
        // case-sensitive and throws on an unknown name. With none, the user holds no access point.
        User user = new User(args.Skip(1).Select(Enum.Parse<AccessPoint>).ToArray());
        WebSession session = new WebSession(user, output);
        session.Open(typeof(InspectionAssignmentSetupApplet).FullName, null);

        String sLine;
        // Active is tested before reading, so no line is consumed after the applet closes. End of
        // input also ends the loop, still returning 0.
        while ((session.Active != null) && ((sLine = input.ReadLine()) != null))
        {
            output.WriteLine("> " + sLine);
            // At most three parts keeps spaces in the last one: "menu N12 Add group" gives "menu",
            // "N12" and "Add group".
            if (!Act(session, sLine.Split(' ', 3)))
            {
                output.WriteLine(m_USAGE);
            }
        }
        return 0;
    }

    /// <summary>
    /// Does one action; false when the line is not one.
    /// </summary>
    private static Boolean Act(WebSession session, String[] words)
    {
        WebPage page = session.ShownPage;
        // Each is the first such element in the page's XML, or null when the page has none.
        XElement tree = page.Root.Descendants("tree").FirstOrDefault();
        XElement grid = page.Root.Descendants("grid").FirstOrDefault();
        String sArg = words.Length > 1 ? words[1] : null;
        String sRest = words.Length > 2 ? words[2] : null;
        switch (words[0])
        {
            case "expand":
            case "select":
                if ((tree == null) || (sArg == null))
                {
                    return false;
                }
                // Posts the node id as the tree's selection, then fires the event named in the
                // tree's onexpand or onselect attribute.
                session.Post((String)tree.Attribute("id"), new TreeSelectionState { ActionNodeId = sArg });
                session.Fire((String)tree.Attribute(words[0] == "expand" ? "onexpand" : "onselect"));
                return true;
            case "menu":
                TreeNodeWeb node;
                // The node is found by id in page.Nodes, with a missing id looked up as "". The
                // command is matched by its exact menu text, which may hold spaces.
                MenuCommand cmd = page.Nodes.TryGetValue(sArg ?? "", out node) ? node.ContextMenu.Find(m => m.Text == sRest) : null;
                if (cmd == null)
                {
                    // Returns true, so "no menu" is printed instead of the usage line.
                    session.Output.WriteLine("no menu");
                    return true;
                }
                session.Post((String)tree.Attribute("id"), new TreeSelectionState { ActionNodeId = sArg });
                session.Fire(cmd.EventName);
                return true;
            case "click":
                // Rejoins everything after the verb, so "click Save all" looks for a button whose
                // text attribute is exactly "Save all".
                String sText = String.Join(" ", words.Skip(1));
                XElement button = page.Root.Descendants("button").FirstOrDefault(b => (String)b.Attribute("text") == sText);
                if (button == null)
                {
                    return false;
                }
                session.Fire((String)button.Attribute("onclick"));
                return true;
            case "set":
                if (sRest == null)
                {
                    return false;
                }
                session.Post(sArg, sRest);
                return true;
        }
        // The grid actions need a grid and an argument. An unknown verb also lands here and ends
        // as false.
        if ((grid == null) || (sArg == null))
        {
            return false;
        }
        GridState state = new GridState();
        // Builds the "container:grid" id from the enclosing view's id. First() throws when the
        // grid has no view ancestor.
        state.ID = (String)grid.Ancestors("view").First().Attribute("id") + ":" + (String)grid.Attribute("id");
        switch (words[0])
        {
            case "add":
            case "update":
                GridState.GridRow row = new GridState.GridRow();
                foreach (XElement column in grid.Elements("column"))
                {
                    String sId = (String)column.Attribute("id");
                    // Takes the first COL=VALUE word for this column from every word after the
                    // verb. Matching "id=" keeps column Area from taking AreaCode=5.
                    String sGiven = words.Skip(1).SelectMany(w => w.Split(' ')).Where(w => w.StartsWith(sId + "=")).Select(w => w.Substring(sId.Length + 1)).FirstOrDefault();
                    GridState.GridColumn gridColumn = new GridState.GridColumn { ID = sId, DisplayName = (String)column.Attribute("text") };
                    // A column not given falls back to the control value posted as
                    // "view:grid!column", then to "". For example, "update Area=North" sends North
                    // plus the Inspector cell's current value.
                    row.Cells.Add(new GridState.GridCell { Column = gridColumn, Value = sGiven ?? page.Owner.GetControlValue(state.ID + "!" + sId) ?? "" });
                }
                (words[0] == "add" ? state.AddedRows : state.UpdatedRows).Add(row);
                session.SaveGrid(state, grid);
                return true;
            case "delete":
                // The key is passed as the text typed, with no conversion.
                state.DeletedKeys.Add(sArg);
                session.SaveGrid(state, grid);
                return true;
            case "popup":
                XElement popupColumn = grid.Elements("column").FirstOrDefault(c => (String)c.Attribute("id") == sArg);
                // Only an existing column with an onpopup attribute opens a popup, which is tied
                // to the cell control "view:grid!column".
                if ((popupColumn == null) || (popupColumn.Attribute("onpopup") == null))
                {
                    return false;
                }
                session.OpenPopup(state.ID + "!" + sArg, (String)popupColumn.Attribute("onpopup"));
                return true;
        }
        return false;
    }
}

}
