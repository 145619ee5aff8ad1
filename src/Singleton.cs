/*
 * Generic MonoBehaviour base that holds one static Instance per type; Awake throws if one is
 * already set, and OnDestroy clears it.
 */
using System;
using UnityEngine;

    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            if (Instance != null)
                throw new Exception();

            Instance = this as T;
        }

        private void OnDestroy()
        {
            Instance = null;
        }
    }
