using System;
using System.Collections;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IProjectInspectionAssignmentGroupCollection : IEnumerable
{
    Result Load();
}

}
