namespace IModelDataHandle.ResponseModel.AI
{
    /// <summary>
    /// AI ability shown in order of sortNum.
    /// </summary>
    public class AiAbilityDto
    {
        /// <summary>
        /// ai能力ID
        /// </summary>
        public string aiId;

        /// <summary>
        /// 智能体类型  参考AI_cfg_intelligent_Type
        /// </summary>
        public string aitype;

        /// <summary>
        /// 智能体图标
        /// </summary>
        public string aiIcon;

        /// <summary>
        /// 智能体描述
        /// </summary>
        public string aiDesc;

        /// <summary>
        /// 智能体名称
        /// </summary>
        public string aiName;

        /// <summary>
        /// 排序
        /// </summary>
        public int sortNum;
    }
}
