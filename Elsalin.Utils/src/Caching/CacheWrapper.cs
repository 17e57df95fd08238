/*
 * Keeps persisted objects of one type in the shared ASP.NET cache, keyed by type name plus id, and
 * replaces a cached instance only when an incoming copy carries a higher version. Method results
 * are cached under a key built from the declaring type, the method signature and the argument
 * values. A cached list of objects also depends on each member's own key, so the list drops out
 * when any member changes. Two more entries per type hold ArrayLists of objects being inserted or
 * updated; they are created on demand and guarded through their SyncRoot. All access goes through
 * SingletonCache.Cache, with sliding expirations in seconds taken from CacheConfiguration.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web.Caching;

namespace Elsalin.Utils.Caching
{
	/// <summary>
	/// 缓存对象的包装器
	/// </summary>
	public class CacheWrapper
	{
		/// <summary>
		/// Key suffixes for the two tracking lists of each type; for type A.Order the inserting
		/// list lives under "A.Order:inserting".
		/// </summary>
		private const string INSERTING_OBJECT_PREFIX = "inserting";
		private const string UPDATING_OBJECT_PREFIX = "updating"; 
        
		/// <summary>
		/// Without callbacks, GetInsertingObjects and GetUpdatingObject throw. Without a version
		/// property name, objects are compared through ICacheVersion, or else always replaced.
		/// </summary>
		public CacheWrapper(Type persistedObjectType, string idPropertyName)
			: this(persistedObjectType, idPropertyName, null, null, null) 
		{
		}

		public CacheWrapper(Type persistedObjectType, string idPropertyName, string versionPropertyName)
			: this(persistedObjectType, idPropertyName, versionPropertyName, null, null)
		{
		}
		
		public CacheWrapper(Type persistedObjectType, string idPropertyName, CacheItemRemovedCallback insertingObjectsOnRemove, CacheItemRemovedCallback updatingObjectsOnRemove)
			: this(persistedObjectType, idPropertyName, null, insertingObjectsOnRemove, updatingObjectsOnRemove)
		{
		}

		/// <summary>
		/// Serves both as the base type every object must match and, as an object, as the lock
		/// taken when a tracking list is first created.
		/// </summary>
		private Type _persistedObjectType = null;
		/// <summary>
		/// Both names refer to public instance properties, read by reflection on each object's
		/// runtime type.
		/// </summary>
		private string _idPropertyName = null;
		private string _versionPropertyName = null;
		/// <summary>
		/// Passed to the cache as removal callbacks of the two lists, so they run when a list
		/// expires or is removed; a null value blocks access to that list.
		/// </summary>
		private CacheItemRemovedCallback _insertingObjectsOnRemove = null;
		private CacheItemRemovedCallback _updateingObjectsOnRemove = null;
        
		public CacheWrapper(Type persistedObjectType, string idPropertyName, string versionPropertyName, CacheItemRemovedCallback insertingObjectsOnRemove, CacheItemRemovedCallback updatingObjectsOnRemove)
		{
			_persistedObjectType = persistedObjectType;
			_idPropertyName = idPropertyName;
			_versionPropertyName = versionPropertyName;
			_insertingObjectsOnRemove = insertingObjectsOnRemove;
			_updateingObjectsOnRemove = updatingObjectsOnRemove;
		}
        
		// ------------- 将对象加入缓存 -------------
        
		public object AddPersistedObject(object persistedObject)
		{
			return AddPersistedObject(persistedObject, CacheItemPriority.Normal, null);
		}

		public object AddPersistedObject(object persistedObject, CacheItemPriority cacheItemPriority)
		{
			return AddPersistedObject(persistedObject, cacheItemPriority, null);
		}

		public object AddPersistedObject(object persistedObject, CacheItemRemovedCallback onRemove)
		{
			return AddPersistedObject(persistedObject, CacheItemPriority.Normal, onRemove);
		}
        
		/// <summary>
		/// Returns the instance that ends up cached, which callers should use in place of their
		/// own. That is the incoming object when nothing is cached for its id or when it is newer;
		/// otherwise it is the cached one. Example: cached version 3 and incoming version 3 return
		/// the cached object and leave the cache unchanged.
		/// </summary>
		public object AddPersistedObject(object persistedObject, CacheItemPriority cacheItemPriority, CacheItemRemovedCallback onRemove)
		{
			// The cached instance itself is the lock, so concurrent adds for one id run one at a
			// time; it is read once, so an entry that expires meanwhile cannot leave a null lock.
			// The cache is read again inside, so the comparison uses whatever is cached at that
			// moment.
			object checkVersionLock = GetPersistedObjectByPersistedObject(persistedObject);
			if (checkVersionLock != null)
			{
				Monitor.Enter(checkVersionLock);
				try
				{
					if (IsNeedUpdate(GetPersistedObjectByPersistedObject(persistedObject), persistedObject))
					{
						return AddPersistedObjectNoVersionCheck(persistedObject, cacheItemPriority, onRemove);
					}

					return GetPersistedObjectByPersistedObject(persistedObject);
				}
				finally
				{
					Monitor.Exit(checkVersionLock);
				}
			}
			else
			{
				// Nothing is cached for this id, so the object goes in without a version check.
				return AddPersistedObjectNoVersionCheck(persistedObject, cacheItemPriority, onRemove);
			}
		}
        
		/// <summary>
		/// Insert overwrites any entry with the same key, and the entry slides by the
		/// persisted-object span.
		/// </summary>
		private object AddPersistedObjectNoVersionCheck(object persistedObject, CacheItemPriority cacheItemPriority, CacheItemRemovedCallback onRemove)
		{
			//加入真正的缓存
			SingletonCache.Cache.Insert(GetCacheKeyByObject(persistedObject), persistedObject, null, Cache.NoAbsoluteExpiration, GetTimespanOfPersistedObject(), cacheItemPriority, onRemove);
            
			return persistedObject;
		}
        
		public IList AddPersistedObjects(IList persistedObjects, MethodBase persistedMethod, params object[] methodParams)
		{
			return AddPersistedObjects(persistedObjects, CacheItemPriority.Normal, null, persistedMethod, methodParams);
		}
        
		/// <summary>
		/// Caches each item, swapping in the cached instance when that one is not older, then
		/// caches the list itself under the method-and-arguments key. Because the list depends on
		/// every item key, replacing or removing any item drops the list. The list passed in is
		/// changed in place and returned.
		/// </summary>
		public IList AddPersistedObjects(IList persistedObjects, CacheItemPriority cacheItemPriority, CacheItemRemovedCallback onRemove, MethodBase persistedMethod, params object[] methodParams)
		{
			ArrayList cacheKeys = new ArrayList();
            
			//将对象集合中的对象加入缓存，并将其对应的缓存Key加入cacheKeys，供缓存的依赖值使用
			for (int i = 0; i < persistedObjects.Count; i++)
			{
				persistedObjects[i] = AddPersistedObject(persistedObjects[i], cacheItemPriority, onRemove);                
				cacheKeys.Add(GetCacheKeyByObject(persistedObjects[i]));
			}
            
			//获得方法和参数对应的Key
			string cacheKeyOfMethodAndParams = GetCacheKeyByMethodAndParams(persistedMethod, methodParams);
			//构造依赖值，为将数组中的id列表加入缓存
			CacheDependency cacheDependency = new CacheDependency(null, (string[])cacheKeys.ToArray(typeof(string)));

			//加入缓存
			SingletonCache.Cache.Insert(cacheKeyOfMethodAndParams, persistedObjects, cacheDependency, Cache.NoAbsoluteExpiration, GetTimespanOfPersistedObjects(), cacheItemPriority, onRemove);
            
			return persistedObjects;
		}
        
		/// <summary>
		/// Keys here depend only on the method and the argument values, not on a wrapper's type, so
		/// this is static. The returned key can serve elsewhere, for example as a CacheDependency
		/// key.
		/// </summary>
		public static string AddNormalValue(object normalValue, MethodBase persistedMethod, params object[] methodParams)
		{
			return AddNormalValue(normalValue, null, GetTimespanOfNormalValue(), CacheItemPriority.Normal, null, persistedMethod, methodParams);
		}
        
		public static string AddNormalValue(object normalValue, CacheDependency dependency, TimeSpan cacheSlidingExpiration, CacheItemPriority cacheItemPriority, CacheItemRemovedCallback onRemove, MethodBase persistedMethod, params object[] methodParams)
		{
			string cacheKeyOfMethodAndParams = GetCacheKeyByMethodAndParams(persistedMethod, methodParams);
			SingletonCache.Cache.Insert(cacheKeyOfMethodAndParams, normalValue, dependency, Cache.NoAbsoluteExpiration, cacheSlidingExpiration, cacheItemPriority, onRemove);
            
			return cacheKeyOfMethodAndParams;
		}

		// ------------- 正在使用 -------------
        
		public void AddInsertingObject(object insertingObject)
		{
			// Adding to the list and caching the object both happen under the list's SyncRoot; the
			// list is created first if absent.
			ArrayList insertingObjects = GetInsertingObjects();
			object addInsertingObjectLock = insertingObjects.SyncRoot;
			Monitor.Enter(addInsertingObjectLock);
			try
			{
				insertingObjects.Add(insertingObject);
				AddPersistedObject(insertingObject);
			}
			finally
			{
				Monitor.Exit(addInsertingObjectLock);
			}
		}
        
        
		public void AddUpdatingObject(object updatingObject)
		{
			ArrayList updatingObjects = GetUpdatingObject();
			object addUpdatingObject = updatingObjects.SyncRoot;
			Monitor.Enter(addUpdatingObject);
			try
			{
				updatingObjects.Add(updatingObject);
				AddPersistedObject(updatingObject);
			}
			finally
			{
				Monitor.Exit(addUpdatingObject);
			}            
		}

		# region Snippet tool: PersistenceMethodWithReturnValueNoParams

		/// <summary>
		/// Uses the same key as GetCacheKeyByObject; returns null when nothing is cached or the
		/// entry expired, and throws on a null id.
		/// </summary>
		public object GetPersistedObject(object objectId)
		{
			return SingletonCache.Cache.Get(GetCacheKeyByObjectId(objectId));
		}

		private object GetPersistedObjectByPersistedObject(object persistedObject)
		{
			return GetPersistedObject(GetPropertyValue(persistedObject, _idPropertyName));
		}

		# endregion

		# region Snippet tool: PersistenceMethodWithReturnValue

		/// <summary>
		/// Returns null if the list was never cached, expired, or was dropped because a member
		/// changed.
		/// </summary>
		public IList GetPersistedObjects(MethodBase persistedMethod, params object[] methodParams)
		{
			string cacheKeyOfMethodAndParams = GetCacheKeyByMethodAndParams(persistedMethod, methodParams);
			return (IList)SingletonCache.Cache.Get(cacheKeyOfMethodAndParams);
		}

		public static object GetNormalValue(MethodBase persistedMethod, params object[] methodParams)
		{
			string cacheKeyOfMethodAndParams = GetCacheKeyByMethodAndParams(persistedMethod, methodParams);
			return SingletonCache.Cache.Get(cacheKeyOfMethodAndParams);
		}

		# endregion

		/// <summary>
		/// Returns the live cached ArrayList, not a copy; lock its SyncRoot when enumerating or
		/// changing it, as AddInsertingObject does.
		/// </summary>
		public ArrayList GetInsertingObjects()
		{
			if (_insertingObjectsOnRemove == null)
			{
				throw new ApplicationException("请使用带有insertingObjectsOnRemove参数的构造方法初始化本类，并且参数insertingObjectsOnRemove不能为空！");
			}

			return GetCachedObjectsList(INSERTING_OBJECT_PREFIX, GetTimespanOfInsertingObject(), _insertingObjectsOnRemove);
		}

		public ArrayList GetUpdatingObject()
		{
			if (_updateingObjectsOnRemove == null)
			{
				throw new ApplicationException("请使用带有updatingObjectsOnRemove参数的构造方法初始化本类，并且参数updatingObjectsOnRemove不能为空！");
			}

			return GetCachedObjectsList(UPDATING_OBJECT_PREFIX, GetTimespanOfUpdatingObject(), _updateingObjectsOnRemove);
		}

		# region Snippet tool: PersistenceMethodWithReturnValueNoParams

		/// <summary>
		/// Only the object's own entry goes; cached lists that depend on its key are then dropped
		/// by the cache.
		/// </summary>
		public void RemoveByObject(object persistedObject)
		{
			SingletonCache.Cache.Remove(GetCacheKeyByObject(persistedObject));
		}

		public void RemoveByObjectId(object objectId)
		{
			SingletonCache.Cache.Remove(GetCacheKeyByObjectId(objectId));
		}

		# endregion
        
		# region Snippet tool: PersistenceMethodWithReturnValue

		public void RemovePersistedObjects(MethodBase persistedMethod, params object[] methodParams)
		{
			string cacheKeyOfMethodAndParams = GetCacheKeyByMethodAndParams(persistedMethod, methodParams);
			SingletonCache.Cache.Remove(cacheKeyOfMethodAndParams);
		}
        
		# endregion

		public static void RemoveNormalValue(MethodBase persistedMethod, params object[] methodParams)
		{
			string cacheKeyOfMethodAndParams = GetCacheKeyByMethodAndParams(persistedMethod, methodParams);
			SingletonCache.Cache.Remove(cacheKeyOfMethodAndParams);
		}
        
		/// <summary>
		/// Getting the SyncRoot creates an empty list if none exists; removing the entry then runs
		/// _insertingObjectsOnRemove.
		/// </summary>
		public void RemoveInsertingObjects()
		{
			string cacheKey = GetCacheKey(_persistedObjectType.ToString(), INSERTING_OBJECT_PREFIX);

			object removeInsertingObjectsLock = GetInsertingObjects().SyncRoot;
			Monitor.Enter(removeInsertingObjectsLock);
			try
			{
				SingletonCache.Cache.Remove(cacheKey);
			}
			finally
			{
				Monitor.Exit(removeInsertingObjectsLock);
			}

		}
        
		public void RemoveUpdatingObjects()
		{
			string cacheKey = GetCacheKey(_persistedObjectType.ToString(), UPDATING_OBJECT_PREFIX);
            
			object removeUpdatingObjectsLock = GetUpdatingObject().SyncRoot;
			Monitor.Enter(removeUpdatingObjectsLock);
			try
			{
				SingletonCache.Cache.Remove(cacheKey);
			}
			finally
			{
				Monitor.Exit(removeUpdatingObjectsLock);
			}			
		}

		/// <summary>
		/// Subclasses of the wrapped type pass this check. The key comes from the id property, e.g.
		/// id 42 on type A.Order gives "A.Order:42".
		/// </summary>
		private string GetCacheKeyByObject(object persistedObject)
		{
			if (persistedObject == null)
			{
				throw new ApplicationException("对象不能为空！");
			}
            
			Type actualObjectType = persistedObject.GetType();
			if (!_persistedObjectType.IsAssignableFrom(actualObjectType))
			{
				throw new ApplicationException("本方法只支持类型为 " + _persistedObjectType.ToString() + "的对象！");
			}

			return GetCacheKeyByObjectId(GetPropertyValue(persistedObject, _idPropertyName));
		}

		private object GetPropertyValue(object persistedObject, string propertyName)
		{
			return persistedObject.GetType().GetProperty(propertyName).GetValue(persistedObject, null);
		}

		/// <summary>
		/// Any id type goes through ToString, so int 42 and string "42" share one key.
		/// </summary>
		private string GetCacheKeyByObjectId(object obejctId)
		{
			if (obejctId == null)
			{
				throw new ApplicationException("对象Id的值不能为空！");
			}
            
			return GetCacheKey(_persistedObjectType.ToString(), obejctId.ToString());
		} 
       
		private TimeSpan GetTimespanOfPersistedObject()
		{
			return TimeSpan.FromSeconds(CacheConfiguration.GetTimespanOfPersistedObjectInSeconds());
		}
        
		private TimeSpan GetTimespanOfPersistedObjects()
		{
			return TimeSpan.FromSeconds(CacheConfiguration.GetTimespanOfPersistedObjectsInSeconds());
		}

		private TimeSpan GetTimespanOfInsertingObject()
		{
			return TimeSpan.FromSeconds(CacheConfiguration.GetTimespanOfInsertingObjectInSeconds());
		}
        
		private TimeSpan GetTimespanOfUpdatingObject()
		{
			return TimeSpan.FromSeconds(CacheConfiguration.GetTimespanOfUpdatingObjectInSeconds());
		}

		/// <summary>
		/// The lock is the wrapped Type object, which every wrapper of that type shares, and the
		/// check is repeated inside the lock. Two threads that both missed therefore insert only
		/// one ArrayList.
		/// </summary>
		private void AddArrayListToCache(string cacheKey, TimeSpan cacheSlidingExpiration, CacheItemRemovedCallback onRemove)
		{
			object cacheCreateLock = _persistedObjectType;
			Monitor.Enter(cacheCreateLock);
			try
			{
				if (SingletonCache.Cache.Get(cacheKey) == null)
				{
					SingletonCache.Cache.Insert(cacheKey, new ArrayList(), null, Cache.NoAbsoluteExpiration, cacheSlidingExpiration, CacheItemPriority.Normal, onRemove);
				}
			}
			finally
			{
				Monitor.Exit(cacheCreateLock);
			}
		}

		/// <summary>
		/// On a miss it creates the list and reads again; the recursion ends once the entry exists.
		/// Every caller gets the same instance until it expires or is removed.
		/// </summary>
		private ArrayList GetCachedObjectsList(string keyPrefix, TimeSpan cacheSlidingExpiration, CacheItemRemovedCallback onRemove)
		{
			string cacheKey = GetCacheKey(_persistedObjectType.ToString(), keyPrefix);
			// Read once, so an entry that expires between a check and a second read is not
			// returned as null.
			ArrayList cachedList = (ArrayList)SingletonCache.Cache.Get(cacheKey);
			if (cachedList != null)
			{
				return cachedList;
			}
			else
			{
				AddArrayListToCache(cacheKey, cacheSlidingExpiration, onRemove);
				return GetCachedObjectsList(keyPrefix, cacheSlidingExpiration, onRemove); //添加之后需要重新获取列表
			}
		}

		/// <summary>
		/// Decides whether newObject replaces the cached oldObject. With no version property name
		/// and no ICacheVersion it always returns true. An 8-byte array version is compared as a
		/// big-endian timestamp. Any other version value must be a boxed ulong, because unboxing a
		/// boxed int or long to ulong throws and is reported as an unsupported type. Equal versions
		/// return false.
		/// </summary>
		private bool IsNeedUpdate(object oldObject, object newObject)
		{
			//先处理值为空的情况
			if (oldObject == null && newObject != null)
				return true;
            
			//检查类型是否一致
			if (!oldObject.GetType().Equals(newObject.GetType()))
			{
				// The runtime types must match exactly here, unlike GetCacheKeyByObject, which
				// accepts subclasses.
				throw new ApplicationException("要加入的对象与缓存中已经存在的对象的类型不一致！");
			}

			if (StringHelper.IsEmptyString(_versionPropertyName) && !typeof(ICacheVersion).IsAssignableFrom(oldObject.GetType()))
			{
				return true;
			}

			ulong oldVersion = 0;
			ulong newVersion = 0;

			//0. 取得版本属性值的适配器，统一版本属性的类型
			if (!StringHelper.IsEmptyString(_versionPropertyName))
			{
				object oldVersionObj = GetPropertyValue(oldObject, _versionPropertyName);
				object newVersionObj = GetPropertyValue(newObject, _versionPropertyName);

				// 时间戳字段的处理
				if (VersionMangementUtil.IsTimestampType(newVersionObj))
				{
					// Only the new value is tested. The old value is cast to byte[] directly and
					// must also hold 8 bytes for ConvertTimestampToLong to accept it.
					return VersionMangementUtil.IsChanged((byte[])oldVersionObj, (byte[])newVersionObj);
				}
				else
				{
					try
					{
						oldVersion = (ulong)oldVersionObj;
						newVersion = (ulong)newVersionObj;
					}
					catch
					{
						throw new ApplicationException("不支持该对象的版本属性的类型！");
					}
				}
			}
			else
			{
				oldVersion = ((ICacheVersion)oldObject).GetCacheVersion();
				newVersion = ((ICacheVersion)newObject).GetCacheVersion();
			}
            
			return newVersion > oldVersion;
		}

		# region Utils
		/// <summary>
		/// 用于缓存的键值的构造
		/// </summary>
		/// <param name="objects"></param>
		/// <returns></returns>
		private static string GetCacheKey(params object[] objects)
		{
			// Parts are joined with ':' through StringBuilder.Append(object), so a null part adds
			// nothing; ("A.Order", 42) gives "A.Order:42".
			StringBuilder cacheKey = new StringBuilder();
            
			foreach (object arg in objects)
			{
				if (cacheKey.Length > 0)
				{
					cacheKey.Append(":");
				}
				cacheKey.Append(arg);
			}
            
			return cacheKey.ToString();
		}
        
		private static string GetCacheKeyByMethodAndParams(MethodBase persistedMethod, params object[] methodParams)
		{
			// The argument values are first joined into one part, e.g.
			// "A.OrderDao:System.Collections.IList Find(Int32):5". With no arguments the key ends
			// in a trailing ':'.
			return GetCacheKey(persistedMethod.DeclaringType.ToString(), persistedMethod.ToString(), GetCacheKey(methodParams));
		}

		private static TimeSpan GetTimespanOfNormalValue()
		{
			return TimeSpan.FromSeconds(CacheConfiguration.GetTimespanOfNormalValueInSeconds());
		}
		# endregion
	}
}
