using System;

namespace DraneVio.Content.Features
{
    /// <summary>
    /// Content container to hold a queue of features
    /// </summary>
    [Serializable]
    public class DataFeaturesQueue : DataObject
    {
        private ItemQueue features;
        public DataFeaturesQueue()
        {
        }

        /// <summary>
        /// Gets or sets the features list
        /// </summary>
        public ItemQueue Features
        {
            get { return features; }
            set { features = value; }
        }

        /// <summary>
        /// Checks to see if there is data available
        /// </summary>
        /// <returns>True if there features are available</returns>
        public override bool HasData()
        {
            return (features != null && features.Count > 0);
        }

        /// <summary>
        /// Drops the queue after clearing it. HasData then returns false and Features is null until
        /// a new queue is set.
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
