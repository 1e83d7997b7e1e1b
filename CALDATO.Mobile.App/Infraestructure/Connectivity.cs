/*
 * Offers two connectivity checks: a blocking 10-second GET that returns true only on a success
 * status, with any exception giving false, and the operating system's connected flag, which sends
 * no request.
 */
using Plugin.Connectivity;
using System;
using System.Net.Http;

namespace CALDATO.Mobile.App.Infraestructure
{
    public class Connectivity
    {
        public bool IsReachable(string url)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                using (var result = client.GetAsync(url).Result)
                {
                    return result.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool IsConnected => CrossConnectivity.Current.IsConnected;
    }
}
