/*
 * Holds one application type category's key and name, as ApplicationTypeCategoryCollection fills
 * them; it reads and writes nothing itself.
 */
using System;


namespace Welririx.CDR.Project
{

public interface IApplicationTypeCategory
{
    int ApplicationTypeCategoryKey { get; }

    String CategoryName { get; }
}

public class ApplicationTypeCategory : IApplicationTypeCategory
{
    public int ApplicationTypeCategoryKey { get; set; }

    public String CategoryName { get; set; }
}

}
