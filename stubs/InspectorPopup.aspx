<page title="Inspectors">
  <list id="lstEmployee" component="Inspectors" value="EmployeeID" text="Name" />
  <button text="OK" onclick="OnOK" />
  <button text="Cancel" onclick="OnCancel" />
</page>
