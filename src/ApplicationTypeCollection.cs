/*
 * Loads the application types of one category into a list. Set ApplicationTypeCategory, then call
 * Load, which appends one ApplicationType per row in key order. Each row is filled through
 * ApplicationType.Fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IApplicationTypeCollection : IEnumerable
{
    int ApplicationTypeCategory { get; set; }

    Result Load();
}

/// <summary>
/// The application types of a category (0: all).
/// </summary>
public class ApplicationTypeCollection : List<IApplicationType>, IApplicationTypeCollection
{
    public int ApplicationTypeCategory { get; set; }

    public Result Load()
    {
        // A category of 0 matches every row. Rows are appended without clearing, and NoDataFound
        // is returned when nothing matched.
        DataTable table = ServerApplication.Query("SELECT ApplicationTypeKey, ApplicationType, Description FROM ApplicationType"
            + " WHERE @p0 = 0 OR ApplicationTypeCategory = @p0 ORDER BY ApplicationTypeKey", ApplicationTypeCategory);
        foreach (DataRow row in table.Rows)
        {
            ApplicationType appType = new ApplicationType();
            appType.Fill(row);
            Add(appType);
        }
        return table.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
    }
}

}
