using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// Method to handle critical section. As threads will be created
    /// by .NET Framework and we don't have a central event dispatcher to pass
    /// all threads, we use the registry to handle mutex of threads.
    /// </summary>
    public class ThreadRegistry
    {

        #region Public Members 

        /// <summary>
        /// Registry path to save all thread informations
        /// </summary>
        public static readonly string ThreadPath = @"SOFTWARE\RennoMex\Threads";

        /// <summary>
        /// A property getting and setting the thread id
        /// </summary>
        public int ThreadIdentifier
        {
            get { return threadidentifier; }
            set { threadidentifier = value; }
        }

        /// <summary>
        /// A property getting and setting the name
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        #endregion // Public Members

        #region Private Members

        private int threadidentifier;

        private string name;

        #endregion // Private Members

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ThreadRegistry()
        {
            threadidentifier = 0;
            name = string.Empty;
        }

        /// <summary>
        /// Constructor with parameters, used to create threadregister listing
        /// of all threads
        /// </summary>
        /// <param name="threadId">identifier of the thread.</param>
        /// <param name="threadName">name of the thread.</param>
        public ThreadRegistry(int threadId, string threadName)
        {
            this.threadidentifier = threadId;
            this.name = threadName;
        }

        #endregion // Constructor

        #region Public Methods

        /// <summary>
        /// This routine opens the registry and reads all entries, representing
        /// the configured threads. As result a ThreadRegister listing is determined.
        /// </summary>
        /// <returns>A liste with all configured threads in it</returns>
        /// <remarks>Mono's registry is not safe for two threads at once (the bus worker registers
        /// while the window does): one thread's Close drops the key the other still uses. So the
        /// three methods run one at a time, locked on this type.</remarks>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static List<ThreadRegistry> DetermineThreadListFromRegistry()
        {

            // The key is opened read-only. A missing key returns null, not an empty list, so
            // callers must handle null.
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(ThreadPath);

            if (registryKey == null)
            {
                return null;
            }

            // get value names from above key
            string[] valueNameArray = registryKey.GetValueNames();

            // use a list for result
            List<ThreadRegistry> threadList = new List<ThreadRegistry>();

            int threadId;
            ThreadRegistry entry;
            // now iterate through all valuenames to open the thread and process it further.
            foreach (string valueName in valueNameArray)
            {
                // Each value is stored as an int by SaveToRegistry. A value of any other type
                // throws InvalidCastException.
                threadId = (int)registryKey.GetValue(valueName);

                entry = new ThreadRegistry(threadId, valueName);

                threadList.Add(entry);
            }

            registryKey.Close();

            return threadList;
        }

        /// <summary>
        /// Delete all registered threads in the registry. Calling a close event will
        /// first remove all registered threads. This prevents unnecessary blocked registry
        /// entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void RemoveThreadListFromRegistry()
        {
            try
            {
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(ThreadPath);

                if (registryKey != null)
                {
                    // This deletes the key and every thread entry under it. The opened handle is
                    // closed afterwards.
                    Registry.CurrentUser.DeleteSubKeyTree(ThreadPath);
                    registryKey.Close();
                }
            }
            catch (ArgumentNullException)
            {
                // ok, but surely keypath is string.Empty, we cannot accept that
                // leave this routine.
            }
            catch (ObjectDisposedException)
            {
                // access is not granted, leave this routine
            }
            catch (System.Security.SecurityException)
            {
                // access is not granted, leave this routine
            }

        }

        /// <summary>
        /// Saves the current ThreadRegistry class object to the registry using
        /// a ThreadPath, which is unique.
        /// </summary>
        public void SaveToRegistry()
        {

            // Synchronized on a static method locks the type object, so this explicit lock joins
            // the same lock. Synchronized on this instance method would lock only the instance.
            lock (typeof(ThreadRegistry))
            try
            {

                // The key is opened writable because SetValue needs it, and it is created if it is
                // missing.
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(ThreadPath, true);

                if (registryKey == null)
                {
                    // key does not exist, create it
                    registryKey = Registry.CurrentUser.CreateSubKey(ThreadPath,
                                                                    RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                // The thread name is the value name, so saving the same name again overwrites the
                // earlier id.
                registryKey.SetValue(this.name, this.threadidentifier);

                registryKey.Close();

            }
            catch (System.Security.SecurityException)
            {
                // no access to registry
            }

        }
 
        #endregion // Public Methods

    }
}
