// Stand-in for the ComponentArt.Web.UI tree control: renders its nodes as nested lists, marks the
// selected node, and a click on a node calls the client select handler with the node's ID.
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ComponentArt.Web.UI
{
    public class TreeViewNode
    {
        public string ID { get; set; }

        public string Text { get; set; }

        public List<TreeViewNode> Nodes { get; } = new List<TreeViewNode>();
    }

    public class TreeView : WebControl
    {
        public TreeView() : base(HtmlTextWriterTag.Div)
        {
        }

        public List<TreeViewNode> Nodes { get; } = new List<TreeViewNode>();

        public TreeViewNode SelectedNode { get; set; }

        /// <summary>
        /// The name of the client function that a click on a node calls with the node's ID.
        /// </summary>
        public string ClientSideOnNodeSelect { get; set; }

        /// <summary>
        /// Searches the whole tree; null where no node has this ID.
        /// </summary>
        public TreeViewNode FindNodeById(string NodeId) => FindNode(Nodes, NodeId);

        private static TreeViewNode FindNode(List<TreeViewNode> nodes, string NodeId)
        {
            foreach (TreeViewNode objNode in nodes)
            {
                TreeViewNode objFound = objNode.ID == NodeId ? objNode : FindNode(objNode.Nodes, NodeId);
                if (objFound != null)
                {
                    return objFound;
                }
            }
            return null;
        }

        protected override void RenderContents(HtmlTextWriter writer) => RenderNodes(writer, Nodes);

        private void RenderNodes(HtmlTextWriter writer, List<TreeViewNode> nodes)
        {
            if (nodes.Count == 0)
            {
                return;
            }
            writer.Write("<ul>");
            foreach (TreeViewNode objNode in nodes)
            {
                writer.Write("<li data-id=\"{0}\"{1}><a href=\"#\" onclick=\"{2}('{0}'); return false;\">{3}</a>", objNode.ID,
                    objNode == SelectedNode ? " class=\"selected\" style=\"font-weight:bold\"" : "", ClientSideOnNodeSelect, HttpUtility.HtmlEncode(objNode.Text));
                RenderNodes(writer, objNode.Nodes);
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }
}
