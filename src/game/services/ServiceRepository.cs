/*
 * Holds one service instance per type in a static dictionary that lives for the whole process, so
 * services survive scene loads. Registration, lookup and removal all key on the generic type
 * argument, not the object's runtime type. A service registered with
 * RegisterService<LoadLevelService> can only be found with GetService<LoadLevelService>.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace game.services
{
    public static class ServiceRepository
    {
        private static Dictionary<Type, Service> s_services = new Dictionary<Type, Service>();

        public static bool initialized;

        public static void RegisterService<T>(T service) where T : Service
        {
            Type type = typeof(T);

            if (s_services.ContainsKey(type))
            {
                throw new Exception("A service is already registered for type " + type.FullName);
            }

            s_services[type] = service;
        }

        public static void UnregisterService<T>(T service) where T : Service
        {
            Type type = typeof(T);
            if (!s_services.ContainsKey(type))
            {
                throw new Exception("No service is already registered for type " + type.FullName);
            }
            else if (!s_services[type].Equals(service))
            {
                throw new Exception("Given service is not the one already registered");
            }

            s_services.Remove(type);
        }

        public static T GetService<T>() where T : Service
        {
            Type type = typeof(T);

			Service service;
            if (!s_services.TryGetValue(type, out service))
            {
                // Throws rather than returning null, so a missing registration fails at the lookup
                // itself.
                throw new Exception("No service of type " + type.FullName + " has been registered");
            }

            return (T)service;
        }

        /*
         * If the ServiceRepository is not initialized, launch the
         * application with the EntryPoint Scene.
         * 
         * This approach will work only if all Systems are in the EntryPoint
         */
        private static void AutoStartLevel()
		{
			GameObject autoStarter = GameObject.FindWithTag("AutoStartLevelTrick");
			// An existing tagged marker means the redirect already happened, so the method stops
			// here instead of loading EntryPoint again.
			if (autoStarter != null)
			{
				return;
			}

			// The marker is named after the current scene and kept alive across the load, so the
			// scene open before the redirect stays recorded.
			var autoStartMarker = new GameObject(Application.loadedLevelName);
			UnityEngine.Object.DontDestroyOnLoad(autoStartMarker);
			autoStartMarker.tag = "AutoStartLevelTrick";

            Application.LoadLevel("EntryPoint");
		}
    }
}
