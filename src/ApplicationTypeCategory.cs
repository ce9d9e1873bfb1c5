using System;
using System.Collections;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IApplicationTypeCategory
{
    int ApplicationTypeCategoryKey { get; }

    String CategoryName { get; }
}

}
