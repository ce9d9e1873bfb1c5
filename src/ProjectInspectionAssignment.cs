using System;
using System.Collections;
using System.Data;

using Welririx.Core;
using Welririx.Resources;

namespace Welririx.CDR.Project
{

public interface IProjectInspectionAssignment
{
    int AssignmentKey { get; set; }

    IApplicationType ProjectType { get; }

    IInspectionType InspectionType { get; }

    IProjectInspectionAssignmentGroup AssignmentGroup { get; }

    IEmployee Inspector { get; }

    String AssignmentArea { get; set; }

    Result LoadByKey();

    Result AddInspectionAssignment();

    Result UpdateInspectionAssignment();

    Result DeleteInspectionAssignment();

    Result CheckAssignmentArea(int nInspTypeKey, int nAssignKey, String sAssignGroup, String sAssignArea, ref Boolean bAssigned);
}

}
