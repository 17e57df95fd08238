/*
 * Builds a model from the current row of a data reader, column by property name.
 */
using System;
using System.Data;
using System.Reflection;

namespace Elsalin.Utils.Data
{
    public class ReaderToModelHelper
    {
        /// <summary>
        /// A new T whose public settable properties take the values of the same-named columns;
        /// DBNull and columns without a property are passed over.
        /// </summary>
        public static T GetModel<T>(IDataReader reader) where T : new()
        {
            T model = new T();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                PropertyInfo property = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null || !property.CanWrite || reader.IsDBNull(i))
                {
                    continue;
                }
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(model, Convert.ChangeType(reader.GetValue(i), type), null);
            }
            return model;
        }
    }
}
