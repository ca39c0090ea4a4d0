/*
 * Geocodes a free-text address by posting it to a web search endpoint on a background thread and
 * reading the centre of the map viewport out of the returned page. FindAddress stores the address
 * and starts a worker thread. The worker calls GeoCode, which builds the form body, sends it
 * through DoSearchRequest and GetSearchResults, then parses the response. Results are published
 * through Latitude, Longitude and ErrorMessage, and the worker then raises GeocodingDone or
 * GeocodingError.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DraneVio.Content.Microsoft.VirtualEarth

{
    public class GeoCoderService

    {
        public double Latitude
        {
            get { return _Latitude; }
        }
        /// <summary>
        /// Both coordinates start as NaN and are set back to NaN after any failed attempt, so a NaN
        /// value means there is no usable result.
        /// </summary>
        private double _Latitude = double.NaN;
        public double Longitude
        {
            get { return _Longitude; }
        }
        private double _Longitude = double.NaN;

        public string ErrorMessage
        {
            get { return errorMessage; }
        }
        private string errorMessage = string.Empty;

        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }
        /// <summary>
        /// DoSearchRequest reads this value each time it builds a request, so a changed Address
        /// applies to the next lookup.
        /// </summary>
        private string address = "http://dev.virtualearth.net/legacyservice/search.ashx";

        private object geoCoderLock = new object();
        
        public void FindAddress(string address)
        {
            lock (geoCoderLock)
            {
                _Address = address;
                // FindAddress returns at once and starts a new thread on each call, so callers
                // learn the outcome only through the two events.
                geoCoderThreadCaller = new Thread(new ThreadStart(GeoCoderThread));
                geoCoderThreadCaller.Start();
            }
        }
        private Thread geoCoderThreadCaller;
        private string _Address = "";

        private void GeoCoderThread()
        {
            try
            {
                double lat, lon;
                // Each worker holds the instance lock while it runs GeoCode and publishes its
                // result, so coordinates and event raising from two lookups are not interleaved.
                lock (this)
                {
                    if (GeoCode(_Address, out lat, out lon))
                    {
                        _Latitude = lat;
                        _Longitude = lon;
                        // Handlers run on the worker thread, not on the thread that called
                        // FindAddress.
                        OnGeocodingDone(EventArgs.Empty);
                    }
                    else
                    {
                        _Latitude = double.NaN;
                        _Longitude = double.NaN;
                        OnGeocodingError(EventArgs.Empty);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions thrown out of GeoCode land here, for example a double.Parse failure
                // on a matched viewport value.
                _Latitude = double.NaN;
                _Longitude = double.NaN;
                OnGeocodingError(EventArgs.Empty);
                MessagesLog.Add("Error geocoding address (Exception = " + e.Message + ").");
                errorMessage = e.Message;
            }
        }
        
        /// <summary>
        /// The invariant culture makes '.' the decimal separator regardless of the current thread
        /// culture.
        /// </summary>
        static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
        
        private bool GeoCode(string Address, out double Latitude, out double Longitude)
        {
            double latMin = 0.0, longMin = 0.0, latMax = 0.0, longMax = 0.0;
            Latitude = 0.0;
            Longitude = 0.0;

            // The address is escaped before it is joined into the form body, so characters such as
            // '&' or '=' stay part of the address field.
            string searchParams = "a=&b=" + Uri.EscapeDataString(Address ?? string.Empty) + "&c=0.0&d=0.0&e=0.0&f=0.0&g=&i=&r=0";
            // A WebException during the request yields an empty string, which GeoCode reports as a
            // failure.
            string response = DoSearchRequest(searchParams);

            if (response == null || response == string.Empty)
                return false;

            //look for a javascript code statement like this: map.SetViewport(34.5276565,87.3860130,38.5136490,89.2028389);
            Regex r = new Regex(@"SetViewport\((?<lat1>\S+),(?<long1>\S+),(?<lat2>\S+),(?<long2>[0-9.\+-]+)\)");
            // The last group accepts only digits, '.', '+' and '-', so the match stops at the
            // closing parenthesis of the first SetViewport call.
            Match m = r.Match(response);

            if (!m.Success)
            {
                //if we couldn't find SetViewport geocode then maybe this is a spam search
                // look for the error message text...
                Regex r2 = new Regex(@"<span id=""ErrorPanel"" class=""errorText"">(?<1>[^<]*)");
                // When this panel is present, its text becomes ErrorMessage and is logged.
                Match m2 = r2.Match(response);
                if (m2.Success)
                {
                    MessagesLog.Add("Error geocoding address (Server message = " + m2.Groups[1].Value + ").");
                    errorMessage = m2.Groups[1].Value;

                }
                else
                {
                    //fail silently
                    errorMessage = "Error";
                }
                return false;
            }

            latMin = double.Parse(m.Groups["lat1"].Value, nfi);
            longMin = double.Parse(m.Groups["long1"].Value, nfi);
            latMax = double.Parse(m.Groups["lat2"].Value, nfi);
            longMax = double.Parse(m.Groups["long2"].Value, nfi);
    
            // The result is the midpoint of the viewport corners:
            // SetViewport(34.5276565,87.3860130,38.5136490,89.2028389) gives latitude 36.52065275
            // and longitude 88.29442595.
            Latitude = (latMin + latMax) / 2.0;
            Longitude = (longMin + longMax) / 2.0;

            return true;
        }

        private string DoSearchRequest(string searchParams)
        {
            string ret = String.Empty;

            HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(address);
            webReq.Method = "POST";
            webReq.ContentType = "application/x-www-form-urlencoded";

            Encoding encoding = new UTF8Encoding();
            byte[] byte1 = encoding.GetBytes(searchParams);
            // ContentLength must equal the UTF-8 byte count, not the character count, because a
            // non-ASCII character such as 'é' encodes to two bytes.
            webReq.ContentLength = byte1.Length;

            try
            {
                Stream stream1 = webReq.GetRequestStream();
                stream1.Write(byte1, 0, byte1.Length);
                stream1.Close();

                // HttpWebRequest reports network failures and error HTTP statuses as WebException,
                // which is swallowed here and leaves ret empty.
                ret = GetSearchResults(webReq);
            }
            catch (WebException)
            {
            }

            return ret;
        }

        private string GetSearchResults(HttpWebRequest searchRequest)
        {
            string ret = String.Empty;

            HttpWebResponse webResponse = (HttpWebResponse)searchRequest.GetResponse();
            Stream stream = webResponse.GetResponseStream();
            System.Text.Encoding dataEncode = System.Text.Encoding.GetEncoding("utf-8");
            StreamReader reader = new StreamReader(stream, dataEncode);

            Char[] readBuff = new Char[256];
            // Reads in chunks of 256 characters until Read returns 0 at the end of the stream.
            int count = reader.Read(readBuff, 0, 256);
            while (count > 0)
            {
                String outputData = new String(readBuff, 0, count);
                ret += outputData;
                count = reader.Read(readBuff, 0, 256);
            }
            webResponse.Close();

            return ret;
        }

        public event EventHandler GeocodingDone;
        public event EventHandler GeocodingError;

        protected virtual void OnGeocodingDone(EventArgs e)
        {
            // With no subscribers the event field is null, and nothing is raised.
            if (GeocodingDone != null)
                GeocodingDone(this, e);
        }
        protected virtual void OnGeocodingError(EventArgs e)
        {
            if (GeocodingError != null)
                GeocodingError(this, e);
        }
    }
}
