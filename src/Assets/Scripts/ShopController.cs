using UnityEngine;
using System.Collections.Generic;

// A shop tab: its items are the children of its first child, each named after the item and showing
// it with the material on its MeshRenderer. An item is unlocked when PlayerPrefs holds an int under its name.
public class ShopController : MonoBehaviour
{
  public GameScript coreLink;
  public string randomItemName;
  public Color defaultColor;
  public Material selectedMaterial;
  public int unlocked;

  private List<Transform> Items(bool unlockedOnes)
  {
    List<Transform> items = new List<Transform>();
    foreach (Transform item in transform.GetChild(0))
    {
      if (item.name != randomItemName && PlayerPrefs.HasKey(item.name) == unlockedOnes)
      {
        items.Add(item);
      }
    }
    return items;
  }

  public void InitWith(string name)
  {
    selectedMaterial = transform.GetChild(0).Find(name).GetComponent<MeshRenderer>().material;
    unlocked = Items(true).Count;
  }

  public void Unlock(string name)
  {
    PlayerPrefs.SetInt(name, 1);
    SelectItem(name);
  }

  public string GetRandomLocked()
  {
    List<Transform> locked = Items(false);
    return locked[UnityEngine.Random.Range(0, locked.Count)].name;
  }

  public bool HasAvailableLockedItems()
  {
    return Items(false).Count > 0;
  }

  public void RandomizeSelected()
  {
    List<Transform> items = Items(true);
    selectedMaterial = items[UnityEngine.Random.Range(0, items.Count)].GetComponent<MeshRenderer>().material;
  }

  // The player taps an item: an unlocked one is put on and kept, a locked one can't be chosen
  public void SelectItem(string name)
  {
    if (!PlayerPrefs.HasKey(name))
    {
      coreLink.soundManager.PlaySound(CustomSoundEntry.BUTTON_LOCKED);
      return;
    }
    InitWith(name);
    if (this == coreLink.shopBallsController)
    {
      coreLink.UpdateBall(name);
      coreLink.ApplyBall();
    }
    else
    {
      coreLink.UpdateTile(name);
      coreLink.ApplyTile();
    }
  }
}
