CREATE TABLE ApplicationTypeCategory (
    ApplicationTypeCategoryKey INTEGER PRIMARY KEY,
    ParentCategory INTEGER NOT NULL,
    CategoryName TEXT NOT NULL
);

CREATE TABLE ApplicationType (
    ApplicationTypeKey INTEGER PRIMARY KEY,
    ApplicationTypeCategory INTEGER NOT NULL,
    ApplicationType TEXT NOT NULL,
    Description TEXT NOT NULL
);

CREATE TABLE InspectionType (
    InspectionTypeKey INTEGER PRIMARY KEY,
    ApplicationType INTEGER NOT NULL,
    Code TEXT NOT NULL,
    Description TEXT NOT NULL
);

CREATE TABLE ProjectInspectionAssignmentGroup (
    AssignmentGroupKey INTEGER PRIMARY KEY,
    AssignmentGroup TEXT NOT NULL UNIQUE,
    EffectiveDate TEXT,
    ExpireDate TEXT
);

CREATE TABLE ProjectInspectionAssignment (
    AssignmentKey INTEGER PRIMARY KEY AUTOINCREMENT,
    ProjectType INTEGER NOT NULL,
    InspectionType INTEGER NOT NULL,
    AssignmentGroup INTEGER NOT NULL,
    Inspector TEXT NOT NULL,
    AssignmentArea TEXT NOT NULL
);
