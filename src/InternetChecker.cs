/*
 * Exposes a connectivity test through isInternetAvailable. Each call makes a blocking web request
 * and reports success only when a reply with status 200 to 298 comes back. Any failure is caught
 * and reported as false. No result is cached, so repeated calls repeat the request.
 */
using System.Net;
using System.IO;
using UnityEngine;

public class InternetChecker : MonoBehaviour
{


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool isInternetAvailable()
    {
        return IsConnected();
    }
    
    private bool IsConnected(string hostedURL = "http://www.google.com")
    {
        try
        {
            string HtmlText = GetHtmlFromUri(hostedURL);
            if (HtmlText == string.Empty)
            {
                return false;
            } else
            {
                return true;
            }
    
        }catch (IOException){
            return false;
        }
    }
    
    private string GetHtmlFromUri(string resource)
    {
      string html = string.Empty;
      HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
      try {
        using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
        {
          bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
          if (isSuccess)
          {
            using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
            {
             // Only the first 80 characters are read, but every buffer slot is appended, so any
             // accepted reply is non-empty.
             char[] cs = new char[80];
             reader.Read(cs, 0, cs.Length);
             foreach(char ch in cs)
             { 
                  html += ch;
            }
          }
          }
        }
      } catch {
          return string.Empty;
      }
      return html;
    }
    
}
