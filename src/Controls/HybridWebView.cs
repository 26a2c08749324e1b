/*
 * Web view with a bindable Uri string and a single string callback slot. RegisterAction sets the
 * callback, InvokeAction forwards data to it, and Cleanup clears it so later invocations do
 * nothing.
 */
using System;
using Xamarin.Forms;

namespace MELRATOR.Controls
{
    public class HybridWebView : WebView
    {
        /// <summary>
        /// Holds one callback only; a second RegisterAction replaces the first.
        /// </summary>
        Action<string> action;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(propertyName: nameof(Uri), returnType: typeof(string), declaringType: typeof(HybridWebView), defaultValue: default(string), propertyChanged: null);
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            action = null;
        }

        public void InvokeAction(string data)
        {
            // With no registered callback or with null data, the call is dropped silently.
            if (action == null || data == null)
            {
                return;
            }
            action.Invoke(data);
        }

    }
}
