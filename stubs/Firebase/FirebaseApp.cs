// Stands in for Firebase.FirebaseApp of the Firebase core library. Nothing leaves the machine:
// InitializeApp makes the default app once for the context it is given, and the apps made are kept
// in FirebaseApp.Apps for the host or a test to read.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Firebase
{
    public sealed class FirebaseApp
    {
        private static readonly object Gate = new object();
        private static readonly List<FirebaseApp> AppList = new List<FirebaseApp>();

        private FirebaseApp(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>Every app that InitializeApp made, oldest first.</summary>
        public static IReadOnlyList<FirebaseApp> Apps
        {
            get { lock (Gate) return AppList.ToList(); }
        }

        /// <summary>Makes the default app, or hands back the one already made.</summary>
        public static FirebaseApp InitializeApp(Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            lock (Gate)
            {
                if (AppList.Count == 0)
                {
                    AppList.Add(new FirebaseApp(context));
                }

                return AppList[0];
            }
        }
    }
}
