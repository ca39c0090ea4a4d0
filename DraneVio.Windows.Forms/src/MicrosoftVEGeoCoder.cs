/*
 * Geocodes a free-text address by posting a form to a configurable search URL on a background
 * thread, then taking the centre of the viewport that the returned page passes to SetViewport(...)
 * as the result. FindAddress stores the address and starts a new thread running GeoCoderThread.
 * That thread calls GeoCode, which builds the form body, posts it through DoSearchRequest and
 * reads the reply through GetSearchResults. The outcome lands in Latitude, Longitude (NaN on
 * failure) and ErrorMessage, and then OperationDone or OperationError is raised. Those events fire
 * on the worker thread, not on the thread that called FindAddress.
 */
using System;
using System.Threading;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;

namespace DraneVio.Windows.Forms
{
    /// <summary>
    /// Geocoder class that implements Microsoft Virtual Earth GeoCoding.
    /// </summary>
    [Obsolete]
    class MicrosoftVEGeoCoder
    {
        /// <summary>
        /// Invariant number format, so a value such as "47.5" parses with a dot decimal separator
        /// whatever the current culture is.
        /// </summary>
        static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
        public double Latitude
        {
            get
            {
                return _Latitude;
            }
        }
        /// <summary>
        /// NaN means no lookup has succeeded yet, or the latest lookup failed.
        /// </summary>
        private double _Latitude = double.NaN;
        public double Longitude
        {
            get
            {
                return _Longitude;
            }
        }
        private double _Longitude = double.NaN;

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
        }
        /// <summary>
        /// Only the failure paths write this, so a later successful lookup leaves the previous text
        /// in place.
        /// </summary>
        private string errorMessage = string.Empty;
        /// <summary>
        /// Virtual Earth search address.
        /// </summary>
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
        /// DoSearchRequest posts to this URL; change it before calling FindAddress for it to take
        /// effect.
        /// </summary>
        private string address = "http://dev.virtualearth.net/legacyservice/search.ashx";

        /// <summary>
        /// Geocodes the specified address.
        /// </summary>
        /// <param name="address">The address.</param>
        public void FindAddress(string address)
        {
            // The lock covers only storing the address and starting the thread. The worker reads
            // _Address when it runs, so it geocodes whatever value is stored at that moment.
            lock (geoCoderLock)
            {
                _Address = address;
                geoCoderThreadCaller = new Thread(new ThreadStart(GeoCoderThread));
                geoCoderThreadCaller.Start();

            }

        }
        object geoCoderLock = new object();
        string _Address = "";
        private void GeoCoderThread()
        {
            try
            {
                double lat, lon;
                // Locking on the instance serialises worker threads, so only one GeoCode call and
                // result update run at a time.
                lock (this)
                {
                    if (GeoCode(_Address, out lat, out lon))
                    {
                        _Latitude = lat;
                        _Longitude = lon;
                        //Event handler when geocoding operation is done.
                        OnOperationDone(EventArgs.Empty);
                    }
                    else
                    {
                        _Latitude = double.NaN;
                        _Longitude = double.NaN;
                        //Event handler when geocoding operation fails.
                        OnOperationError(EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for exceptions that GeoCode does not handle itself, such as a
                // double.Parse FormatException or a non-WebException network error. The
                // coordinates are reset to NaN, the error event is raised, and the message is
                // logged and stored.
                _Latitude = double.NaN;
                _Longitude = double.NaN;
                OnOperationError(EventArgs.Empty);
                MessagesLog.Add("Error geocoding address (Exception = " + ex.Message + ").");
                errorMessage = ex.Message;
            }
        }
        /// <summary>
        /// Routine to geocode address using Microsoft virtual earth webservice
        /// </summary>
        private bool GeoCode(string Address, out double Latitude, out double Longitude)
        {
            double viewportTopLeftlongitude = 0;
            double viewportTopLeftlatitude = 0;
            double viewportBottomRightlongitude = 0;
            double viewportBottomRightlatitude = 0;
            Latitude = 0;
            Longitude = 0;
            // The address goes in field b, percent-escaped, with null sent as an empty string; the
            // other fields are fixed values.
            string postData = "a=&b=" + Uri.EscapeDataString(Address ?? string.Empty) + "&c=0.0&d=0.0&e=0.0&f=0.0&g=&i=&r=0";

            string PageHTML = DoSearchRequest(postData);
            // An empty result means the post threw a WebException or the server returned no body.
            if (PageHTML == null || PageHTML == string.Empty)
            {
                return false;
            }

            // Captures four comma-separated values. The first three accept any non-whitespace,
            // while the last is limited to digits, dot and signs, e.g.
            // "SetViewport(47.7,-122.4,47.5,-122.2)".
            Regex r = new Regex(@"SetViewport\((?<lat1>\S+),(?<long1>\S+),(?<lat2>\S+),(?<long2>[0-9.\+-]+)\)");
            Match m = r.Match(PageHTML);
            if (!m.Success)
            {
                // With no viewport present, the server's error text is taken from this span, up to
                // the next '<'.
                Regex r2 = new Regex(@"<span id=""ErrorPanel"" class=""errorText"">(?<1>[^<]*)");
                Match m2 = r2.Match(PageHTML);
                if (m2.Success)
                {
                    MessagesLog.Add("Error geocoding address (Server message = " + m2.Groups[1].Value + ").");
                    errorMessage = m2.Groups[1].Value;
                }
                else
                {
                    errorMessage = "Error";
                }


                return false;
            }

            // If a captured group is not a valid number, double.Parse throws; GeoCoderThread
            // catches that as a failed lookup.
            viewportTopLeftlatitude = double.Parse(m.Groups["lat1"].Value, nfi);
            viewportTopLeftlongitude = double.Parse(m.Groups["long1"].Value, nfi);
            viewportBottomRightlatitude = double.Parse(m.Groups["lat2"].Value, nfi);
            viewportBottomRightlongitude = double.Parse(m.Groups["long2"].Value, nfi);
            // The midpoint of the two corners, e.g. (47.7 + 47.5) / 2 = 47.6 and (-122.4 + -122.2)
            // / 2 = -122.3.
            Latitude = (viewportTopLeftlatitude +viewportBottomRightlatitude)/2.0;
            Longitude = (viewportTopLeftlongitude + viewportBottomRightlongitude) / 2.0;
            return true;
        }
        /// <summary>
        /// Performs a http POST action
        /// </summary>
        private string DoSearchRequest(string searchParams)
        {
            string result = string.Empty;
            HttpWebRequest searchRequest;
        
            // Setup web request
            searchRequest = (HttpWebRequest)WebRequest.Create(address);
            searchRequest.Method = "POST";
            searchRequest.ContentType = "application/x-www-form-urlencoded";

            // Setup encoding
            UTF8Encoding utf8Encoding = new UTF8Encoding();
            byte[] encodedBytes = utf8Encoding.GetBytes(searchParams);
            // The content length is the UTF-8 byte count, which can exceed the character count for
            // non-ASCII addresses.
            searchRequest.ContentLength = encodedBytes.Length;
           
            // Only a WebException, such as a connection failure or an HTTP error status from
            // GetResponse, is caught here; it leaves the result empty. Other exceptions reach
            // GeoCoderThread.
            try
            {
                
                // Perform the data post
                Stream writeStream = searchRequest.GetRequestStream();
                writeStream.Write(encodedBytes, 0, encodedBytes.Length);
                writeStream.Close();

                // Get the response
                result = GetSearchResults(searchRequest);
            }
            catch (WebException)
            {
                
            }

            return result;
        }
        /// <summary>
        /// Returns Server Results
        /// </summary>
        private string GetSearchResults(HttpWebRequest searchRequest)
        {
            string result = string.Empty;
            string inputLine;
            // The response is read in 256-character chunks and appended until Read returns 0.
            char[] charBuffer = new char[256];
            // Get response
            HttpWebResponse searchResponse = (HttpWebResponse)searchRequest.GetResponse();

            // Read response stream
            Stream responseStream = searchResponse.GetResponseStream();
            // The body is always decoded as UTF-8, whatever charset the response declares.
            Encoding responseEncoding = Encoding.GetEncoding("utf-8");
            StreamReader reader = new StreamReader(responseStream, responseEncoding);

            int charCount = reader.Read(charBuffer, 0, 256);

            while (charCount > 0)
            {
                
                inputLine = new string(charBuffer, 0, charCount);
                result += inputLine; 
                charCount = reader.Read(charBuffer, 0, 256);
            }

            searchResponse.Close();

            return result;
        }


        private  Thread geoCoderThreadCaller;


        public event EventHandler OperationDone;
        /// <summary>
        /// Handlers are invoked only when subscribed, and they run on the geocoding worker thread.
        /// </summary>
        protected virtual void OnOperationDone(EventArgs e)
        {
            if (OperationDone != null)
                OperationDone(this, e);
        }
        public event EventHandler OperationError;
        protected virtual void OnOperationError(EventArgs e)
        {
            if (OperationError != null)
                OperationError(this, e);
        }
    }
}
