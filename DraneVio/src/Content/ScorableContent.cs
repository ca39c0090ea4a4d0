using System;

namespace DraneVio.Content
{
    /// <summary>
    /// Describes the score of a content object
    /// </summary>
    [Serializable]
    public sealed class ScorableContent : System.ICloneable
    {
        #region Privates

        private int scoreTotal = 0;
        private int numberOfVoters = 0;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor 
        /// </summary>
        public ScorableContent() { }

        #endregion

        #region Publics

        /// <summary>
        /// Gets the score from 0 to 10
        /// </summary>
        public double Score
        {
            // With no voters this divides 0 by 0 and yields NaN, not zero. For example, votes of 7
            // and 10 give 17 / 2 = 8.5.
            get { return (double)scoreTotal / (double)numberOfVoters; }
        }

        /// <summary>
        /// Gets the number of people who voted
        /// </summary>
        public int NumberOfVoters
        {
            get { return numberOfVoters; }
        }

        /// <summary>
        /// Sets the score for the content
        /// </summary>
        public void SetScore(short score)
        {
            // Out-of-range values are clamped, not rejected, so each call always counts as one
            // vote in the range 0 to 10.
            if (score < 0)
            {
                score = 0;
            }
            else if (score > 10)
            {
                score = 10;
            }
            // The total grows by at most 10 per vote, so int overflow needs more than about 200
            // million votes.
            this.scoreTotal += score;
            this.numberOfVoters++;
        }

        /// <summary>
        /// Resets the score to 0
        /// </summary>
        public void ResetScore()
        {
            scoreTotal = 0;
            numberOfVoters = 0;
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // A shallow copy is enough because both fields are value types.
            return this.MemberwiseClone();
        }

        #endregion
    }

}
