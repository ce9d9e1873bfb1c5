using System;
using System.Collections;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IInspectionTypeCollection : IEnumerable
{
    int ApplicationType { get; set; }

    Result Load();
}

}
