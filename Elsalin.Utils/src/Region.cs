/*
 * Serializable record for one administrative area that holds an id, a name and a type name in two
 * forms, each as a plain string property over a private field.
 */
using System;

namespace Elsalin.Utils
{
    /// <summary>
    /// 地市区县对象
    /// </summary>
    [Serializable]
    public class Region
    {
        /// <summary>
        /// Copies all four values as given without checking them, so null or empty strings are
        /// kept.
        /// </summary>
        public Region(string regionId, string regionName, string regionTypeName, string regionEnTypeName)
        {
            this.regionId = regionId;
            this.regionName = regionName;
            this.regionTypeName = regionTypeName;
            this.regionEnTypeName = regionEnTypeName;
        }

        /// <summary>
        /// Leaves every field null so the object can be filled later through the property setters.
        /// </summary>
        public Region()
        {

        }

        private string regionId;

        /// <summary>
        /// ID
        /// </summary>
        public string RegionId
        {
            get { return regionId; }
            set { regionId = value; }
        }

        private string regionName;

        /// <summary>
        /// 名称
        /// </summary>
        public string RegionName
        {
            get { return regionName; }
            set { regionName = value; }
        }

        private string regionTypeName;

        /// <summary>
        /// 类型
        /// </summary>
        public string RegionTypeName
        {
            get { return regionTypeName; }
            set { regionTypeName = value; }
        }

        private string regionEnTypeName;
        /// <summary>
        /// 类型英文
        /// </summary>
        public string RegionEnTypeName
        {
            get { return regionEnTypeName; }
            set { regionEnTypeName = value; }
        }

    }
}
