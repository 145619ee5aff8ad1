/*
 * One serializable dialog entry: a replica key, an avatar sprite and the side it appears on.
 */
using UnityEngine;

[System.Serializable]
public struct DialogItem
    {
        public string replicaKey;
        public AvatarPosition avatarPosition;
        public Sprite avatar;
    }
