using DraneVio.Geometries;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DraneVio.Windows.Forms
{
    /// <summary>
    /// This <see cref="T:DraneVio.Windows.Forms.GeoTaggedImageUtil"/> static class lets you easily retrieve
    /// EXIF GPS coordinates and convert those to decimal degrees.
    /// </summary>
    public static class GeoTaggedImageUtil
    {
        //EXIF tag values
        private const int ExifTag_GpsNorthSouthLatitude = 0x0001;
        private const int ExifTag_GpsLatitude = 0x0002;
        private const int ExifTag_GpsEastWestLongitude = 0x0003;
        private const int ExifTag_GpsLongitude = 0x0004;

        private const short ExifType_Byte = 0x0001;
        private const short ExifType_Ascii = 0x0002;
        private const short ExifType_Short = 0x0003;
        private const short ExifType_Long = 0x0004;
        private const short ExifType_Rational = 0x0005;

        /// <summary>
        /// Summary: This function returns the <see cref="T:DraneVio.Geometries.Point"/> where the input <paramref name="picture"/> has been taken.
        ///
        /// Remarks: If the input <paramref name="picture"/> doesn’t have EXIF headers with GPS coordinates, this function will return <see langword="null"/> (<see langword="Nothing"/> in Visual Basic).
        /// </summary>
        /// <param name="picture">A <see cref="T:System.Drawing.Image"/> corresponding to a photo that has been take with a device with <seealso cref="T:DraneVio.Devices.Gps"/> support.</param>
        /// <returns></returns>
        public static DraneVio.Geometries.Point GetCoordinatesFromPicture(Image picture)
        {
            if (picture is null)
                return null;

            // We're not going to use EXIF naming convention, just some values, to take a look at
            // http://www.media.mit.edu/pia/Research/deepview/exif.html for more information about them

            // GPS coordinates
            char northSouth = '\0';
            // NaN marks a coordinate that was never found or could not be read, so the check below
            // rejects partial locations.
            double latitude = double.NaN;

            char eastWest = '\0';
            double longitude = double.NaN;

            // Retrieve EXIF headers
            foreach (var pi in picture.PropertyItems)
                switch (pi.Id)
                {
                    // When a tag appears more than once, the last occurrence wins.
                    case ExifTag_GpsNorthSouthLatitude:
                        northSouth = GetCharFromPropertyItem(pi);
                        break;
                    case ExifTag_GpsLatitude:
                        latitude = GetCoordinateFromPropertyItem(pi);
                        break;
                    case ExifTag_GpsEastWestLongitude:
                        eastWest = GetCharFromPropertyItem(pi);
                        break;
                    case ExifTag_GpsLongitude:
                        longitude = GetCoordinateFromPropertyItem(pi);
                        break;
                }

            // Verify requirements
            if (double.IsNaN(latitude) || double.IsNaN(longitude))
                return null;

            // Apply North, South, East, West values to each coordinate

            if (northSouth == 'S')
                latitude = -latitude;

            // The reference letter only sets the sign; a missing or unrecognised letter leaves the
            // coordinate positive.
            if (eastWest == 'W')
                longitude = -longitude;

            // Point takes longitude first, as x, and latitude second, as y.
            return new DraneVio.Geometries.Point(longitude, latitude);
        }

        private static char GetCharFromPropertyItem(PropertyItem pi)
        {
            // Only the first byte is used, as the reference letter is a single character; any
            // other type gives the null character.
            if ((pi.Type == ExifType_Ascii || pi.Type == ExifType_Byte))
                return (char)pi.Value[0];

            return '\0';
        }

        // Converts a degree-minutes-seconds rational property item value to double (decimal degrees)
        private static double GetCoordinateFromPropertyItem(PropertyItem pi)
        {
            // Invalid value...
            if (pi.Value.Length != 24) return double.NaN;

            //Values
            int value;
            // Three rationals of 8 bytes each make the 24 bytes required above.
            double degrees, minutes, seconds;

            // Create memory and binary streams for easy conversion between bytes$
            var stream = new MemoryStream(pi.Value);
            // BinaryReader reads little-endian integers, so values stored in big-endian order
            // would be misread.
            var reader = new BinaryReader(stream);

            //Convert ledgens to their true values ie: latitude is 32 degrees, 6 minutes, and 26.213 seconds NS

            // read degrees
            value = reader.ReadInt32();
            // A rational is two 32-bit integers, numerator then denominator; the cast to double
            // keeps the fraction, and a zero denominator yields infinity or NaN instead of
            // throwing.
            degrees = (double)value / reader.ReadInt32();

            // read minutes
            value = reader.ReadInt32();
            minutes = (double)value / reader.ReadInt32();

            // read seconds
            value = reader.ReadInt32();
            seconds = (double)value / reader.ReadInt32();

            // Dispose allocated memory for arrays
            stream.Close();
            reader.Close();
            // Each part is a fraction of a degree: 32° 6' 26.213" gives 32 + 6/60 + 26.213/3600,
            // about 32.1073 decimal degrees.
            return degrees + (minutes / 60) + (seconds / 3600);
        }
    }
}
