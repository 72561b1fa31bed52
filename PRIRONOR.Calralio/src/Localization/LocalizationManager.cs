using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;

namespace PRIRONOR.Calralio.Localization
{
    /// <summary>
    /// Translates keys of the form "Name:Resource", where Name is the name a resource manager was
    /// registered under, into the current locale, and tells registered objects when the locale
    /// changes.
    /// </summary>
    public static class LocalizationManager
    {
        private static readonly object Lock = new object();
        private static readonly Dictionary<string, ResourceManager> ResourceManagers = new Dictionary<string, ResourceManager>();
        private static readonly List<WeakReference<ILocalized>> LocalizedObjects = new List<WeakReference<ILocalized>>();

        /// <summary>
        /// Makes the language current for this thread and for threads started later, then notifies
        /// the registered objects.
        /// </summary>
        public static void SetLocale(string locale)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo(locale);
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            ILocalized[] objects;
            lock (Lock)
            {
                LocalizedObjects.RemoveAll(reference => !reference.TryGetTarget(out _));
                objects = LocalizedObjects.Select(reference => reference.TryGetTarget(out ILocalized target) ? target : null)
                    .Where(target => target != null).ToArray();
            }

            foreach (ILocalized localized in objects)
            {
                localized.NotifyLanguageChange();
            }
        }

        /// <summary>
        /// Registers the resources that keys starting with "name:" are translated from. A second
        /// registration under the same name replaces the first.
        /// </summary>
        public static void RegisterResourceManager(ResourceManager resourceManager, string name)
        {
            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }

            lock (Lock)
            {
                ResourceManagers[name] = resourceManager;
            }
        }

        /// <summary>
        /// Registers an object to be notified on each language change. It is held weakly, so
        /// registering does not keep it alive.
        /// </summary>
        public static void RegisterProperty(ILocalized localized)
        {
            lock (Lock)
            {
                LocalizedObjects.Add(new WeakReference<ILocalized>(localized));
            }
        }

        /// <summary>
        /// Returns the text of a key in the current language. Text that is not a key of a
        /// registered resource manager is returned as it is; a key whose resource is missing
        /// throws ArgumentException.
        /// </summary>
        public static string Translate(string key)
        {
            ResourceManager resourceManager;
            string resourceName;
            if (!TrySplitKey(key, out resourceManager, out resourceName))
            {
                return key;
            }

            string text = resourceManager.GetString(resourceName, CultureInfo.CurrentUICulture);
            if (text == null)
            {
                throw new ArgumentException("No translation found for key " + key + ".", "key");
            }

            return text;
        }

        /// <summary>
        /// The name a resource manager was registered under, or null.
        /// </summary>
        internal static string GetRegisteredName(ResourceManager resourceManager)
        {
            lock (Lock)
            {
                return ResourceManagers.Where(pair => pair.Value == resourceManager || pair.Value.BaseName == resourceManager.BaseName)
                    .Select(pair => pair.Key).FirstOrDefault();
            }
        }

        private static bool TrySplitKey(string key, out ResourceManager resourceManager, out string resourceName)
        {
            resourceManager = null;
            resourceName = null;
            int separator = string.IsNullOrEmpty(key) ? -1 : key.IndexOf(':');
            if (separator <= 0 || separator == key.Length - 1)
            {
                return false;
            }

            resourceName = key.Substring(separator + 1);
            lock (Lock)
            {
                return ResourceManagers.TryGetValue(key.Substring(0, separator), out resourceManager);
            }
        }
    }
}
