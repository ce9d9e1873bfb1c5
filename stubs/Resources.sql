CREATE TABLE Employee (
    EmployeeID TEXT PRIMARY KEY,
    Name TEXT NOT NULL,
    IsInspector INTEGER NOT NULL
);
