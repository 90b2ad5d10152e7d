// Stand-in for the Android cookie SDK (com.android.unitysdk.cookie.MyCookie): token store, installed-app check, app start.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace com.android.unitysdk.cookie
{
    public class MyCookie
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "MyCookie.txt"); } }

        public void SetCookie(object activity, string token)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, token ?? "");
        }

        public string GetCookie(object activity)
        {
            return File.Exists(FilePath) ? File.ReadAllText(FilePath) : "";
        }

        // The device's apps: the variable INSTALLED_PACKAGES, package names separated by commas.
        public static bool isAvilible(object activity, string packageName)
        {
            string installed = Environment.GetEnvironmentVariable("INSTALLED_PACKAGES") ?? "";
            return !string.IsNullOrEmpty(packageName) && installed.Split(',').Select(p => p.Trim()).Contains(packageName);
        }

        public static void startActivityForPackage(object activity, string packageName)
        {
            Debug.Log("MyCookie: start app " + packageName);
        }
    }
}
