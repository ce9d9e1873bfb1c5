// Stand-in for the maker's web framework (Welririx.UI.Web): the applet base, its page, and the
// session that the host (example/) drives in place of a browser and a web server. Views are small
// XML files; showing one prints it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.UI.Web
{

/// <summary>
/// An applet's components by ID; a grid or list finds its component here.
/// </summary>
public class ComponentList
{
    private readonly Hashtable m_components = new Hashtable();

    public Object GetByID(String sId)
    {
        return m_components[sId];
    }

    public void Add(Object component, String sId)
    {
        m_components[sId] = component;
    }
}


/// <summary>
/// A page as shown: its view (with the views swapped into its containers) and the tree nodes added.
/// </summary>
public class WebPage
{
    public WebPage(VisualApplet owner)
    {
        Owner = owner;
    }

    public VisualApplet Owner;

    public String Name;

    public XElement Root;

    public Dictionary<String, TreeNodeWeb> Nodes = new Dictionary<String, TreeNodeWeb>();

    public void AddCommand(Object command)
    {
        Owner.Session.Output.WriteLine(command);
        CmdAddTreeNode cmdAddNode = command as CmdAddTreeNode;
        if (cmdAddNode != null)
        {
            Nodes[cmdAddNode.Node.ID] = cmdAddNode.Node;
        }
    }
}


/// <summary>
/// The signed-in user's session: its output, its state, the stack of open applets (the top one is
/// active) and the open modal.
/// </summary>
public class WebSession
{
    public WebSession(User user, TextWriter output)
    {
        User = user;
        Output = output;
    }

    public User User;

    public TextWriter Output;

    public Hashtable State = new Hashtable();

    public List<VisualApplet> Applets = new List<VisualApplet>();

    public WebPage Modal;

    public VisualApplet Active
    {
        get { return Applets.Count > 0 ? Applets[Applets.Count - 1] : null; }
    }

    /// <summary>
    /// The page that takes a click or a posted value: the open modal, else the active applet's.
    /// </summary>
    public WebPage ShownPage
    {
        get { return Modal ?? Active.Page; }
    }

    /// <summary>
    /// Makes the applet by name and shows it; it becomes active.
    /// </summary>
    public Result Open(String sName, EventDelegate onClose, params Object[] args)
    {
        VisualApplet applet = ServerApplication.NewComponent(sName, null, User) as VisualApplet;
        if (applet == null)
        {
            return new Result(-1, "There is no applet " + sName + ".");
        }
        applet.Session = this;
        applet.OnClose = onClose;
        applet.Arguments = args;
        Applets.Add(applet);
        return applet.Start();
    }

    public void Post(String sControl, Object value)
    {
        ShownPage.Owner.VContext.ControlValues[sControl] = value;
    }

    /// <summary>
    /// A postback of the shown page that calls the handler of that name.
    /// </summary>
    public void Fire(String sHandler)
    {
        WebPage page = ShownPage;
        page.Owner.Postback(page.Name, () => page.Owner.CallHandler(sHandler));
    }

    public void SaveGrid(GridState grid, XElement gridView)
    {
        Active.SaveGrid(grid, gridView);
    }

    public void OpenPopup(String sControl, String sHandler)
    {
        Active.OpenPopup(sControl, sHandler);
    }
}


public abstract class VisualApplet
{
    internal WebSession Session;

    internal EventDelegate OnClose;

    protected VisualApplet()
    {
        Page = new WebPage(this);
    }

    /// <summary>
    /// What the applet was called with.
    /// </summary>
    public Object[] Arguments;

    public Context VContext = new Context();

    public ComponentList CompList = new ComponentList();

    public WebPage Page { get; private set; }

    protected abstract String PageUrl { get; }

    /// <summary>
    /// The folder the views were copied to.
    /// </summary>
    protected String PagePath
    {
        get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
    }

    /// <summary>
    /// The state key under which a popup's source control is kept.
    /// </summary>
    protected virtual String SessionPopupSource
    {
        get { return "PopupSource"; }
    }

    public User CurrentUser
    {
        get { return Session.User; }
    }

    public Object NewComponent(String sName, User user)
    {
        return ServerApplication.NewComponent(sName, this, user);
    }

    protected virtual Result SetDefaultValues()
    {
        return Result.Success;
    }

    public virtual Result InitView()
    {
        return SetViewPage(PageUrl);
    }

    protected virtual Result InitialLoad()
    {
        return Result.Success;
    }

    protected virtual void CleanUpStateSettings()
    {
    }

    public void SaveStateValue(String sKey, Object value)
    {
        Session.State[sKey] = value;
    }

    public Object GetStateValue(String sKey)
    {
        return Session.State[sKey];
    }

    public void ClearStateValue(String sKey)
    {
        Session.State.Remove(sKey);
    }

    public Object GetControlValue(String sName)
    {
        return VContext.ControlValues[sName];
    }

    public Result SetViewPage(String sUrl)
    {
        Page.Root = XElement.Load(sUrl);
        Page.Name = Path.GetFileName(sUrl);
        Session.Output.WriteLine("page " + Page.Name + " \"" + (String)Page.Root.Attribute("title") + "\"");
        Show(Page.Root);
        return Result.Success;
    }

    public Result SwapView(String sContainer, String sUrl)
    {
        CmdSwapView cmd;
        return SwapView(sContainer, sUrl, out cmd);
    }

    public Result SwapView(String sContainer, String sUrl, out CmdSwapView cmd)
    {
        XElement view = XElement.Load(sUrl);
        XElement container = Page.Root.Descendants("view").First(e => (String)e.Attribute("id") == sContainer);
        cmd = new CmdSwapView(sContainer, sUrl);
        Page.AddCommand(cmd);
        container.ReplaceNodes(view.Elements());
        Show(container);
        return Result.Success;
    }

    /// <summary>
    /// Closes the applet; its caller's EventDelegate gets the return values.
    /// </summary>
    public Result CloseView(params Object[] returnValues)
    {
        CleanUpStateSettings();
        Session.Output.WriteLine("closed " + Page.Name);
        Session.Applets.Remove(this);
        return OnClose == null ? Result.Success : OnClose(returnValues);
    }

    public Result OpenModalWindow(String sUrl, int nWidth, int nHeight, String sTitle)
    {
        WebPage modal = new WebPage(this);
        modal.Root = XElement.Load(sUrl);
        modal.Name = Path.GetFileName(sUrl);
        Session.Modal = modal;
        Session.Output.WriteLine("modal " + modal.Name + " \"" + sTitle + "\" " + nWidth + "x" + nHeight);
        return Result.Success;
    }

    /// <summary>
    /// Closes the modal, then calls this applet's handler of that name with the args.
    /// </summary>
    public Result CloseModalView(String sHandler, params Object[] args)
    {
        Session.Output.WriteLine("closed " + Session.Modal.Name);
        Session.Modal = null;
        return CallHandler(sHandler, args);
    }

    public Result CallChildApplet(String sName, EventDelegate onClose, params Object[] args)
    {
        return Session.Open(sName, onClose, args);
    }

    protected virtual Result AddGridRows(GridState grid, String comp)
    {
        return AddGridRows(grid);
    }

    protected virtual Result AddGridRows(GridState grid)
    {
        return Result.Success;
    }

    protected virtual Result UpdateGridRows(GridState grid, String comp)
    {
        return UpdateGridRows(grid);
    }

    protected virtual Result UpdateGridRows(GridState grid)
    {
        return Result.Success;
    }

    protected virtual Result DeleteGridRows(GridState grid, String comp)
    {
        return DeleteGridRows(grid);
    }

    protected virtual Result DeleteGridRows(GridState grid)
    {
        return Result.Success;
    }

    public Result SetValidationMessage(String sControl, String sMessage)
    {
        Session.Output.WriteLine("validation " + sControl + ": " + sMessage);
        return new Result(-1, sMessage);
    }

    public void OpenErrorBox(Exception e)
    {
        Session.Output.WriteLine("error: " + e.Message);
    }

    public void OpenMessageBox(String sMessage)
    {
        Session.Output.WriteLine("message: " + sMessage);
    }

    /// <summary>
    /// Puts what the popup returned into the control kept under SessionPopupSource.
    /// </summary>
    public Result SystemPopupClosed(params Object[] values)
    {
        if ((values != null) && (values.Length > 0) && (values[0] != null))
        {
            String sControl = (String)GetStateValue(SessionPopupSource);
            VContext.ControlValues[sControl] = values[0];
            Session.Output.WriteLine(sControl + " = " + values[0]);
        }
        return Result.Success;
    }

    internal Result Start()
    {
        Result result = SetDefaultValues();
        return result.IsSuccess ? InitView() : result;
    }

    /// <summary>
    /// A postback: the page posting, InitialLoad, then the handler; an exception shows as an error.
    /// </summary>
    internal void Postback(String sPage, Func<Result> handler)
    {
        try
        {
            VContext.Page = sPage;
            InitialLoad();
            handler();
        }
        catch (Exception e)
        {
            OpenErrorBox(e);
        }
    }

    /// <summary>
    /// Calls the public handler of that name; a handler taking params Object[] gets the args as one.
    /// </summary>
    internal Result CallHandler(String sName, params Object[] args)
    {
        MethodInfo method = GetType().GetMethod(sName);
        ParameterInfo[] parameters = method.GetParameters();
        if ((parameters.Length == 1) && (parameters[0].ParameterType == typeof(Object[])))
        {
            args = new Object[] { args };
        }
        return (Result)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    internal void SaveGrid(GridState grid, XElement gridView)
    {
        String sComponent = (String)gridView.Attribute("component");
        VContext.ControlValues[grid.ID] = grid;
        Postback(Page.Name, delegate
        {
            if (grid.DeletedKeys.Count > 0)
            {
                DeleteGridRows(grid, sComponent);
            }
            if (grid.UpdatedRows.Count > 0)
            {
                UpdateGridRows(grid, sComponent);
            }
            if (grid.AddedRows.Count > 0)
            {
                AddGridRows(grid, sComponent);
            }
            return Result.Success;
        });
        if (grid.Refreshed)
        {
            ShowGrid(gridView);
        }
    }

    internal void OpenPopup(String sControl, String sHandler)
    {
        SaveStateValue(SessionPopupSource, sControl);
        Postback(Page.Name, () => CallHandler(sHandler));
    }

    private void Show(XElement parent)
    {
        foreach (XElement element in parent.Elements())
        {
            String sId = (String)element.Attribute("id");
            switch (element.Name.LocalName)
            {
                case "tree":
                    Session.Output.WriteLine("tree " + sId + ": " + (String)element.Attribute("root") + " \"" + (String)element.Attribute("text") + "\"");
                    break;
                case "view":
                    SwapView(sId, PagePath + "/" + (String)element.Attribute("src"));
                    break;
                case "grid":
                    ShowGrid(element);
                    break;
                case "list":
                    Session.Output.WriteLine("list " + sId + ":");
                    foreach (Object item in Items(element))
                    {
                        Session.Output.WriteLine("  " + Field(item, (String)element.Attribute("value")) + " " + Field(item, (String)element.Attribute("text")));
                    }
                    break;
            }
        }
    }

    private void ShowGrid(XElement gridView)
    {
        List<XElement> columns = gridView.Elements("column").ToList();
        Session.Output.WriteLine("grid " + (String)gridView.Attribute("id") + ": " + String.Join(" | ", columns.Select(c => (String)c.Attribute("text"))));
        foreach (Object item in Items(gridView))
        {
            Session.Output.WriteLine("  " + String.Join(" | ", columns.Select(c => Field(item, (String)c.Attribute("field")))));
        }
    }

    private IEnumerable Items(XElement view)
    {
        return (CompList.GetByID((String)view.Attribute("component")) as IEnumerable) ?? new Object[0];
    }

    /// <summary>
    /// Reads a field path such as "Inspector.EmployeeID" by reflection.
    /// </summary>
    private static String Field(Object item, String sPath)
    {
        foreach (String sName in sPath.Split('.'))
        {
            item = item?.GetType().GetProperty(sName)?.GetValue(item);
        }
        return Convert.ToString(item);
    }
}

}
