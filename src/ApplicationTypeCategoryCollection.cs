/*
 * Loads the application type categories under one parent into a list. Set ParentCategory, then
 * call Load, which appends one ApplicationTypeCategory per row in key order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Welririx.Core;


namespace Welririx.CDR.Project
{

public interface IApplicationTypeCategoryCollection : IEnumerable
{
    int ParentCategory { get; set; }

    Result Load();
}

/// <summary>
/// The categories under a parent category (0: all).
/// </summary>
public class ApplicationTypeCategoryCollection : List<IApplicationTypeCategory>, IApplicationTypeCategoryCollection
{
    public int ParentCategory { get; set; }

    public Result Load()
    {
        // "@p0 = 0" lets a parent of 0 match every row. A parent of 3 matches only rows whose
        // ParentCategory is 3.
        DataTable table = ServerApplication.Query("SELECT ApplicationTypeCategoryKey, CategoryName FROM ApplicationTypeCategory"
            + " WHERE @p0 = 0 OR ParentCategory = @p0 ORDER BY ApplicationTypeCategoryKey", ParentCategory);
        // Rows are appended without clearing the list, so calling Load twice adds every category
        // twice.
        foreach (DataRow row in table.Rows)
        {
            ApplicationTypeCategory appCat = new ApplicationTypeCategory();
            appCat.ApplicationTypeCategoryKey = Converter.CastToInt(row["ApplicationTypeCategoryKey"]);
            appCat.CategoryName = row["CategoryName"].ToString();
            Add(appCat);
        }
        // An empty result gives NoDataFound, which Result still counts as a success.
        return table.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
    }
}

}
