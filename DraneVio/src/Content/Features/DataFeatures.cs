using System;

namespace DraneVio.Content.Features
{
    /// <summary>
    /// Content container to hold a set of features
    /// </summary>
    [Serializable]
    public class DataFeatures : DataObject
    {
        private ItemList features;
        public DataFeatures()
        {
        }

        /// <summary>
        /// Gets or sets the features list
        /// </summary>
        public ItemList Features
        {
            get { return features; }
            set { features = value; }
        }
        
        public string LockId { get; set; }

        /// <summary>
        /// Checks to see if there is data available
        /// </summary>
        /// <returns>True if there features are available</returns>
        public override bool HasData()
        {
            return (features != null && features.Count > 0);
        }

        /// <summary>
        /// Drops the list after clearing it. HasData then returns false and Features is null until
        /// a new list is set.
        /// </summary>
        public override void ClearData()
        {
            if (features != null)
            {
                features.Clear();
                features = null;
            }
        }
    }
}
