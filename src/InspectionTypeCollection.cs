/*
 * Loads the inspection types of one application type into a list. Set ApplicationType, then call
 * Load, which appends one InspectionType per row in key order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IInspectionTypeCollection : IEnumerable
{
    int ApplicationType { get; set; }

    Result Load();
}

/// <summary>
/// The inspection types of an application type (0: all).
/// </summary>
public class InspectionTypeCollection : List<IInspectionType>, IInspectionTypeCollection
{
    public int ApplicationType { get; set; }

    public Result Load()
    {
        // "@p0 = 0" lets an application type of 0 match every inspection type.
        DataTable table = ServerApplication.Query("SELECT InspectionTypeKey, Code, Description FROM InspectionType"
            + " WHERE @p0 = 0 OR ApplicationType = @p0 ORDER BY InspectionTypeKey", ApplicationType);
        // Appends without clearing, so a second Load repeats every entry.
        foreach (DataRow row in table.Rows)
        {
            InspectionType inspType = new InspectionType();
            inspType.InspectionTypeKey = Converter.CastToInt(row["InspectionTypeKey"]);
            inspType.Code = row["Code"].ToString();
            inspType.Description = row["Description"].ToString();
            Add(inspType);
        }
        // NoDataFound when no row matched; Result still counts it as a success.
        return table.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
    }
}

}
