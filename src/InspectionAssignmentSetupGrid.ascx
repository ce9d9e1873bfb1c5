<view>
  <grid id="gdAssignmentList" component="ProjectInspectionAssignment">
    <column id="gcAssignmentKey" text="Assignment Key" field="AssignmentKey" />
    <column id="gcInspector" text="Inspector" field="Inspector.EmployeeID" onpopup="InspectorPopupSearch" />
    <column id="gcAssignmentArea" text="Assignment Area" field="AssignmentArea" />
  </grid>
</view>
