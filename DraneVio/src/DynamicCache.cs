using System;

using System.Collections;
using System.Collections.Generic;

using System.Threading;
using System.Diagnostics;
using System.Drawing;



using System.Xml.Serialization;

namespace DraneVio
{
    /// <summary>
	/// DynamicCache is a thread-safe in-memory cache of items keyed by string, with a maximum capacity
	/// and an expiry strategy used to purge items when the cache is full.
	/// </summary>
	/// <remarks>
    /// <para>When the cache is full, a percentage of its capacity (10% by default) is purged according to
    /// the expiry strategy: FIFO (first in first out), LIFO (last in first out), LRU (least recently used)
    /// or MRU (most recently used). With NONE no items are purged.</para>
    /// <para>Items that are images are disposed when they are removed from the cache.</para>
    /// </remarks>
    [Serializable]
    public class DynamicCache<V> : IDisposable
    {
        #region Declarations
        /// <summary>
        /// Items keyed by string. _StorageKeyList keeps insertion order for FIFO and LIFO.
        /// _StorageLRU maps a unique, increasing tick to a key, so index 0 is the least recently
        /// used item.
        /// </summary>
        private Dictionary<string, V> _Storage;

        /// <summary>
        /// Guards _Storage and _StorageKeyList. _StorageLRU also locks on itself and is always
        /// taken inside this lock when both are held.
        /// </summary>
        private object _StorageLocker;

        // for users to retrieve count and keys
        private List<string> _StorageKeyList;

        private SortedList<Int64, string> _StorageLRU;

        /// <summary>
        /// Last tick handed out. Each new LRU entry gets the previous highest tick + 1, so ordering
        /// follows access order rather than wall-clock time.
        /// </summary>
        private Int64 _TickCount = DateTime.Now.Ticks;
		private int	_MaxCapacity;
		private DynamicCacheExpiryStrategy	_ExpiryStrategy;

        private float _ExpiryPurgePercentage;

		[NonSerialized]
		private bool		_IsDisposed;
        #endregion

        /// <summary>
		/// Constructor to DynamicCache, use 10% of cache capacity as the cache item purge default.
		/// </summary>
		public DynamicCache() 
		{
            // The capacity is Int32.MaxValue and the strategy is NONE, so in practice nothing is
            // ever purged.
            InitCarbonCache(Int32.MaxValue,
                            DynamicCacheExpiryStrategy.NONE,
                            0.10F);
		}

		/// <summary>
		/// Constructor to DynamicCache with specified cache size and the purge percentage due to
		/// space is needed.
		/// </summary>
		/// <param name="maxCapacity">The cache capacity of maximum item</param>
		/// <param name="expiryStrategy">The cache eviction policy</param>
		/// <param name="purgePercentage">The percentage of maximum cache capacity as the number of objects
		/// to be removed (destroyed) in the event of need for free space.</param>
        public DynamicCache(int maxCapacity, DynamicCacheExpiryStrategy expiryStrategy, float purgePercentage)
		{
	        InitCarbonCache(maxCapacity,
                            expiryStrategy,
                            purgePercentage);
		}

        /// <summary>
        /// Called by constructors
        /// </summary>
        /// <param name="maxCapacity"></param>
        /// <param name="expiryStrategy"></param>
        /// <param name="purgePercentage"></param>
        private void InitCarbonCache(
                        int maxCapacity, 
                        DynamicCacheExpiryStrategy expiryStrategy,
                        float purgePercentage)
        {
            _StorageLocker = new Object();
            _Storage = new System.Collections.Generic.Dictionary<string, V>();

            _StorageKeyList = new List<string>();
            _StorageLRU = new SortedList<Int64, string>();

            _ExpiryStrategy = expiryStrategy;

            _MaxCapacity = maxCapacity;
            _ExpiryPurgePercentage = purgePercentage;
        }

        ~DynamicCache()
        {
            Dispose(false);
        }

		#region Cache Items Management (Get/Set/Remove/Put/Purge/Cleanup)
		/// <summary>
		/// Gets the item at or sets the item to the specific key.
		/// </summary>
		/// <param name="key">The key associated with the item</param>
		/// <returns>The object associated with the key</returns>
        public V this[string key]
		{
            get 
			{
				return GetItem(key, true);
			}
            set 
			{
                PutItem(key, value);
			}
		}

        /// <summary>
        /// Passing false reads the item without changing its recency, so LRU and MRU order stay
        /// untouched.
        /// </summary>
        public V GetCachedItem(string key, bool IsUpdateLRUListNeeded)
        {
            return GetItem(key, IsUpdateLRUListNeeded);
        }

		/// <summary>
		/// Get object from the cache.
		/// </summary>
		/// <param name="key">Cache key of the object</param>
		/// <returns>The cached object if found.</returns>
        private V GetItem(string key, bool IsUpdateLRUListNeeded)
		{
            // lock the storage
            lock (_StorageLocker)
            {
				V val = default(V);
				try
				{
					// The indexer throws for a missing key; the catch turns that into default(V)
					// and skips the LRU update.
					val = _Storage[key];

                    if (IsUpdateLRUListNeeded)
                    {
                        // update the LRU using syncRoot. as it's not change _Storage size.
                        lock (_StorageLRU)
                        {
                            // remove the old time stamp and add new one to track LRU and MRU
                            int pos = _StorageLRU.IndexOfValue(key);
                            if ((pos) >= 0)
                            {
                                _StorageLRU.RemoveAt(pos);
                            }
                        }
                        // Re-adding the entry with a fresh tick moves the key to the
                        // most-recently-used end.
                        PutStorageLRU(key);
                    }
				}
				catch
				{
                    // key not found scenario fallsback here, just ignore, return null, no exception thrown for now.
				}
				return val;
            }
        }

        /// <summary>
        /// Refresh the LRU and MRU information of the item by moving the item to the end of the SortedList to mark as recently
        /// used.
        /// </summary>
        /// <param name="key"></param>
        public void RefreshItem(string key)
        {
            lock (_StorageLocker)
            lock (_StorageLRU)
            {
                // remove the old time stamp and add new one to track LRU and MRU
                int pos = _StorageLRU.IndexOfValue(key);
                if ((pos) >= 0)
                {
                    _StorageLRU.RemoveAt(pos);
                    PutStorageLRU(key);
                }
            }
        }


        /// <summary>
        /// Internal usage. Remove, get or put the object will update its LRU, MRU (least/most recently used)
        /// information. Store this information here and to prepare for the cleanup of cache in order to release
        /// cache space. 
        /// </summary>
        /// <param name="key"></param>
        private void PutStorageLRU(string key)
        {
            lock (_StorageLRU)
            {
                // Add the newly found/put object's LRU/MRU information
                if (_StorageLRU.Count - 1 >= 0)
                {
                    Interlocked.CompareExchange(ref _TickCount, _StorageLRU.Keys[_StorageLRU.Count - 1] + 1, _StorageLRU.Keys[_StorageLRU.Count - 1]);
                }
                else
                {
                    Interlocked.Exchange(ref _TickCount, DateTime.Now.Ticks);
                }

                // Bumps the tick when it already exists as a key, because SortedList.Add throws on
                // a duplicate key.
                if (_StorageLRU.ContainsKey(Interlocked.Read(ref _TickCount)))
                {
                    // handles duplicate tick counts
                    Interlocked.Increment(ref _TickCount);
                    _StorageLRU.Add(Interlocked.Read(ref _TickCount), key);
                }
                else
                {
                    _StorageLRU.Add(Interlocked.Read(ref _TickCount), key);
                }
            }
        }

        /// <summary>
        /// Stores the item under its key, replacing any item stored under the same key.
        /// </summary>
        /// <param name="itemKey"></param>
        /// <param name="itemValue"></param>
        private void PutItem(string itemKey, V itemValue)
        {
			bool _IsCleanupNeeded = false;
            lock (_StorageLocker)
            {
                // if this cache is full, discard a portion of the cache
				try
				{
					// Ensure key is unique & different values share the same key will be replaced
					// Dictionary will help to support fast check on item existance.
					if (_Storage.Count + 1 < _MaxCapacity)
						_IsCleanupNeeded = false;
					else
						_IsCleanupNeeded = true;

					// The value might be different but share with the same key, we then replace with new one
					V existing;
					if (!_Storage.TryGetValue(itemKey, out existing) || !Object.ReferenceEquals(existing, itemValue))
						RemoveDisposeFromStorage(itemKey);
					_StorageKeyList.Remove(itemKey);
					lock (_StorageLRU)
					{
						int pos = _StorageLRU.IndexOfValue(itemKey);
						if (pos >= 0) _StorageLRU.RemoveAt(pos);
					}

					// Storage the object
					_Storage[itemKey] = itemValue;

					// Keep track of this object's key
					_StorageKeyList.Add(itemKey);

					// Track key specifics for LRU and MRU
					PutStorageLRU(itemKey);
                }
				catch (Exception ex)
				{
                    // key not found
                    Debug.WriteLine(ex.Message);
				}
            }

            // allow other threads to update the cache if clean up is being performed.
            if (_IsCleanupNeeded)
            {
                // Expiry runs after the put has released the lock, so the new item is already in
                // place and may itself be purged, for example under LIFO or MRU.
                ExpireCacheItem();
            }
        }
        #endregion
        /// <summary>
  		/// Get or Set the maximum items count of this cache.
		/// </summary>
		public int MaxCapacity
		{
			get {	return _MaxCapacity;	}
			// Changing capacity does not purge by itself; the next put checks against the new
			// value.
			set	{	_MaxCapacity = value; }
		}

		/// <summary>
		/// Get or Set the cache expiry policy requirement.
		/// </summary>
		/// <value>One of the following: NONE, FIFO, LIFO, LRU, or MRU</value>
		/// <remarks>
		/// NONE = no items are purged.
		/// FIFO = first in first out.
		/// LIFO = last in first out.
		/// LRU = least recently used items be replaced with new ones.
		/// MRU = most recently used items be replaced with new ones.
		/// </remarks>
		public DynamicCacheExpiryStrategy ExpiryStrategy
		{
			get { return _ExpiryStrategy; }
			set	{ _ExpiryStrategy = value; }
		}

        /// <summary>
		/// Get or Set the expiry purge percentage requirement.
		/// </summary>
		/// <value>A float indicates the percentage of maximum cache capacity as the number of objects
        /// to be removed (destroyed) in the event of need for free space.</value>
		/// <remarks>
		/// No sanity check is done for the value.
		/// </remarks>
        public float ExpiryPurgePercentage
        {
            get { return _ExpiryPurgePercentage; }
            // Expected to be a fraction such as 0.10, not a whole-number percent. A value of 1 or
            // more makes the trim target zero or negative.
            set { _ExpiryPurgePercentage = value; }
        }

		/// <summary>
		/// Get count of items in cache.
		/// </summary>
		/// <value>The cache size, that is how many objects are being cached</value>
		public int Count
		{
			get
			{
				int count;
				lock(this._StorageLocker)
				{
					count = this._Storage.Count;
				}
				return count;
			}
		}
        /// <summary>
        /// Get all keys in the cache, returns a copy of the keys in a List.
        /// </summary>
        public List<string> Keys
        {
            // Returns a copy. For LRU the keys run from least to most recently used, for MRU in
            // the reverse order, and otherwise in dictionary order.
            get
            {
                List<string> keys = null;
                lock (this._StorageLocker)
                {
                    keys = null;

                    if (_ExpiryStrategy == DynamicCacheExpiryStrategy.LRU)
                    {
                        lock (_StorageLRU)
                        {
                            keys = new List<string>(_StorageLRU.Values);
                        }
                    }
                    else if (_ExpiryStrategy == DynamicCacheExpiryStrategy.MRU)
                    {
                        lock (_StorageLRU)
                        {
                            int size = _StorageLRU.Values.Count;
                            keys = new List<string>();

                            for (int i = size - 1; i >= 0; i--)
                            {
                                keys.Add(_StorageLRU.Values[i]);
                            }
                        }
                    }
                    else
                    {
                        int size = _Storage.Count;

                        if (size > 0)
                        {
                            keys = new List<string>(size);
                        }
                        else
                        {
                            keys = new List<string>();
                        }
                        foreach (KeyValuePair<string, V> kvp in this._Storage)
                        {
                            keys.Add(kvp.Key);
                        }
                    }
                }
                return keys;
            }
        }

        /// <summary>
        /// Get all cached items, returns a clone of items in List format.
        /// </summary>
        public List<V> Values
        {
            get
            {
                List<V> vals = null;
                lock (this._StorageLocker)
                {
                    vals = null;
                    int size = _Storage.Count;

                    if (size > 0)
                    {
                        vals = new List<V>(size);
                    }
                    else
                    {
                        vals = new List<V>();
                    }
                    foreach (KeyValuePair<string, V> kvp in this._Storage)
                    {
                        vals.Add(kvp.Value);
                    }
                }
                return vals;
            }
        }

        /// <summary>
        /// Get sync root object. This object is using `this` pointer for a lighter weight object.
        /// </summary>
		public object SyncRoot
		{
			// Returns the cache instance itself, which is not the lock used internally, so locking
			// on it does not block cache operations.
			get { return this; }
		}
		#region Operations

		/// <summary>
		/// Add cache item to the cache.
		/// </summary>
		/// <param name="key">Cache key of the object</param>
		/// <param name="value">Any object as the value for the key</param>
        public void Add(string key, V value)
		{
            PutItem(key, value);
		}

        /// <summary>
        /// Disposes the value when it is an Image before removing it, so callers must not keep
        /// using an image after it is replaced or evicted. The caller must hold _StorageLocker.
        /// </summary>
        private void RemoveDisposeFromStorage(string key)
        {
            try
            {
                if (_Storage.ContainsKey(key))
                {
                    Image image = (object)_Storage[key] as Image;
                    if (image != null)
                    {
                        image.Dispose();
                    }
                    _Storage.Remove(key);
                }
            }
            catch
            {
                // responsibility is not here but at the upper layer.
            }
        }
        /// <summary>
        /// Removes the specified key from the cache. No exception will be thrown if key not found.
        /// </summary>
        /// <param name="key">Cache key of the object</param>
        /// <returns>True if remove operation is successful. False otherwise.</returns>
        public bool Remove(string key)
        {
            bool retVal = false;

            lock (_StorageLocker)
            {
                try
                {
                    // Remove both item and the reference to the item
                    // If item is not found, the method does nothing and encountered no error.
                    RemoveDisposeFromStorage(key);
                    _StorageKeyList.Remove(key);

                    lock (_StorageLRU)
                    {
                        int pos = _StorageLRU.IndexOfValue(key);
                        if ((pos) >= 0)
                        {
                            _StorageLRU.RemoveAt(pos);
                        }
                    }

                    retVal = true;
                }
                catch
                {
                    // responsibility is not here but at the upper layer.
                }
            }

            return retVal;
        }

		/// <summary>
		/// Determines if the specified item is in the cache.
		/// </summary>
		/// <param name="key">Cache key of the object</param>
		/// <returns>True if object is found in the cache. False otherwise.</returns>
		public bool ContainsKey(string key)
		{
			bool retStatus;
			lock(this._StorageLocker)
			{
				retStatus = _Storage.ContainsKey(key); // Ensure key is unique
			}
			return retStatus;
		}

		/// <summary>
		/// Clear all items from the cache.
		/// </summary>
        public void Clear()
		{
            // clone keys as List<> doesn't have copy-by-value build-in.
            List<string> keys;
            lock (_StorageLocker)
            {
                // avoid collection size changes in enumeration exception, use <key> instead of <value> dn directly
                // removing objects in the foreach loop.
                keys = new List<string>(_Storage.Count);
                foreach (KeyValuePair<string, V> kvp in this._Storage)
                {
                    keys.Add(kvp.Key);
                }

                foreach (string key in keys)
                {
                    try
                    {
                        RemoveDisposeFromStorage(key);
                        _StorageKeyList.Remove(key);

                        lock (_StorageLRU)
                        {
                            int pos = _StorageLRU.IndexOfValue(key);
                            if ((pos) >= 0)
                            {
                                _StorageLRU.RemoveAt(pos);
                            }
                        }
                    }
                    catch
                    {
                        // responsibility is not here but at the upper layer.
                    }
                }
            }
		}

		private void ExpireCacheItem()
		{
			lock(this._StorageLocker)
			{
                // purge certain percentage items action based on current time needed for LRU and MRU
                int inc = (int)(_Storage.Count - (_MaxCapacity * (1 - _ExpiryPurgePercentage)));
				if (inc <= 0) return;	// don't have to clean it up, go on anyway

				switch(_ExpiryStrategy)
				{
					case DynamicCacheExpiryStrategy.FIFO:
						for(int i = 0; i < inc; i++)
						{
							// There is no guard for an empty list here, unlike LIFO and MRU; the
							// loop relies on inc never exceeding the stored count.
							string key = _StorageKeyList[0];
							if (key != null)
							{
                                RemoveDisposeFromStorage(key);

                                int pos = _StorageLRU.IndexOfValue(key);
                                if ((pos) >= 0)
                                {
                                    _StorageLRU.RemoveAt(pos);
                                }

                                // the first key in the list is the one removed
								_StorageKeyList.RemoveAt(0);
							}
						}
						break;
					case DynamicCacheExpiryStrategy.LIFO:
						for(int i = 0; i < inc; i++)
						{
							int pos = _StorageKeyList.Count - 1;
							if (pos<0) break;

							string key = _StorageKeyList[pos];
							if (key != null)
							{
                                RemoveDisposeFromStorage(key);

                                // find the place to remove
                                pos = _StorageLRU.IndexOfValue(key);
                                if ((pos) >= 0)
                                {
                                    _StorageLRU.RemoveAt(pos);
                                }

								_StorageKeyList.Remove(key);
							}
						}
						break;
					case DynamicCacheExpiryStrategy.LRU:
						for(int i = 0; i < inc; i++)
						{
							// Index 0 holds the smallest tick, which is the oldest access.
							string key = _StorageLRU.Values[0];	// first in value list denotes least recently used
							if (key != null)
							{
                                RemoveDisposeFromStorage(key);

                                // find the place to remove
                                _StorageKeyList.Remove(key);

                                _StorageLRU.RemoveAt(0);
							}
						}
						break;
					case DynamicCacheExpiryStrategy.MRU:
						for(int i = 0; i < inc; i++)
						{
							int pos = _StorageLRU.Count - 1;
							if (pos < 0) break;

							string key = _StorageLRU.Values[pos];	// last in value list denotes most recently used
							if (key != null)
							{
                                RemoveDisposeFromStorage(key);

                                // find the place to remove
                                _StorageKeyList.Remove(key);

								_StorageLRU.RemoveAt(pos);
							}
						}
						break;
				}
			}
		}
		#endregion
		#region IDisposable Members

        public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only an explicit Dispose touches the items. The finalizer skips them, because the Images
		/// may already have been finalized.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!this._IsDisposed) 
			{
				if (disposing) 
				{
					// Some items may be bitmaps, it needs to be called by its dispose to release the handle.
                    lock (_StorageLocker)
                    {
                        // avoid collection size changes in enumeration exception, use <key> instead of <value> dn directly
                        // removing objects in the foreach loop.
                        List<string> keys = new List<string>(_Storage.Count);
                        foreach (KeyValuePair<string, V> kvp in this._Storage)
                        {
                            keys.Add(kvp.Key);
                        }

                        foreach (string key in keys)
                        {
                            try
                            {
                                RemoveDisposeFromStorage(key);
                            }
                            catch
                            {
                                // responsibility is not here but at the upper layer.
                            }
                        }
                    }
				}
			}

			this._IsDisposed = true;   
		}
		#endregion
	}
	
}
