// Stand-in for the Unity engine (UnityEngine): the transform tree. World values are derived through
// the parents. No scene files exist, so Find(name) and GetChild(i) create a child that the scene
// would hold the first time it is asked for. Every GameObject's transform is a RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Transform : Component, IEnumerable
  {
    readonly List<Transform> children = new List<Transform>();
    Transform parentTransform;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent
    {
      get => parentTransform;
      set => SetParent(value);
    }

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
      Vector3 worldPosition = position, worldScale = lossyScale;
      Quaternion worldRotation = rotation;
      parentTransform?.children.Remove(this);
      parentTransform = newParent;
      newParent?.children.Add(this);
      if (!worldPositionStays) return;
      Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
      localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
      rotation = worldRotation;
      position = worldPosition;
    }

    public Vector3 position
    {
      get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
      set
      {
        if (parentTransform == null) { localPosition = value; return; }
        Vector3 v = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), s = parentTransform.lossyScale;
        localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
      }
    }

    public Quaternion rotation
    {
      get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
      set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }

    public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

    public int childCount => children.Count;

    public Transform GetChild(int index)
    {
      while (children.Count <= index) new GameObject("Child" + children.Count).transform.SetParent(this, false);
      return children[index];
    }

    public Transform Find(string childName)
    {
      // Only direct children are matched, by exact name; Unity's Find also takes a slash-separated
      // path.
      Transform child = children.Find(c => c.name == childName);
      if (child != null) return child;
      child = new GameObject(childName).transform;
      child.SetParent(this, false);
      return child;
    }

    public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
  }

  public class RectTransform : Transform
  {
    public Vector2 sizeDelta;

    public Vector2 anchoredPosition
    {
      get => localPosition;
      set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }

    /// <summary>
    /// The rect is always centred on the transform; Unity places it by the pivot.
    /// </summary>
    public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

    // bottom left, top left, top right, bottom right
    public void GetWorldCorners(Vector3[] corners)
    {
      // The corners ignore rotation and the pivot, offsetting only by the scaled half-size; Unity
      // applies the full world transform.
      Vector3 s = lossyScale, c = position;
      float w = sizeDelta.x * s.x / 2, h = sizeDelta.y * s.y / 2;
      corners[0] = c + new Vector3(-w, -h);
      corners[1] = c + new Vector3(-w, h);
      corners[2] = c + new Vector3(w, h);
      corners[3] = c + new Vector3(w, -h);
    }
  }
}
