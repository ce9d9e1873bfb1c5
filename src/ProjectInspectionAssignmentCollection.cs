using System;
using System.Collections;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IProjectInspectionAssignmentCollection : IEnumerable
{
    int ProjectType { get; set; }

    int InspectionType { get; set; }

    int AssignmentGroup { get; set; }

    int Count { get; }

    Result Clear();

    Result Load();
}

}
