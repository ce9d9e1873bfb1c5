// Stand-in for the Resources module (Welririx.Resources), another module of the product: the
// employee and the inspector popup, as far as this project calls them.
using System;
using System.Collections.Generic;
using System.Data;

using Welririx.Core;
using Welririx.UI.Web;


namespace Welririx.Resources
{

public interface IEmployee
{
    String EmployeeID { get; set; }

    Boolean IsInspector { get; }

    Result LoadByID();
}


public class Employee : IEmployee
{
    internal const String m_SELECT = "SELECT EmployeeID, Name, IsInspector FROM Employee";

    public String EmployeeID { get; set; }

    public String Name { get; set; }

    public Boolean IsInspector { get; set; }

    public Result LoadByID()
    {
        DataTable table = ServerApplication.Query(m_SELECT + " WHERE EmployeeID = @p0", EmployeeID);
        if (table.Rows.Count == 0)
        {
            return Result.NoDataFound;
        }
        Fill(table.Rows[0]);
        return Result.Success;
    }

    internal void Fill(DataRow row)
    {
        EmployeeID = row["EmployeeID"].ToString();
        Name = row["Name"].ToString();
        IsInspector = Converter.CastToInt(row["IsInspector"]) != 0;
    }
}


/// <summary>
/// Lists the employees who are inspectors; OK closes returning the chosen EmployeeID, Cancel nothing.
/// </summary>
public class InspectorPopupApplet : VisualApplet
{
    protected override String PageUrl
    {
        get { return PagePath + "/InspectorPopup.aspx"; }
    }

    protected override Result SetDefaultValues()
    {
        List<Employee> inspectors = new List<Employee>();
        foreach (DataRow row in ServerApplication.Query(Employee.m_SELECT + " WHERE IsInspector <> 0 ORDER BY EmployeeID").Rows)
        {
            Employee employee = new Employee();
            employee.Fill(row);
            inspectors.Add(employee);
        }
        CompList.Add(inspectors, "Inspectors");
        return Result.Success;
    }

    public Result OnOK()
    {
        return CloseView(GetControlValue("lstEmployee"));
    }

    public Result OnCancel()
    {
        return CloseView();
    }
}

}
