using System;

using Welririx.Core;


namespace Welririx.CDR.Project
{

/// <summary>
/// Copies the assignments of another inspection type of the application type to an inspection type.
/// </summary>
public class GetAssignedInspectorsApplet : Welririx.UI.Web.VisualApplet
{
    public enum DuplicateType { ALL, REPLACE, CONCATENTATE, CANCEL }

    protected override String PageUrl
    {
        get { return PagePath + "/GetAssignedInspectors.aspx"; }
    }
}

}
