/*
 * Opens a URL through Application.OpenURL, either the Link set on the component or a URL passed in
 * by the caller.
 */
using UnityEngine;

namespace Assets.Scripts.Core.Utils.WebGLOpenLink
{
    public class OpenLinkCrossPlatform : MonoBehaviour
    {
        public string Link;

        public void OpenLink()
        {
            OpenLink(Link);
        }

        public void OpenLink(string url)
        {
            OpenWindow(url);
        }

        private static void OpenWindow(string url)
        {
            Application.OpenURL(url);
        }
    }
}
