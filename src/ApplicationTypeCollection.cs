using System;
using System.Collections;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IApplicationTypeCollection : IEnumerable
{
    int ApplicationTypeCategory { get; set; }

    Result Load();
}

}
