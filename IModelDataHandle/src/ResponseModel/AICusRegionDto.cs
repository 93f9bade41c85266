/*
 * Region tree node with a long id and pid, a level and tree type, integer havDevice and hasChild
 * values, a region code and the root node's name.
 */
namespace IModelDataHandle.ResponseModel
{
    public class AICusRegionDto
    {
        public long id;
        public string name;
        public int level;
        public long pid;
        public int treeType;
        public int havDevice;
        public int hasChild;
        /// <summary>
        /// regionCode
        /// </summary>
        public string regionCode;
        /// <summary>
        /// 根节点名称
        /// </summary>
        public string rootName;
    }
}
