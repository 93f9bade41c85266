/*
 * Plain struct of public fields for one tree node's checkbox; copies never share later changes.
 */
namespace CyveNo.Device
{
    public struct CheckBoxParas
    {
        public string id;
        public string parendId;
        public bool isCheck;
        public int treeViewType;
        public int treeNodeLevel;
        public string name;
        public bool onLineStatus;
        public bool cloudStatus;
    }
}
