using System;
using System.Collections;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IInspectionType
{
    int InspectionTypeKey { get; set; }

    String Code { get; }

    String Description { get; }
}

}
