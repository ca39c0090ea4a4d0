/*
 * Holds a postal address as seven separate string parts and gives it value semantics. Equality
 * compares every part with ordinal string equality, the hash comes from the comma-joined text
 * form, and cloning copies the field references into a new instance. Equal addresses produce the
 * same text and therefore the same hash.
 */
using System;
using System.Text;

namespace DraneVio
{
    [Serializable]
    public class Address : ICloneable
    {
        private string street;

        private string apartment;

        private string city;

        private string state;

        private string county;

        private string country;

        private string zipCode;

        public Address()
        {
        }

        public string Street
        {
            get { return street; }
            set { street = value; }
        }

        public string Apartment
        {
            get { return apartment; }
            set { apartment = value; }
        }

        public string City
        {
            get { return city; }
            set { city = value; }
        }

        public string State
        {
            get { return state; }
            set { state = value; }
        }

        public string County
        {
            get { return county; }
            set { county = value; }
        }

        public string Country
        {
            get { return country; }
            set { country = value; }
        }

        public string ZipCode
        {
            get { return zipCode; }
            set { zipCode = value; }
        }

        public override string ToString()
        {
            // The parts are written in a different order from the fields: county comes before
            // state, and zip before country. A null part and an empty part both leave an empty
            // slot, and commas inside a part are not escaped. For example, an address with only
            // City "Paris" set yields ",,Paris,,,,".
            StringBuilder builder = new StringBuilder(64);
            if (street != null)
                builder.Append(street.Trim());
            builder.Append(",");
            if (apartment != null)
                builder.Append(apartment.Trim());
            builder.Append(",");
            if (city != null)
                builder.Append(city.Trim());
            builder.Append(",");
            if (county != null)
                builder.Append(county.Trim());
            builder.Append(",");
            if (state != null)
                builder.Append(state.Trim());
            builder.Append(",");
            if (zipCode != null)
                builder.Append(zipCode.Trim());
            builder.Append(",");
            if (country != null)
                builder.Append(country.Trim());
            return builder.ToString();
        }


        public static bool operator ==(Address address1, Address address2)
        {
            // The reference check also covers both sides being null. Otherwise both must be
            // non-null and every field must match, where a null field matches only null.
            return
               object.ReferenceEquals(address1, address2) ||
               (!object.ReferenceEquals(address1, null) && !object.ReferenceEquals(address2, null) &&
               address1.street == address2.street && address1.apartment == address2.apartment &&
               address1.city == address2.city && address1.state == address2.state &&
               address1.county == address2.county && address1.country == address2.country &&
               address1.zipCode == address2.zipCode);
        }

        public static bool operator !=(Address address1, Address address2)
        {
            return !(address1 == address2);
        }

        public override bool Equals(object obj)
        {
            // Equals routes through == so the two comparisons cannot disagree.
            return obj is Address && ((Address)obj) == this;
        }

        public override int GetHashCode()
        {
            // ToString trims each part, so " A" and "A" are unequal yet still share a hash.
            return this.ToString().GetHashCode();
        }

        #region ICloneable Members

        public object Clone()
        {
            // The copy is shallow, but strings are immutable, so setting a property on the clone
            // leaves the original unchanged.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
