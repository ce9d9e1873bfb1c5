/*
 * Holds one inspection type's key, code and description, as InspectionTypeCollection fills them.
 */
using System;


namespace Welririx.CDR.Project
{

public interface IInspectionType
{
    int InspectionTypeKey { get; set; }

    String Code { get; }

    String Description { get; }
}

public class InspectionType : IInspectionType
{
    public int InspectionTypeKey { get; set; }

    public String Code { get; set; }

    public String Description { get; set; }
}

}
