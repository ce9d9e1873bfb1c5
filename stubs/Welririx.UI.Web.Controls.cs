// Stand-in for the maker's framework (Welririx.UI.Web.Controls): the tree, the grid and the page
// commands, each of which prints one line when the page adds it.
using System;
using System.Collections.Generic;
using System.IO;


namespace Welririx.UI.Web.Controls
{

public class TreeSelectionState
{
    public String ActionNodeId;
}


public class MenuCommand
{
    public MenuCommand(String sText, String sEventName)
    {
        Text = sText;
        EventName = sEventName;
    }

    public String Text;

    public String EventName;
}


public class TreeNodeWeb
{
    public TreeNodeWeb(String sId, String sText)
    {
        ID = sId;
        Text = sText;
    }

    public String ID;

    public String Text;

    public String IconUrl;

    public List<MenuCommand> ContextMenu = new List<MenuCommand>();
}


public class CmdAddTreeNode
{
    private readonly String m_sParentId;

    public CmdAddTreeNode(String sTreeId, String sParentId, TreeNodeWeb node, Boolean bExpandable)
    {
        m_sParentId = sParentId;
        Node = node;
    }

    public TreeNodeWeb Node;

    public override String ToString()
    {
        String sLine = "node " + m_sParentId + " > " + Node.ID + " \"" + Node.Text + "\" " + Node.IconUrl;
        if (Node.ContextMenu.Count > 0)
        {
            sLine += " [" + String.Join(", ", Node.ContextMenu.ConvertAll(cmd => cmd.Text)) + "]";
        }
        return sLine;
    }
}


public class CmdResetNode
{
    private readonly String m_sNodeId;

    public CmdResetNode(String sTreeId, String sNodeId)
    {
        m_sNodeId = sNodeId;
    }

    public override String ToString()
    {
        return "reset " + m_sNodeId;
    }
}


public class CmdNoMoreTreeNodes
{
    private readonly String m_sNodeId;

    public CmdNoMoreTreeNodes(String sTreeId, String sNodeId)
    {
        m_sNodeId = sNodeId;
    }

    public override String ToString()
    {
        return "leaf " + m_sNodeId;
    }
}


public class CmdSwapView
{
    private readonly String m_sContainerId;

    private readonly String m_sUrl;

    public CmdSwapView(String sContainerId, String sUrl)
    {
        m_sContainerId = sContainerId;
        m_sUrl = sUrl;
    }

    public override String ToString()
    {
        return "view " + m_sContainerId + " " + Path.GetFileName(m_sUrl);
    }
}


/// <summary>
/// What a grid posts on a save: its ID ("container:grid"), the added and updated rows and the
/// deleted keys.
/// </summary>
public class GridState
{
    public String ID;

    public List<GridRow> AddedRows = new List<GridRow>();

    public List<GridRow> UpdatedRows = new List<GridRow>();

    public List<Object> DeletedKeys = new List<Object>();

    internal Boolean Refreshed;

    /// <summary>
    /// Asks for the grid to be shown again from its component after the save.
    /// </summary>
    public void Refresh(Boolean bRefresh)
    {
        Refreshed = bRefresh;
    }

    public class GridColumn
    {
        public String ID;

        public String DisplayName;
    }

    public class GridCell
    {
        public GridColumn Column;

        public Object Value;
    }

    public class GridCells : List<GridCell>
    {
        public GridCell this[String sColumnId]
        {
            get { return Find(cell => cell.Column.ID == sColumnId); }
        }
    }

    public class GridRow
    {
        public GridCells Cells = new GridCells();
    }
}

}
