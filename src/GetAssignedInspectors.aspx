<page title="Get Assigned Inspectors">
  <list id="lstInspectionType" component="InspectionTypes" value="InspectionTypeKey" text="Description" />
  <button text="OK" onclick="OnOK" />
  <button text="Cancel" onclick="OnCancel" />
</page>
