/*
 * A pickup that applies its effect and removes itself on any 2D trigger contact, choosing the
 * effect by pickableType. Hearts go to persistent storage and chests to the level's money; tools
 * go to the inventory.
 */
using System;
using UnityEngine;

public class Item : MonoBehaviour
{
    public PickableType pickableType;

    virtual protected void Activate()
    {
        // Unity destroys the object at the end of the frame, so its transform is still valid for
        // the particle position below.
        Destroy(gameObject);
        ParticleType particleType = ParticleType.None;
        switch (pickableType)
        {
            case PickableType.Heart:
                particleType = ParticleType.PickupHeart;
                GameManager.PersistentStorage.HeartsNumber++;
                break;
            case PickableType.Chest:
                particleType = ParticleType.PickupMoney;
                Singleton<LevelController>.Instance.AddMoney(300);
                break;
            case PickableType.Rope:
                Singleton<Inventory>.Instance.AddItem(ItemType.Rope);
                break;
            case PickableType.Bomb:
                Singleton<Inventory>.Instance.AddItem(ItemType.Bomb);
                break;
            case PickableType.Shuriken:
                Singleton<Inventory>.Instance.AddItem(ItemType.Shuriken);
                break;
            case PickableType.Katana:
                Singleton<Inventory>.Instance.AddItem(ItemType.Katana);
                break;
            default:
                // A pickable type with no case stops here with an exception.
                throw new Exception("undefined pickable type " + pickableType);
        }
        if (particleType != ParticleType.None)
        {
            // Only hearts and chests set a particle; it is placed at the pickup's position offset
            // by Utils.halfVector.
            Singleton<ParticleSpawner>.Instance.Run(particleType, (Vector2)gameObject.transform.position + Utils.halfVector, null);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Activate();
    }
}
