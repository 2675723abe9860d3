/*
 * Fetches configuration text over HTTP from a URL built from url and port, returning the response
 * body unparsed.
 */
using System.IO;
using System.Net;

namespace DORLELIO.PrintProcessor.Base.Misc
{

    public class JsonSettingsReciver
    {
        private string _url;
        private int _port;

        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
        public int port
        {
            get { return _port; }
            set { _port = value; }
        }
        public string fullpath()
        {
            return _url.TrimEnd() + ":" + _port.ToString()+ "/Configuration/GetConfiguration";
        }
        public string JSONString()
        {
            var request = HttpWebRequest.Create(fullpath());
            using (var stream = request.GetResponse().GetResponseStream())
            using (var sr = new StreamReader(stream))
            {
                return sr.ReadToEnd();
            }

 
        }
    }
}
