/*
 * Builds JSON-like text from objects by reflecting over their public properties and writing each
 * one as a quoted name and a quoted ToString value. ListToJson produces an array of flat objects.
 * EnitityToJson wraps one object in a one-element array. DictionaryToJson writes each key's
 * properties plus a ListValues member that holds the ListToJson output for that key's list. Double
 * quotes in names and values become two single quotes instead of being escaped, and no other
 * characters change. Null or empty input yields an empty string, not "[]".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace Elsalin.Utils
{
    /// <summary>
    /// 列表生成Json 工具类
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// List转换为Json字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Enitities"></param>
        /// <returns></returns>
        public static string ListToJson<T>(IList<T> Enitities)
        {
            StringBuilder sbJson = new StringBuilder();
            PropertyInfo[] properties = null;
            if (Enitities != null && Enitities.Count > 0)
            {
                sbJson.Append("[");
                foreach (T entity in Enitities)
                {
                    // Properties come from the first element's runtime type and are reused for
                    // every later element, so all elements are expected to share that type's
                    // properties.
                    if (properties == null)
                        properties = entity.GetType().GetProperties();
                    sbJson.Append("{");
                    foreach (PropertyInfo info in properties)
                    {
                        // Every value is written as a string, so Id=1 and Name=A"b become
                        // {"Id":"1","Name":"A''b"}. Each property must return non-null because
                        // ToString is called on it.
                        sbJson.AppendFormat("\"{0}\":\"{1}\",",
                                        info.Name.Replace("\"", "''"),
                                        info.GetValue(entity, null).ToString().Replace("\"","''"));   
                    }
                    // Drops the comma after the last property before the object is closed.
                    sbJson.Remove(sbJson.Length - 1, 1);
                    sbJson.Append("},");
                }
                // Drops the comma after the last object, so two items give [{...},{...}].
                sbJson.Remove(sbJson.Length - 1, 1);
                sbJson.Append("]");
            }
            // Null or empty lists skip the block and return an empty string, which
            // DictionaryToJson tests for.
            return sbJson.ToString();
        }


        /// <summary>
        /// 实体类转换json字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Enitity"></param>
        /// <returns></returns>
        public static string EnitityToJson<T>(T Enitity)
        {
            StringBuilder sbJson = new StringBuilder();
            PropertyInfo[] properties = null;
            if (Enitity != null)
            {
                if (properties == null)
                    properties = Enitity.GetType().GetProperties();
                // Output is always an array, so a single object reads as [{...}], the same shape
                // as a one-item ListToJson result.
                sbJson.Append("[{");
                foreach (PropertyInfo info in properties)
                {
                    sbJson.AppendFormat("\"{0}\":\"{1}\",",
                                    info.Name.Replace("\"", "''"),
                                    info.GetValue(Enitity, null).ToString().Replace("\"", "''"));
                }
                sbJson.Remove(sbJson.Length - 1, 1);
                sbJson.Append("}]");
            }
            return sbJson.ToString();
        }


        /// <summary>
        /// Dictionary转换为Json字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Dics"></param>
        /// <returns></returns>
        public static string DictionaryToJson<T>(IDictionary<T, IList<T>> Dics)
        {
            StringBuilder sbJson = new StringBuilder();
            PropertyInfo[] properties = null;
            if (Dics != null && Dics.Count > 0)
            {
                sbJson.Append("[");
                foreach (KeyValuePair<T, IList<T>> dic in Dics)
                {
                    // Key properties come from the first key's runtime type; the value lists are
                    // reflected separately inside ListToJson.
                    if (properties == null)
                        properties = dic.Key.GetType().GetProperties();
                    sbJson.Append("{");
                    for (int i = 0; i < properties.Length; i++)
                    {
                        sbJson.AppendFormat("\"{0}\":\"{1}\",",
                                        properties[i].Name.Replace("\"", "''"),
                                        properties[i].GetValue(dic.Key, null).ToString().Replace("\"", "''"));
                        // ListValues is appended right after the last key property's trailing
                        // comma, so no comma needs removing before the closing brace.
                        if (i.Equals(properties.Length - 1))
                        {
                            string strValue = ListToJson(dic.Value);
                            // A null or empty list gives ListValues as an empty quoted string; a
                            // filled list is inserted unquoted as a nested array.
                            if (string.IsNullOrEmpty(strValue))
                            {
                                sbJson.AppendFormat("\"ListValues\":\"{0}\"", strValue);
                            }
                            else
                            {
                                if (strValue.StartsWith("["))
                                {
                                    sbJson.AppendFormat("\"ListValues\":{0}", strValue);
                                }
                                else
                                {
                                    sbJson.AppendFormat("\"ListValues\":\"{0}\"", strValue);
                                }
                            }
                        }
                    }
                    sbJson.Append("},");
                }
                // Drops the comma after the last key group before the array is closed.
                sbJson.Remove(sbJson.Length - 1, 1);
                sbJson.Append("]");
            }
            return sbJson.ToString();
        }
    }
}
