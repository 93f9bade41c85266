/*
 * Persists the SaveData object as JSON in a per-user file under the Documents folder, with writes
 * done by an AsyncBase worker in DoWork. InitData creates and starts the singleton on its first
 * call and loads the file on every call. Save only raises a volatile flag, which DoWork checks and
 * clears before serializing and writing. Save and the data property both dereference the instance,
 * so InitData must run first.
 */
using System;
using DrareTra.Helpers;

namespace CyveNo.SaveData
{
    public class SaveMgr : AsyncBase
    {
        static SaveMgr m_Instance;
        volatile bool m_NeedSave = false;
        //保存的数据
        SaveData m_SaveData = null;
        //保存路径
        string m_SavePath;

        /// <summary>
        /// Returns the live object, so changes made through it are written by the next save without
        /// any copy step.
        /// </summary>
        public static SaveData data
        {
            get
            {
                return m_Instance.m_SaveData;
            }
        }

        public object Newtonsoft { get; private set; }

        /// <summary>
        /// 登录前初始化数据
        /// </summary>
        public static void InitData()
        {
            // DoWork writes nothing until Save raises the flag, so starting the worker before
            // SetSavePath does not write to an unset path.
            if (m_Instance == null)
            {
                m_Instance = new SaveMgr();
                m_Instance.SetSleepTime(2);
                m_Instance.Start();
                m_Instance.SetSavePath();
            }
            // Re-reading on every call replaces the in-memory data and drops any changes not yet
            // written.
            m_Instance.ReadData();
        }

        /// <summary>
        /// 保存
        /// </summary>
        public static void Save()
        {
            m_Instance.SetSaveMark();
        }

        /// <summary>
        /// 打上保存标记
        /// </summary>
        private void SetSaveMark()
        {
            m_NeedSave = true;
        }

        private void SetSavePath()
        {
            try
            {
                // For an executing assembly named App the folder is <Documents>\App\; an exception
                // here is logged and no folder is created.
                m_SavePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                                "\\" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "\\";
                if (!System.IO.Directory.Exists(m_SavePath))
                {
                    System.IO.Directory.CreateDirectory(m_SavePath);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("SetSavePath:" + ex.ToString(), DrareTra.Helpers.LogType.Error);
            }
        }

        private string GetSaveFile()
        {
            // The file name comes from the logged-in user's mobileName, so each account gets its
            // own file; with no login the name is just ".data".
            return m_SavePath + IModelDataHandle.RunData.RunDataMgr.login?.mobileName+".data";
        }

        public override void DoWork()
        {
            if (!m_NeedSave) return;
            // Cleared before serializing, so a Save made during this pass leaves the flag set.
            m_NeedSave = false;

            //变成Json
            string json = string.Empty;
            try
            {
                json = JsonHelper.JsonSerializerByObj(m_SaveData,false);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("savemgrdowork:" + ex.ToString(), DrareTra.Helpers.LogType.Error);
            }
            if (string.IsNullOrEmpty(json))
            {
                // Raising the flag again makes a later pass retry when serialization produced no
                // text.
                m_NeedSave = true;
                return;
            }
            

            //保存
            try
            {
                System.IO.StreamWriter sw = new System.IO.StreamWriter(GetSaveFile(), false);
                sw.WriteLine(json);
                sw.Flush();
                sw.Close();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("savemgrdowork1:" + ex.ToString(), DrareTra.Helpers.LogType.Error);
            }

            // The flag was cleared before the write, so a failed write is logged but not retried.
        }

        private void ReadData()
        {
            m_SaveData = null;
            try
            {
                // OpenOrCreate makes an empty file when none exists instead of throwing.
                using (System.IO.FileStream fs = new System.IO.FileStream(GetSaveFile(), System.IO.FileMode.OpenOrCreate))
                using (System.IO.StreamReader sr = new System.IO.StreamReader(fs))
                {
                    string json = sr.ReadToEnd();
                    m_SaveData = JsonHelper.JsonDeserializeByObj<SaveData>(json);
                }
            }
            catch(Exception ex)
            {
                LogHelper.WriteLog("ObjectToJson:" + ex.ToString(), DrareTra.Helpers.LogType.Error);
            }

            // Falls back to a fresh SaveData when opening, reading or deserializing produced
            // nothing.
            if (m_SaveData == null)
            {
                m_SaveData = new SaveData();
                m_SaveData.Init();
            }
        }
    }
}
