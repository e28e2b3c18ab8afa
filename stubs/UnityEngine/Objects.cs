// Stand-in for the Unity engine (UnityEngine): objects, components and behaviours.
// There are no scene files here: where the code asks a GameObject for a component that the scene
// would hold and it has none yet, GetComponent adds it the first time (Transform.Find and GetChild
// do the same for children, see Transform.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Object
  {
    internal bool destroyed;
    public virtual string name { get; set; }

    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    public static void Destroy(Object o)
    {
      if (o == null) return;
      o.destroyed = true;
      if (o is GameObject go) go.components.ForEach(c => c.destroyed = true);
    }
  }

  public class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    bool active = true;

    public GameObject(string name = "GameObject")
    {
      this.name = name;
      Attach(new RectTransform());
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) { active = value; }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type));

    Component Attach(Component component)
    {
      component.gameObject = this;
      components.Add(component);
      if (component is MonoBehaviour behaviour) Engine.behaviours.Add(behaviour);
      return component;
    }

    public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

    public Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c)) ?? AddComponent(type);
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
  }

  public class Behaviour : Component
  {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour
  {
    internal bool awoken, started;

    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);
  }

  public class Coroutine { }

  public class WaitForEndOfFrame { }

  [AttributeUsage(AttributeTargets.Field)]
  public class HideInInspector : Attribute { }
}
