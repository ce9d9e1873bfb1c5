using System;
using System.Collections;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IApplicationTypeCategoryCollection : IEnumerable
{
    int ParentCategory { get; set; }

    Result Load();
}

}
