<page title="Inspection Assignment Setup">
  <tree id="trApplicationTypeTree" root="treeNodeAppTypes" text="Application Types" onexpand="ExpandSelectedNode" onselect="DisplayNodeGrid" />
  <view id="uccTypes" src="InspectionAssignmentBlank.ascx" />
  <button text="OK" onclick="OnValidate" />
  <button text="Close" onclick="OnClose" />
</page>
