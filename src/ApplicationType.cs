using System;
using System.Collections;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IApplicationType
{
    String ApplicationType { get; }

    int ApplicationTypeKey { get; set; }

    String Description { get; }

    Result LoadByKey();
}

}
