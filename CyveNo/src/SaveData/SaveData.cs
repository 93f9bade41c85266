/*
 * Root object that SaveMgr writes as JSON per user; it carries the play-device slots, and Init has
 * an empty body.
 */
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Event;

namespace CyveNo.SaveData
{
    //保存数据，保存播放列表内容
    public class SaveData
    {

        public SaveDataPlayDevice playDevice = new SaveDataPlayDevice();

        public void Init()
        {
        }


    }
}
