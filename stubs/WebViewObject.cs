/*
 * Stand-in for the web-view plug-in's WebViewObject: no page is shown here; it prints the URL it
 * is asked to load and its visibility.
 */
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView)
    {
    }

    public void LoadURL(string url) => Console.WriteLine("[webview] load " + url);
    public void SetVisibility(bool v) => Console.WriteLine("[webview] visible " + v);

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }
}
