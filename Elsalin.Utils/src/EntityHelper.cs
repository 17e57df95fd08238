/*
 * Copies data between objects, and between object lists and DataTables, by pairing public
 * properties with same-named members through reflection. The non-generic class copies one object
 * onto another and builds a table whose columns come from the first list element's properties. The
 * generic class goes the other way: it creates one new T per row and fills each writable property
 * that has a matching column. Members are matched only by name, never by position or type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using System.Data;

namespace Elsalin.Utils
{
    public class EntityHelper
    {
        /// <summary>
        /// 无硬编码方式将一个实体类中的同名字段数据赋给另外一个实体类中同名字段，允许字段类型不同。
        /// </summary>
        /// <typeparam name="T">需要操作的实体类</typeparam>
        /// <param name="t">需要操作的实体类对象</param>
        /// <typeparam name="T1">作为参考值传入的实体类类型</typeparam>
        /// <param name="other_t">作为参考值传入的实体类实例</param>
        public static void ChangeEntityToOtherEntity<T, T1>(ref T t, T1 other_t)
        {
            // If either object is null, nothing is copied. The runtime types, not T and T1, supply
            // the property lists, so properties declared on subclasses take part.
            if (t != null && other_t != null)
            {
                PropertyInfo[] PropertyT = t.GetType().GetProperties();
                PropertyInfo[] PropertyOtherT = other_t.GetType().GetProperties();

                for (int i = 0; i < PropertyT.Length; i++)
                {
                    for (int j = 0; j < PropertyOtherT.Length; j++)
                    {
                        // Names match case-sensitively, and the first source property with that
                        // name wins; target properties without a setter are passed over. Example:
                        // a target int Age and a source string Age of "42" give 42 through
                        // Convert.ChangeType, and so does a target int? Age.
                        if (PropertyT[i].Name == PropertyOtherT[j].Name && PropertyT[i].CanWrite)
                        {
                            try
                            {
                                PropertyT[i].SetValue(t, Convert.ChangeType(PropertyOtherT[j].GetValue(other_t, null), Nullable.GetUnderlyingType(PropertyT[i].PropertyType) ?? PropertyT[i].PropertyType), null);
                            }
                            catch
                            {
                                // Any failed conversion or assignment ends up here. That includes
                                // a null source value bound for a value type, which
                                // Convert.ChangeType rejects; the target then gets null or its
                                // type's default.
                                PropertyT[i].SetValue(t, null, null);
                            }
                            break;
                        }
                    }
                }
            }
        }

        #region 实体类和DataTable集合使用DataBinding技术数据双向交换，返回DataTable
        /// <summary>
        /// 根据类型获取属性信息，把实体类集合赋值给DataTable集合
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="entitys">需转换实体类</param>
        /// <returns>返回DataTable数据集合</returns> 
        public static DataTable ListToDataTable<T>(List<T> entitys)
        {
            //检查实体集合不能为空 
            if (entitys == null || entitys.Count < 1)
            {
                // The column layout comes from the first element, so an empty or null list throws.
                throw new Exception("需转换的集合为空");
            }
            //取出集合元素中的第一个实体类类型(找到需要关联的唯一元素类型) 
            Type entityType = entitys[0].GetType();
            //获取实体类的属性集合 
            PropertyInfo[] entityProperties = entityType.GetProperties();
            DataTable dt = new DataTable();
            //创建DataTable列.它们从与列相关的实体类中获取 
            for (int i = 0; i < entityProperties.Length; i++)
            {
                dt.Columns.Add(entityProperties[i].Name);
            }
            //检查实体集合中的每个元素是否与集合首个元素类型一致 
            foreach (T item in entitys)
            {
                object entity = item;
                //类型一致条件 
                if (entity.GetType() == entityType)
                {
                    //创建一个元素集合(一个行集合) 
                    object[] entityValues = new object[entityProperties.Length];
                    for (int i = 0; i < entityProperties.Length; i++)
                    {
                        // Values follow the same property array as the columns, so each value
                        // lands in its own property's column.
                        entityValues[i] = entityProperties[i].GetValue(entity, null);
                    }
                    dt.Rows.Add(entityValues);
                }
                else
                {
                    throw new Exception("要转换的集合元素类型不一致");
                }
            }
            return dt;
        }
        #endregion
    }
    public class EntityHelper<T> where T : new()
    {
        /// <summary>
        /// DataTable转对象集合
        /// </summary>
        public static IList<T> DataTableToList(DataTable dt)
        {
            IList<T> ts = new List<T>();
            string tempName = "";
            foreach (DataRow dr in dt.Rows)
            {
                T t = new T();
                PropertyInfo[] propertys = t.GetType().GetProperties();
                foreach (PropertyInfo pi in propertys)
                {
                    tempName = pi.Name;
                    // Properties with no same-named column, read-only properties and DBNull cells
                    // keep whatever new T() set. The cell value is assigned without conversion, so
                    // its type must be assignable to the property type or SetValue throws.
                    if (dt.Columns.Contains(tempName))
                    {
                        if (!pi.CanWrite) continue;

                        object value = dr[tempName];
                        if (value != DBNull.Value)
                            pi.SetValue(t, value, null);
                    }
                }
                ts.Add(t);
            }
            return ts;
        }
    }
}
