using System;
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// App service with its client and province lists; either list may be null.
    /// </summary>
    public class AppService
    {
        /// <summary>
        /// 服务id
        /// </summary>
        public string id;

        /// <summary>
        /// 服务名称
        /// </summary>
        public string appServiceName;

        /// <summary>
        /// 服务标识, 如 "ytst"
        /// </summary>
        public string serviceName;

        /// <summary>
        /// 提供商
        /// </summary>
        public string appServiceProvider;

        /// <summary>
        /// 创建人
        /// </summary>
        public string creator;

        /// <summary>
        /// 页面入口
        /// </summary>
        public string appEnterUrl;

        /// <summary>
        /// 菜单名称
        /// </summary>
        public string menuName;

        /// <summary>
        /// 三方服务ID
        /// </summary>
        public string thirdAppId;

        /// <summary>
        /// 图标地址
        /// </summary>
        public string iconUrl;

        /// <summary>
        /// 打开方式
        /// </summary>
        public int openType;

        /// <summary>
        /// app类别
        /// </summary>
        public int appType;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime;

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime updateTime;

        /// <summary>
        /// 客户可展示 0否 1是
        /// </summary>
        public int clientShow;

        /// <summary>
        /// app相关第三方信息
        /// </summary>
        public List<AppClientInfoEntity> clientInfoList;

        /// <summary>
        /// 售卖省份
        /// </summary>
        public List<AppSaleProvinceEntity> saleProvinceList;

        /// <summary>
        /// ip白名单
        /// </summary>
        public string ipWhitelist;
    }
}
