// Stand-in for the maker's framework (Welririx.UI.Web.Events).
using System;

using Welririx.Core;


namespace Welririx.UI.Web.Events
{

public delegate Result EventDelegate(params Object[] args);

}
