// Stand-in for the maker's framework (Welririx.Core.Business): access points and the signed-in user.
using System;


namespace Welririx.Core.Business
{

public enum AccessPoint
{
    UPDATE_PROJECT_ASSIGNMENT,
    DELETE_PROJECT_ASSIGNMENT
}


public class User
{
    private readonly AccessPoint[] m_granted;

    public User(params AccessPoint[] granted)
    {
        m_granted = granted;
    }

    public Boolean HasAccess(AccessPoint accessPoint)
    {
        return Array.IndexOf(m_granted, accessPoint) >= 0;
    }
}

}
