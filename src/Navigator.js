// Goes to the page of the node selected in the tree: "entN" as EntryId=N, "catN" as CategoryId=N.
function navigatorNodeSelect(nodeId) {
    window.location.href = navigatorBaseUrl + (nodeId.indexOf("ent") == 0 ? "EntryId=" : "CategoryId=") + nodeId.substring(3);
}
