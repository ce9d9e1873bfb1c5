-- Category and type 1 is the tree's root.
INSERT INTO ApplicationTypeCategory VALUES (2, 1, 'Building');
INSERT INTO ApplicationTypeCategory VALUES (3, 1, 'Planning');
INSERT INTO ApplicationTypeCategory VALUES (4, 2, 'Residential');

INSERT INTO ApplicationType VALUES (7, 2, 'BLD', 'Commercial Building');
INSERT INTO ApplicationType VALUES (8, 4, 'RES', 'New House');
INSERT INTO ApplicationType VALUES (10, 1, 'SGN', 'Sign Permit');

INSERT INTO InspectionType VALUES (12, 7, 'FND', 'Foundation');
INSERT INTO InspectionType VALUES (13, 7, 'FRM', 'Framing');
INSERT INTO InspectionType VALUES (14, 8, 'FIN', 'Final');

INSERT INTO ProjectInspectionAssignmentGroup VALUES (1, 'North', '2020-01-01', '2999-12-31');
INSERT INTO ProjectInspectionAssignmentGroup VALUES (2, 'South', NULL, NULL);
INSERT INTO ProjectInspectionAssignmentGroup VALUES (3, 'East', '2999-01-01', NULL);
INSERT INTO ProjectInspectionAssignmentGroup VALUES (4, 'West', NULL, '2020-12-31');

INSERT INTO Employee VALUES ('E100', 'Ann Lee', 1);
INSERT INTO Employee VALUES ('E200', 'Bob Ray', 1);
INSERT INTO Employee VALUES ('E300', 'Cal Dunn', 0);

INSERT INTO ProjectInspectionAssignment VALUES (1, 7, 12, 1, 'E100', 'N1');
INSERT INTO ProjectInspectionAssignment VALUES (2, 7, 12, 1, 'E200', 'N2');
INSERT INTO ProjectInspectionAssignment VALUES (3, 7, 12, 2, 'E100', 'S1');
