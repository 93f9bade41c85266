/*
 * A captured picture's URL and DateTime, with a list of MsgInfo sub-items.
 */
using System;
using System.Collections.Generic;

namespace IModelDataHandle
{
    public class PicInfo
    {
        public string capturePictureUrl;
        public DateTime captureTime;
        public List<MsgInfo> SubItems;
    }
}
