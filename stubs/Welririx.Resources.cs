// Stand-in for the Resources module (Welririx.Resources), another module of the product: the
// employee and the inspector popup, as far as this project calls them.
using System;


namespace Welririx.Resources
{

public interface IEmployee
{
    String EmployeeID { get; set; }

    Boolean IsInspector { get; }

    Welririx.Core.Result LoadByID();
}

}
