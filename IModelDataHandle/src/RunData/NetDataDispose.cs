/*
 * Decrypts named string fields of an object in place through reflection. The caller passes
 * comma-separated names: the first two name the object's own fields read as key and vector, and
 * the rest name fields whose values are replaced with AESHelper.AESDecrypt output. The array
 * overload repeats the single-object call for each element. A null object, or an empty key list or
 * field list, returns at once with no change.
 */
using System;
using System.Reflection;
using DrareTra.Helpers;

namespace IModelDataHandle.RunData
{
    class NetDataDispose
    {
        /// <summary>
        /// 字符串AES解密(对象类型)
        /// </summary>
        /// <param name="pObject">对象</param>
        /// <param name="pKeyAndVector">秘钥和Vector(逗号分隔)</param>
        /// <param name="pFields">字段名(逗号分隔)</param>
        public static void AESDecrypt(object pObject, string pKeyAndVector, string pFields)
        {
            //空处理
            if (pObject == null || string.IsNullOrEmpty(pKeyAndVector) || string.IsNullOrEmpty(pFields))
                return;

            //分割
            string[] _arrKeyAndVector = pKeyAndVector.Split(',');
            // Names must match exactly. Only blank entries are skipped, so " b" from "a, b" is
            // looked up untrimmed.
            string[] _arrFields = pFields.Split(',');

            // A missing field name, fewer than two key and vector names, or a non-string field
            // throws inside this block and stops all later fields.
            try
            {
                //不支持多级对象解密
                Type _type = pObject.GetType();

                //秘钥
                string _key = (string)_type.GetField(_arrKeyAndVector[0]).GetValue(pObject);
                //Vector
                string _vector = (string)_type.GetField(_arrKeyAndVector[1]).GetValue(pObject);

                //字段解密
                string _encryptedValue = string.Empty;
                string _decryptedValue = string.Empty;
                foreach (string field in _arrFields)
                {
                    if (string.IsNullOrEmpty(field.Trim()))
                        continue;

                    // GetField finds public fields only, so a name given for a property fails
                    // here.
                    _encryptedValue = (string)_type.GetField(field).GetValue(pObject);
                    if (string.IsNullOrEmpty(_encryptedValue))
                        continue;

                    _decryptedValue = AESHelper.AESDecrypt(_encryptedValue);
                    // Writes the result back into the same object; nothing is returned.
                    _type.GetField(field).SetValue(pObject, _decryptedValue);
                }
            }
            catch (Exception _ex)
            {
                // The exception is logged and swallowed, and fields written before the failure
                // keep their decrypted values.
                LogHelper.WriteLog("NetDataDispose解密:" + _ex.ToString(), LogType.Error, "", "");
            }
        }

        /// <summary>
        /// 数据AES解密
        /// </summary>
        /// <param name="pObjects">对象数组</param>
        /// <param name="pKeyAndVector">秘钥和Vector(逗号分隔)</param>
        /// <param name="pFields">字段名(逗号分隔)</param>
        public static void AESDecrypt(object[] pObjects, string pKeyAndVector, string pFields)
        {
            if (pObjects == null)
                return;

            foreach (object _obj in pObjects)
            {
                // A null element returns early inside the single-object overload.
                AESDecrypt(_obj, pKeyAndVector, pFields);
            }
        }

    }
}
