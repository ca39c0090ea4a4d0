/*
 * Adds a tension value to a line string, 0.5 by default, and uses it as the first key when
 * ordering curves; all point handling comes from LineString.
 */
using System;

namespace DraneVio.Geometries
{
    [Serializable]
    public class LinearCurve : LineString, IComparable
    {
        private double tension = .5;

        public LinearCurve()
        {
            
        }

        public double Tension 
        {
            get
            {
                return this.tension;
            }
            set
            {
                this.tension = value;
            }
        }
        #region IComparable Members

        /// <summary>
        /// Curves with different tension are ordered by tension. Equal tension falls back to
        /// comparing the points.
        /// </summary>
        public override int CompareTo(object obj)
        {
            if (obj is LinearCurve)
            {
                LinearCurve temp = (LinearCurve)obj;
                // Exact equality on doubles, so tensions that differ only by rounding are ordered
                // by tension rather than by points.
                if (temp.Tension == this.Tension)
                {
                    return temp.Points.CompareTo(this.Points);
                }
                else
                {
                    return this.Tension.CompareTo(temp.Tension);
                }
            }
            else
            {
                throw new ArgumentException("object is not a LinearCurve");   
            }
        }

        #endregion
    }
}
