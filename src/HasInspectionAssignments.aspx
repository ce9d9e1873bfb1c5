<page title="Assignments Exist">
  <label text="Assignments exist for this inspection type. Replace them, or add the copies to them?" />
  <button text="Replace" onclick="OnHasAssignmentsReplaceClick" />
  <button text="Add" onclick="OnHasAssignmentsAddClick" />
  <button text="Cancel" onclick="OnHasAssignmentsCancelClick" />
</page>
