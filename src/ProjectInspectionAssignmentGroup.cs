using System;
using System.Collections;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IProjectInspectionAssignmentGroup
{
    String AssignmentGroup { get; set; }

    int AssignmentGroupKey { get; }

    DateTime EffectiveDate { get; }

    DateTime ExpireDate { get; }

    Result Load();

    Result LoadByID();
}

}
